/*
 * Runs KBiRegdi as a COM client would against the stub WCF server, each test on a fresh class
 * instance with its own host on a free loopback port. Every server operation except ProgramLogin
 * faults without a session, so most tests log in through Entra first and then check values the
 * stub derives from its inputs. The stub's record store is static and outlives hosts, so the tests
 * use distinct provider names. Later tests restart or slow the host to check how KBiRegdi reopens
 * its channel and reports failures as COMException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KBiRegdiBD.ServiceReference;
using KBiRegdiServer;
using Xunit;

namespace KBiRegdiBD.Tests
{
    // Cada prueba levanta su propio servidor en un puerto libre y usa KBiRegdi como un cliente COM.
    public class PruebasKBiRegdi : IDisposable
    {
        private readonly string direccion;
        private ServiceHost host;
        private readonly KBiRegdi regdi = new KBiRegdi();
        private object datos, dueno;
        private string error;

        public PruebasKBiRegdi()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped so the service
            // host can take that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "net.tcp://localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port + "/";
            libre.Stop();
            // The service listens at direccion plus the endpoint name KBiRegdi, the same pair
            // given to Set_Appserver.
            host = Programa.Abre(direccion);
            regdi.Set_Appserver(direccion, "KBiRegdi");
        }

        public void Dispose()
        {
            host.Close();
        }

        private void Entra()
        {
            // ProgramLogin returns 0 only for a non-empty user and password, and the stub then
            // stores the user for the session.
            Assert.Equal(0, regdi.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        }

        [Fact]
        public void ProgramLogin_DevuelveElUsuario_YConClaveVaciaElError()
        {
            Entra();
            Assert.Equal(new object[] { "ana" }, datos);
            Assert.Equal(1, regdi.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
            Assert.Equal("Usuario o clave vacíos", error);
        }

        [Fact]
        public void LlamadaSinLogin_TraeElFallaDelServidorComoCOMException()
        {
            // The stub's missing-session fault is expected to surface as a COMException with the
            // same message.
            COMException ex = Assert.Throws<COMException>(() => regdi.AS_GetProviderNames());
            Assert.Equal("Sesión no iniciada", ex.Message);
        }

        [Fact]
        public void Proveedores_GuardanYDevuelvenRegistros()
        {
            Entra();
            int errores, cuantos;
            object parametros = DBNull.Value;
            // The stub returns null, which is expected back as DBNull.Value; the delta is split on
            // line breaks into the records uno and dos.
            Assert.Equal(DBNull.Value, regdi.AS_ApplyUpdates("clientes", "uno\ndos", 0, out errores, ref dueno));
            Assert.Contains("clientes", ((string)regdi.AS_GetProviderNames()).Split(','));
            Assert.Equal("uno", regdi.AS_GetRecords("clientes", 1, out cuantos, 0, null, ref parametros, ref dueno));
            Assert.Equal(1, cuantos);
            // Params comes back as an empty string whether DBNull.Value or, further down, filtro
            // was passed in.
            Assert.Equal("", parametros);
            parametros = "filtro";
            // A negative count takes every stored record, and the records are joined by a line
            // break.
            Assert.Equal("uno\ndos", regdi.AS_GetRecords("clientes", -1, out cuantos, 0, "", ref parametros, ref dueno));
            Assert.Equal("", parametros);
        }

        [Fact]
        public void DataRequest_GetParams_RowRequest_Execute()
        {
            Entra();
            // DBNull.Value must reach the server as data that string.Join turns into an empty
            // string, as Generic shows below.
            Assert.Equal("", regdi.AS_DataRequest("p", DBNull.Value));
            Assert.Equal("p", regdi.AS_GetParams("p", ref dueno));
            Assert.Equal("fila", regdi.AS_RowRequest("p", "fila", 0, ref dueno));
            object parametros = null;
            regdi.AS_Execute("p", "borrar", ref parametros, ref dueno);
            Assert.Equal("borrar", parametros);
        }

        [Fact]
        public void Generic_ConDBNullEnviaUnTextoVacio()
        {
            Entra();
            // The stub echoes the array and returns its length, so DBNull.Value arrives as one
            // empty string.
            Assert.Equal(1, regdi.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
        }

        [Fact]
        public void Fecha_Salidas_Programas_RMT()
        {
            Entra();
            Assert.InRange(regdi.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            regdi.ActualizarSalidas("NOM");
            regdi.BuscarPathProgramaArreglo(new object[] { "nomina", "kardex" }, "-a", "U", "ana", out datos);
            Assert.Equal(new object[] { "nomina.exe -a", "kardex.exe -a" }, datos);
            Assert.Equal(3, regdi.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_UsaLaEmpresaAsignada_YSinSentenciaDaError()
        {
            Entra();
            // The company is kept in the per-session service instance, so EjecutarSQL returns it
            // next to the statement.
            regdi.AsignaEmpresa(new object[] { "acme" });
            Assert.Equal(0, regdi.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1", "acme" }, datos);
            Assert.Equal(1, regdi.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void DiasTrab_CuentaDiasHabiles_YRangoInvertidoDaError()
        {
            Entra();
            // The range runs from a Friday to the next Thursday inclusive; Friday and Monday to
            // Thursday count and the weekend does not, giving 5.
            DateTime viernes = new DateTime(2026, 12, 11), jueves = new DateTime(2026, 12, 17);
            Assert.Equal(0, regdi.DiasTrab(new object[] { viernes, jueves }, out datos, out error));
            Assert.Equal(new object[] { 5 }, datos);
            Assert.Equal(1, regdi.DiasTrab(new object[] { jueves, viernes }, out datos, out error));
            Assert.Equal("La fecha final es anterior a la inicial", error);
        }

        [Fact]
        public void EnviarCorreo_YSinDestinatarioDaError()
        {
            Entra();
            Assert.Equal(0, regdi.EnviarCorreo(new object[] { "b@kactus", "Hola", "Texto" }, out datos, out error));
            Assert.Equal(new object[] { "b@kactus" }, datos);
            Assert.Equal(1, regdi.EnviarCorreo(new object[] { "", "Hola", "Texto" }, out datos, out error));
            Assert.Equal("Falta el destinatario del correo", error);
        }

        [Fact]
        public void CanalPerdido_SeReabreYVuelveAEntrar_SalvoEnGeneric()
        {
            Entra();
            int cuantos;
            object parametros = "";
            // Restarting the host drops the server session and breaks the client's channel, while
            // the static record store survives.
            host.Close();
            host = Programa.Abre(direccion);
            // KBiRegdi is expected to reopen the channel and log in again by itself; vacio was
            // never written, so the result is empty.
            Assert.Equal("", regdi.AS_GetRecords("vacio", -1, out cuantos, 0, "", ref parametros, ref dueno));
            host.Close();
            host = Programa.Abre(direccion);
            // Generic, by contrast, is expected to fail with a message ending in the inactivity
            // text.
            COMException ex = Assert.Throws<COMException>(() => regdi.Generic(DBNull.Value, out datos));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        }

        // Hace cada operación en el servidor pero retrasa su respuesta, para que el cliente agote su tiempo.
        private class RespuestaLenta : IEndpointBehavior, IDispatchMessageInspector
        {
            public void AddBindingParameters(ServiceEndpoint punto, BindingParameterCollection parametros)
            {
            }
            public void ApplyClientBehavior(ServiceEndpoint punto, ClientRuntime cliente)
            {
            }
            public void ApplyDispatchBehavior(ServiceEndpoint punto, EndpointDispatcher despachador)
            {
                // This hooks the inspector into the service endpoint so that BeforeSendReply runs
                // for every reply.
                despachador.DispatchRuntime.MessageInspectors.Add(this);
            }
            public void Validate(ServiceEndpoint punto)
            {
            }
            public object AfterReceiveRequest(ref Message pedido, IClientChannel canal, InstanceContext contexto)
            {
                return null;
            }
            public void BeforeSendReply(ref Message respuesta, object estado)
            {
                // The operation has already run when its reply is held back, so its effect stays
                // on the server even after the client gives up.
                Thread.Sleep(1500);
            }
        }

        private void AcortaElTiempo()
        {
            // This reads KBiRegdi's private channel field com and cuts its operation timeout to
            // 500 ms, below the 1500 ms reply delay.
            object canal = typeof(KBiRegdi).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(regdi);
            ((IContextChannel)canal).OperationTimeout = TimeSpan.FromMilliseconds(500);
        }

        [Fact]
        public void TiempoAgotado_NoRepiteLaOperacion_NiDaPorBuenoElLogin()
        {
            host.Close();
            host = new ServiceHost(typeof(ServicioKBiRegdi), new Uri(direccion));
            host.AddServiceEndpoint(typeof(IKBiRegdiWCF), new NetTcpBinding(SecurityMode.None), "KBiRegdi").Behaviors.Add(new RespuestaLenta());
            host.Open();
            regdi.Set_Appserver(direccion, "KBiRegdi");
            Entra();
            int errores, cuantos;
            object parametros = "";
            AcortaElTiempo();
            Assert.Throws<COMException>(() => regdi.AS_ApplyUpdates("lento", "uno", 0, out errores, ref dueno));
            // The timed-out call still stored uno, and getting exactly uno rather than uno twice
            // shows the call was not repeated. This call has no shortened timeout, so it can
            // outlast the delay only if KBiRegdi no longer uses the shortened channel; that is why
            // the timeout is set again before each slow call.
            Assert.Equal("uno", regdi.AS_GetRecords("lento", -1, out cuantos, 0, "", ref parametros, ref dueno));
            AcortaElTiempo();
            Assert.Throws<COMException>(() => regdi.EjecutarSQL(new object[] { "update" }, out datos, out error));
            AcortaElTiempo();
            // A login whose reply times out must not count as success.
            Assert.NotEqual(0, regdi.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Entra();
            regdi.Dispose();
            // After Dispose, a call is expected to fail with a COMException.
            Assert.Throws<COMException>(() => regdi.BuscarFechaServidor());
        }
    }
}
