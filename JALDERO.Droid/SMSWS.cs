// The web-service proxy of the SMS gateway (what a web reference would generate): SendSMS is a
// SOAP 1.1 call to Url through the WCF client.
using System.ServiceModel;

namespace JALDERO.Droid.SMSWS
{
    [ServiceContract(Namespace = "http://tempuri.org/"), XmlSerializerFormat]
    public interface SMSSoap
    {
        [OperationContract(Action = "http://tempuri.org/SendSMS")]
        int SendSMS(string Application, string Token, string Message, string MobileNo);
    }

    public class SMS
    {
        SMSSoap channel;

        public string Url { get; set; }

        public int SendSMS(string Application, string Token, string Message, string MobileNo) =>
            (channel ?? (channel = SoapChannel.Open<SMSSoap>(Url))).SendSMS(Application, Token, Message, MobileNo);
    }
}
