using System;
using System.ServiceModel;

namespace JALDERO.Droid
{
    /// <summary>
    /// Opens a WCF client channel of contract T to a SOAP 1.1 endpoint; https addresses get
    /// transport security.
    /// </summary>
    internal static class SoapChannel
    {
        public static T Open<T>(string url)
        {
            var address = new Uri(url);
            var binding = new BasicHttpBinding(address.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue
            };
            return new ChannelFactory<T>(binding, new EndpointAddress(address)).CreateChannel();
        }
    }
}
