// Stand-in for the Kactus application server: hosts KNmThemsService on net.tcp until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmThemsBD.ServiceReference;

namespace KNmThemsServer
{
    public static class Program
    {
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KNmThemsService));
            host.AddServiceEndpoint(typeof(IKNmThemsWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/IKNmThemsWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Abrir(puerto);
            Console.WriteLine("Servidor Kactus de prueba en " + host.Description.Endpoints[0].Address + " (Ctrl+C para terminar)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
