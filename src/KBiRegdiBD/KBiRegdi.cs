/*
 * Exposes a WCF service to COM callers. The service methods forward their arguments to the channel
 * held in com, turning loosely typed object values into the object[] the contract expects and
 * copying the results back. Set_Appserver must run first to build that channel, and ProgramLogin
 * to log in. Both remember their inputs, so InicializaServer can rebuild the channel and log in
 * again. Service faults and other errors reach the caller as COMException. On communication
 * failures several methods reconnect and repeat the call once, while the rest only report the
 * failure. Dispose closes the channel, or aborts it when it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KBiRegdiBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6F04941F-F5CF-4B8C-A94B-C501E9F45B9D")]
    [ProgId("KBiRegdiBD.KBiRegdi")]
    public class KBiRegdi : IKBiRegdi, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for the remote service. It is null until Set_Appserver runs and is
        /// replaced on every reconnect; a call made while it is null ends in the general catch as a
        /// COMException.
        /// </summary>
        private KBiRegdiBD.ServiceReference.IKBiRegdiWCF com = null;
        /// <summary>
        /// Text appended after the exception type name when a timeout or communication failure is
        /// reported to the caller.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Sends the delta to the service. On a communication failure it reconnects and sends the
        /// delta once more. On a timeout it reconnects but still throws, so only the next call uses
        /// the new channel.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors,
            out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object Retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is replaced with DBNull.Value, which COM interop hands to the
                // caller as a null variant.
                if (Retorno != null)
                    return Retorno;
                else
                    return System.DBNull.Value;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the CommunicationException one; otherwise an error reported by the
                // service would trigger a reconnect and a repeat.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The repeat runs inside the catch block, so if it fails too, its exception
                // reaches the caller as is, without the COMException wrapping of the clauses
                // below.
                InicializaServer();

                Object Retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (Retorno != null)
                    return Retorno;
                else
                    return System.DBNull.Value;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Get Remote Values.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options,
            String CommandText, ref Object Params, ref Object OwnerData)
        {

            // Missing values are normalised before the call: a null CommandText becomes an empty
            // string, and a DBNull Params becomes an empty string that is then wrapped below.
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";

            object[] pParametro;

            // An object[] is passed through unchanged; any other value, for example 5 or an empty
            // string, is wrapped as a one-element array such as [5], so the service always
            // receives an array.
            if (Params is object[] && !(Params is System.DBNull))
                pParametro = (object[])Params;
            else
            {
                pParametro = new object[1];
                pParametro[0] = Params;
            }

            try
            {
                object Retorno = com.AS_GetRecords(ProviderName, Count,
                    out RecsOut, Options, CommandText, ref pParametro, ref OwnerData);
                // Params is reset to an empty string after the call, so the caller never sees the
                // values the service writes back into pParametro.
                Params = "";

                return Retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();

                Object Retorno = com.AS_GetRecords(ProviderName, Count,
                    out RecsOut, Options, CommandText, ref pParametro, ref OwnerData);
                Params = "";

                return Retorno;
            }
            catch (TimeoutException ex)
            {
                // Unlike AS_ApplyUpdates, a timeout here reconnects and repeats the request
                // instead of throwing.
                InicializaServer();

                Object Retorno = com.AS_GetRecords(ProviderName, Count,
                    out RecsOut, Options, CommandText, ref pParametro, ref OwnerData);
                Params = "";

                return Retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data Request.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] pDatos;
            // Any Data that is not DBNull must be an object[]. The cast sits outside the try
            // block, so another type raises InvalidCastException directly rather than a
            // COMException. DBNull is sent as a one-element array holding an empty string.
            if (!(Data is DBNull))
                pDatos = (object[])Data;
            else
            {
                pDatos = new object[1];
                pDatos[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pDatos);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDatos);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are reported without reconnecting; only communication failures trigger
                // the reconnect and repeat above.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Get Provider Names.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A single reconnect and repeat; if the repeated call fails, its exception escapes
                // unwrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Same reconnect-and-repeat path as AS_GetProviderNames; OwnerData returns
                // whatever the repeated call writes into it.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Row requests follow the same pattern: one reconnect and repeat on a
                // communication failure, while a timeout is reported without reconnecting.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName,
            String CommandText,
            ref Object Params,
            ref Object OwnerData)
        {
            try
            {
                // This call has no reconnect path. Every failure, communication failures included,
                // is reported as COMException, and Params and OwnerData carry back whatever the
                // service returns.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Inputs of the last Set_Appserver and ProgramLogin calls, kept so InicializaServer can
        /// replay them. g_data_out and g_Txterror only receive the results of replayed logins.
        /// </summary>
        string g_Txterror, g_valueA, g_valueB;
        object g_data_in, g_data_out;

        /// <summary>
        /// Rebuilds the channel from the stored address values and logs in again with the stored
        /// login data. A nonzero login result becomes a COMException carrying the service's error
        /// text, which then propagates out of the calling catch block.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new COMException(g_Txterror);
        }
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            // Stores both values for later reconnects, then replaces com with a fresh channel
            // built from them.
            com = new KactusDiscovery.ServiceWrapper<KBiRegdiBD.ServiceReference.IKBiRegdiWCF>(valueA, valueB).Channel;
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so a later InicializaServer
                // replays it even if this login fails.
                g_data_in = p_data_in;
                // A value that is not an object[] fails here, and the general catch reports it as
                // a COMException.
                object[] Datos = (object[])p_data_in;
                object[] Retorno;
                int resp = com.ProgramLogin(Datos, out Retorno, out p_txtError);

                p_data_out = Retorno;

                return resp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                if (((IClientChannel)com).State != CommunicationState.Opened)
                    throw new COMException(ex.Message);
                else
                    throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                // A timeout is the only failure reported through the return value. The method
                // returns 1, with p_data_out set to the boxed integer 0 and the exception text in
                // p_txtError. InicializaServer treats that 1 as a failed login and throws.
                p_data_out = 0;
                p_txtError = ex.Message;

                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }

        #region IKBiRegdi Members


        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Datos;
            // DBNull input is sent as a one-element array holding an empty string. Anything else
            // must be an object[], and that cast runs before the try block, so a failed cast is
            // not wrapped.
            if (pDataIN is DBNull)
            {
                Datos = new object[1];
                Datos[0] = "";
            }
            else
                Datos = (object[])pDataIN;

            try
            {
                object[] Retorno;
                int resp = com.Generic(Datos, out Retorno);

                pDataOUT = Retorno;
                return resp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects: communication failures and timeouts both surface as
                // COMException with the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #region IKBiRegdi Members


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the type name and message are separated by two spaces. None of
                // these methods retries except EjecutarSQL.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The program array must be an object[]. The cast is inside the try, so a wrong
                // type is reported as COMException; the array the service fills is handed back as
                // pDataOUT.
                object[] Datos = (object[])pArrPrograma;
                object[] Retorno;
                com.BuscarPathProgramaArreglo(Datos, pStParams, pStTipUsua, pStCodUsua, out Retorno);

                pDataOUT = Retorno;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned unchanged, with no retry on any
                // failure.
                object[] Datos = (object[])pDataIN;
                return com.GenerarRMT(Datos);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // No result comes back; success is signalled only by the absence of an exception.
                object[] Datos = (object[])pDataIN;
                com.AsignaEmpresa(Datos);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDatos = (object[])pDataIN;
                object[] pRespuesta;
                int resp = com.EjecutarSQL(pDatos, out pRespuesta, out pStError);
                pDataOUT = pRespuesta;

                return resp;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // On a communication failure the channel is rebuilt and the statement is sent once
                // more. A second failure escapes this catch unwrapped.
                InicializaServer();
                object[] pDatos = (object[])pDataIN;
                object[] pRespuesta;
                int resp = com.EjecutarSQL(pDatos, out pRespuesta, out pStError);
                pDataOUT = pRespuesta;

                return resp;

            }
            catch (TimeoutException ex)
            {
                // A timeout rebuilds the channel but still throws, so the statement is not resent
                // here and the next call starts on the new channel.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int DiasTrab(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Same cast-and-forward pattern as EjecutarSQL, but with no reconnect on any
                // failure.
                object[] pDatos = (object[])pDataIn;
                object[] pRespuesta;
                int resp = com.DiasTrab(pDatos, out pRespuesta, out pStError);
                pDataOut = pRespuesta;

                return resp;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        #region IKBiRegdi Members

        public int EnviarCorreo(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // pDataIn must be an object[]; a failed cast is caught and reported as
                // COMException. The service's status code and error text are passed through as
                // returned.
                object[] pDatos = (object[])pDataIn;
                object[] pRespuesta;
                int resp = com.EnviarCorreo(pDatos, out pRespuesta, out pStError);
                pDataOut = pRespuesta;

                return resp;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region IKBiRegdi Members


        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public void Dispose()
        {

            // There is nothing to release when Set_Appserver never ran.
            if (com != null)
            {
                // A faulted channel is aborted because Close on a faulted WCF channel throws; any
                // other state gets an orderly Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted) ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close();
            }

        }
        #endregion
    }
}
