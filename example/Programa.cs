// Plays the COM client's part: Ejemplo.exe usuario clave [direccion] [servicio]
using System;
using System.Runtime.InteropServices;
using KBiRegdiBD;

namespace Ejemplo
{
    public static class Programa
    {
        public static void Main(string[] args)
        {
            KBiRegdi regdi = new KBiRegdi();
            try
            {
                // If the third and fourth arguments are missing, the client uses a local default
                // address and the service name KBiRegdi, which the stub server also listens on by
                // default.
                regdi.Set_Appserver(args.Length > 2 ? args[2] : "net.tcp://localhost:8090", args.Length > 3 ? args[3] : "KBiRegdi");
                object datos;
                string error;
                // Missing user or password arguments are sent as empty strings, and the stub
                // server refuses those with 1 and an error text.
                int resultado = regdi.ProgramLogin(new object[] { args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : "" }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + error);
                if (resultado == 0)
                    Console.WriteLine("Fecha del servidor: " + regdi.BuscarFechaServidor());
            }
            catch (COMException ex)
            {
                Console.WriteLine(ex.Message);
            }
            // This line runs after success or after a caught COMException; any other exception
            // leaves Main before it.
            regdi.Dispose();
        }
    }
}
