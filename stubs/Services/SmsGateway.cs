// Stand-in for the SMS gateway: a message is delivered by writing it on this server's console,
// where the app's user reads it. The gateway's sign-in (the token) is not rebuilt.
using System;
using System.Linq;
using System.Threading;

namespace Services
{
    public class SmsGateway : ISMSSoap
    {
        int lastId = 1000;

        public int SendSMS(string Application, string Token, string Message, string MobileNo)
        {
            if (string.IsNullOrEmpty(Message) || MobileNo == null || MobileNo.Length != 10 || !MobileNo.All(char.IsDigit))
                return 0;
            Console.WriteLine($"SMS to {MobileNo}: {Message}");
            return Interlocked.Increment(ref lastId);
        }
    }
}
