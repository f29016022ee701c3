/*
 * Sends a text message to a mobile number and returns an int result.
 */
using System.Threading.Tasks;

namespace JALDERO.Models
{
    public interface ISMSSoapService
    {
        Task<int> SendSMS(string Application, string Token, string Message, string MobileNo);
    }
}
