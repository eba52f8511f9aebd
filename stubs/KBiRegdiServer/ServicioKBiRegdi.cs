// Stand-in for the Kactus application server: a plain service behind the contract
// IKBiRegdiWCF that answers from what it is sent, so that KBiRegdiBD's calls can run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KBiRegdiBD.ServiceReference;

namespace KBiRegdiServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKBiRegdi : IKBiRegdiWCF
    {
        private static readonly Dictionary<string, List<string>> Registros = new Dictionary<string, List<string>>();
        private string usuario, empresa;

        private void Verifica()
        {
            if (usuario == null)
                throw new FaultException("Sesión no iniciada");
        }

        private static string Texto(object[] datos, int posicion)
        {
            return datos != null && datos.Length > posicion ? Convert.ToString(datos[posicion]) : "";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nombre = Texto(pDataIN, 0);
            pDataOUT = null;
            pStError = "";
            if (nombre == "" || Texto(pDataIN, 1) == "")
            {
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            usuario = nombre;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Verifica();
            lock (Registros)
            {
                if (!Registros.ContainsKey(ProviderName))
                    Registros[ProviderName] = new List<string>();
                Registros[ProviderName].AddRange(Convert.ToString(Delta).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Verifica();
            lock (Registros)
            {
                List<string> lista;
                Registros.TryGetValue(ProviderName, out lista);
                string[] elegidos = (lista ?? new List<string>()).Take(Count < 0 ? int.MaxValue : Count).ToArray();
                RecsOut = elegidos.Length;
                return string.Join("\n", elegidos);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Verifica();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Verifica();
            lock (Registros)
                return string.Join(",", Registros.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Verifica();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Verifica();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Verifica();
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Verifica();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Verifica();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Verifica();
            Console.WriteLine("Salida del programa " + pStCodProg + " por " + usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Verifica();
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Verifica();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Verifica();
            empresa = Texto(pDataIN, 0);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Verifica();
            string sentencia = Texto(pDataIN, 0);
            pDataOUT = null;
            pStError = "";
            if (sentencia == "")
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { sentencia, empresa };
            return 0;
        }

        public int DiasTrab(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Verifica();
            DateTime desde = Convert.ToDateTime(pDataIn[0]).Date, hasta = Convert.ToDateTime(pDataIn[1]).Date;
            pDataOut = null;
            pStError = "";
            if (hasta < desde)
            {
                pStError = "La fecha final es anterior a la inicial";
                return 1;
            }
            int dias = 0;
            for (DateTime dia = desde; dia <= hasta; dia = dia.AddDays(1))
                if (dia.DayOfWeek != DayOfWeek.Saturday && dia.DayOfWeek != DayOfWeek.Sunday)
                    dias++;
            pDataOut = new object[] { dias };
            return 0;
        }

        public int EnviarCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Verifica();
            string para = Texto(pDataIn, 0);
            pDataOut = null;
            pStError = "";
            if (para == "")
            {
                pStError = "Falta el destinatario del correo";
                return 1;
            }
            Console.WriteLine("Correo para " + para + ": " + Texto(pDataIn, 1) + "\n" + Texto(pDataIn, 2));
            pDataOut = new object[] { para };
            return 0;
        }
    }
}
