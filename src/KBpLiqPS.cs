/*
 * Lets COM callers use a session-based WCF service. Each public member converts its variant
 * arguments to the object[] shapes the service contract expects, forwards the call over the single
 * channel field, and turns service errors into COMException. Set_Appserver builds that channel and
 * records its endpoint values, and ProgramLogin records the login payload; InicializaServer later
 * replays both to rebuild a dropped session. On a CommunicationException or TimeoutException, some
 * members reconnect and retry once, some return a zero code with the error text, and the rest
 * throw a COMException carrying the Message text. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpLiqPSBD.ServiceReference;

namespace KBpLiqPSBD
{
    /// <summary>
    /// COM class exposing IKBpLiqPS and Midas.IAppServer over one WCF session channel.
    /// Set_Appserver must run before any other call, because until then channel is null.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("16389F88-3FF0-4963-8B04-38207D7B5A02")]
    [ProgId("KBpLiqPSBD.KBpLiqPS")]
    public class KBpLiqPS : IKBpLiqPS, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The session proxy. Set_Appserver creates it and replaces it on every reconnect. Every
        /// forwarding member reads it at call time, so a retry after InicializaServer goes through
        /// the new channel.
        /// </summary>
        private IKBpLiqPSWCF channel;
        /// <summary>
        /// User-facing text about session inactivity, appended to the exception type name when a
        /// member reports a lost connection or timeout instead of retrying. Example: in
        /// AS_DataRequest, "System.TimeoutException" is followed directly by this text.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The last payload passed to ProgramLogin, kept so InicializaServer can log in again with
        /// the same data after a reconnect. It stays null until ProgramLogin has run once.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the outputs of the replayed login in InicializaServer; g_Txterror becomes
        /// the COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values from the last Set_Appserver call, replayed by InicializaServer to build
        /// a fresh channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        public KBpLiqPS()
        {
           
        }
        /// <summary>
        /// Rebuilds the session: Set_Appserver aborts the current channel and creates a new one
        /// from the stored values, then ProgramLogin repeats the login with the stored payload.
        /// Only a return of 1 counts as failure. ProgramLogin turns communication errors and
        /// timeouts into a 0 return, so such an error during this login does not throw here, and
        /// the caller's retry still runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {   
                throw new COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Stores the endpoint values so InicializaServer can reconnect later. The old channel is
        /// aborted before it is replaced.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort drops the old session at once with no close handshake, and it also works when
            // that channel is already faulted.
            if (channel != null) ((IClientChannel)channel).Abort();
            channel = new KactusDiscovery.ServiceWrapper<IKBpLiqPSWCF>(valueA, valueB).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The service's result is returned as is, except that null becomes DBNull.Value, which COM
        /// interop marshals as a null variant. All three return paths apply the same mapping.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its clause must stay before
            // the CommunicationException clause. Otherwise a service-side fault would trigger a
            // reconnect instead of surfacing as a COMException with the fault's message.
            // TimeoutException is not a CommunicationException, so it needs its own clause.
            try
            {
                object returnObject = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (returnObject == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return returnObject;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {                
                // Reconnects and repeats the call once. The retry runs inside the catch clause, so
                // the sibling clauses below do not handle an exception it raises, and that
                // exception reaches the caller as is rather than as a COMException.
                InicializaServer();
                object returnObject = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (returnObject == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return returnObject;
                }
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object returnObject = channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (returnObject == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return returnObject;
                }
            }
            catch (Exception ex)
            {
                // Any other exception is reported with its full type name placed directly before
                // the message, with no separator. Example: "System.InvalidCastException" followed
                // by the exception text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords( string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // get_AS_GetRecords requiere que Params sea un Array, no una instancia de System.DBNull
            if (CommandText == null) CommandText = "";
            // DBNull becomes "" and is then wrapped below, so a DBNull Params reaches the service
            // as the one-element array {""}. A null CommandText is likewise sent as an empty
            // string.
            if (Params is System.DBNull) Params = "";

            object[] param;

            // Any value that is not an array is wrapped in a one-element array.
            if (Params is object[])
                param = (Object[])Params;
            else
            {
                // Example: Params = 5 gives param = {5}. A null Params also takes this branch and
                // gives {null}, because null is not an object[].
                param = new Object[1];
                param[0] = Params;
            }
            try
            {
                    object returnObject = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                    // The caller's Params is reset to an empty string after the call. The array
                    // the service hands back through the ref parameter stays in the local param
                    // and is not returned to the caller.
                    Params = "";
                    return returnObject;

                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and retries once, reusing the param array already built above. As in
                // AS_ApplyUpdates, an exception from the retry reaches the caller as is.
                InicializaServer();
                object returnObject = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return returnObject;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object returnObject = channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);
                Params = "";
                return returnObject;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // get_AS_DataRequest requiere que Data sea un Array, no una instancia de System.DBNull
            Object[] dataIn;

            // This cast runs before the try block, so a Data value that is neither DBNull nor an
            // object[] raises InvalidCastException directly to the caller instead of a
            // COMException. A null Data passes the test and is cast to a null array.
            if (Data is System.DBNull == false)
                dataIn = (Object[])(Data);
            else
            {
                // DBNull is replaced by the one-element array {""}.
                dataIn = new Object[1];
                dataIn[0] = "";
            }
            try
            {
                return channel.AS_DataRequest(ProviderName, dataIn);
            }

            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a communication error reconnects and retries here. A timeout is reported
                // with the Message text instead.
                InicializaServer();
                return channel.AS_DataRequest(ProviderName, dataIn);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Same error policy as AS_DataRequest: a communication error reconnects and retries once,
        /// and a timeout raises a COMException built from the exception type name and the Message
        /// text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return channel.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return channel.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
         }

        /// <summary>
        /// OwnerData is passed by reference to the service and back to the COM caller, on the first
        /// call and on the retry alike.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Row is forwarded without conversion, unlike the array-shaped arguments that
        /// AS_DataRequest and AS_GetRecords build.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ members, no error here triggers a reconnect. A communication error
        /// becomes a COMException carrying the exception's own message, and the channel is left in
        /// whatever state the failure put it in.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                channel.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// On success, returns the service's result code and error text unchanged. A communication
        /// error or timeout does not throw: the method returns 0, puts the exception message in
        /// p_txtError and the boxed integer 0 in p_data_out. That 0 return is also what lets
        /// InicializaServer carry on after a failed replay.
        /// </summary>
        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast so that InicializaServer replays exactly what the caller
                // passed. If the cast then fails, g_data_in already holds the new payload and the
                // failure is reported as a COMException.
                g_data_in = p_data_in;
                var dataIN = (object[])p_data_in;
                object[] result;
                // The service's array is assigned to the object out parameter, which COM receives
                // as a variant holding the array.
                var rs = channel.ProgramLogin(dataIN, out result, out p_txtError);
                p_data_out = result;
                return rs;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                p_data_out =0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out =0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            // Generic requiere que pDataIN sea un Array, no una instancia de System.DBNull
            Object[] dataIn;

            // DBNull becomes {""}. Any other value is cast outside the try, so a non-array
            // argument fails with InvalidCastException rather than a COMException.
            if (pDataIN is System.DBNull)
            {
                dataIn = new Object[1];
                dataIn[0] = "";
            }
            else
                dataIn = (Object[])(pDataIN);
            try
            {
                object[] dataOut;
                var rs = channel.Generic(dataIn, out dataOut);
                pDataOUT = dataOut;
                return rs;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // No reconnect here: communication errors and timeouts both raise the exception
                // type name followed by the Message text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This member and the four after it raise COMException for communication errors and
        /// timeouts without reconnecting. They join the type name and text with two spaces, e.g.
        /// "System.TimeoutException" plus two spaces and then the Message text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return channel.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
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
                // The service call returns nothing, so success shows only as the absence of an
                // exception.
                channel.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast is inside the try, so a non-array pArrPrograma reaches the final clause
                // and becomes a COMException naming InvalidCastException, unlike in Generic and
                // AS_DataRequest.
                var dataIN = (object[])pArrPrograma;
                object[] result;
                channel.BuscarPathProgramaArreglo(dataIN, pStParams, pStTipUsua, pStCodUsua, out result);
                pDataOUT = result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                // As in BuscarPathProgramaArreglo, the cast is inside the try, so a wrong argument
                // type surfaces as a COMException. The service's integer result is returned
                // unchanged.
                var dataIN = (object[])pDataIN;
                return channel.GenerarRMT(dataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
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
                // A cast failure here is likewise wrapped as a COMException by the final clause.
                var dataIN = (object[])pDataIN;
                channel.AsignaEmpresa(dataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                var dataIN = (object[])pDataIN;
                object[] dataOut;
                var rs = channel.EjecutarSQL(dataIN, out dataOut, out pStError);
                pDataOUT = dataOut;
                return rs;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and runs the request once more. The input is cast again because the
                // local from the first attempt is scoped to the try block. An exception from this
                // retry is not wrapped.
                InicializaServer();
                var dataIN = (object[])pDataIN;
                object[] dataOut;
                var rs = channel.EjecutarSQL(dataIN, out dataOut, out pStError);
                pDataOUT = dataOut;
                return rs;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var dataIN = (object[])pDataIN;
                object[] dataOut;
                var rs = channel.EjecutarSQL(dataIN, out dataOut, out pStError);
                pDataOUT = dataOut;
                return rs;
            }
            catch (Exception ex)
            {
                // Other exceptions use the two-space format, type name first.
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                var dataIN = (object[])pDataIn;
                object[] dataOut;
                var rs = channel.Procesar(dataIN, out dataOut, out pStError);
                pDataOut = dataOut;
                return rs;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication errors and timeouts are returned rather than retried: result 0,
                // the exception message in pStError, and the boxed integer 0 in pDataOut instead
                // of an array.
                pDataOut=0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                pDataOut=0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public Int32 Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                var dataIN = (object[])pDataIn;
                object[] dataOut;
                var rs = channel.Progreso(dataIN, out dataOut, out pStError);
                pDataOut = dataOut;
                return rs;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same reconnect-and-retry as EjecutarSQL, so an exception from the retry reaches
                // the caller unwrapped.
                InicializaServer();
                var dataIN = (object[])pDataIn;
                object[] dataOut;
                var rs = channel.Progreso(dataIN, out dataOut, out pStError);
                pDataOut = dataOut;
                return rs;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var dataIN = (object[])pDataIn;
                object[] dataOut;
                var rs = channel.Progreso(dataIN, out dataOut, out pStError);
                pDataOut = dataOut;
                return rs;
            }            
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        
        public void Dispose()
        {
            // There is nothing to release when Set_Appserver never ran.
            if (channel != null)
            {
                // A faulted WCF channel throws on Close, so it is aborted instead. A channel in
                // any other state is closed normally.
                if (((IClientChannel)channel).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((IClientChannel)channel).Abort();
                }
                else
                {
                    ((IClientChannel)channel).Close();
                }
            }

        }
    }

}
