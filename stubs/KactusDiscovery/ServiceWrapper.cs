// Stand-in for Kactus's KactusDiscovery.ServiceWrapper<T>: opens the WCF channel to the
// application server at <direccion>/<servicio> over net.tcp with no security.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string direccion, string servicio)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(direccion.TrimEnd('/') + "/" + servicio));
            Channel = fabrica.CreateChannel();
        }
    }
}
