using System;
using System.Threading.Tasks;
using JALDERO.Droid.SMSWS;
using JALDERO.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(JALDERO.Droid.SMSSoapService))]

namespace JALDERO.Droid
{
    /// <summary>
    /// Android implementation of ISMSSoapService over the SMS gateway's proxy; the blocking SOAP
    /// call runs on a thread-pool thread.
    /// </summary>
    public sealed class SMSSoapService : ISMSSoapService
    {
        SMS smsService;
        public SMSSoapService() => smsService =
            new SMS { Url = Environment.GetEnvironmentVariable("JALDERO_SMSWS_URL") ?? "https://sms.example/Services/SMS.asmx" };

        public async Task<int> SendSMS(string Application, string Token, string Message, string MobileNo)
        {
            return await Task.Run(() => smsService.SendSMS(Application, Token, Message, MobileNo));
        }
    }
}
