// Stand-in for the app's two outside servers: the employee web service (APP.asmx) and the SMS
// gateway, as SOAP 1.1 services over the data in data.json. Start it with
// `dotnet run --project stubs/Services -- --urls http://127.0.0.1:PORT [--codes FILE]`; the
// one-time codes are kept in FILE, by default codes.json beside data.json.
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Services;
using SoapCore;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data.json")));
builder.Services.AddSoapCore();
builder.Services.AddSingleton<IAppSoap>(new AppService(data, builder.Configuration["codes"] ?? Path.Combine(System.AppContext.BaseDirectory, "codes.json")));
builder.Services.AddSingleton<ISMSSoap, SmsGateway>();

var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<IAppSoap>("/Services/APP.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
((IApplicationBuilder)app).UseSoapEndpoint<ISMSSoap>("/Services/SMS.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
app.Run();
