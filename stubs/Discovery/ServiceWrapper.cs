// Small working replacement for the discovery library's ServiceWrapper<T>: no discovery, it opens
// a net.tcp channel (no security) straight to net.tcp://{valueA}/{valueB}, where valueA is the
// application server's host and port and valueB the service's name.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
