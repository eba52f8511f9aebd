// Stand-in for the Kactus application server: hosts ServicioKBiRegdi until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KBiRegdiBD.ServiceReference;

namespace KBiRegdiServer
{
    public static class Programa
    {
        public static void Main(string[] args)
        {
            ServiceHost host = Abre(args.Length > 0 ? args[0] : "net.tcp://localhost:8090/");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abre(string direccion)
        {
            ServiceHost host = new ServiceHost(typeof(ServicioKBiRegdi), new Uri(direccion));
            host.AddServiceEndpoint(typeof(IKBiRegdiWCF), new NetTcpBinding(SecurityMode.None), "KBiRegdi");
            host.Open();
            return host;
        }
    }
}
