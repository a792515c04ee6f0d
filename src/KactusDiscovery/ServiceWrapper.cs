using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the channel to the application server at net.tcp://valueA:valueB/ (valueA: host,
    /// valueB: port), without security. Creating it does not connect; the first call does.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
