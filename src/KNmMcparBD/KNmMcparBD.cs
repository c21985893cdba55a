/*
 * Bridges COM callers to a session-based WCF service: KNmMcpar forwards each COM and
 * Midas.IAppServer call to the IKNmMcparWCF channel held in com. Set_Appserver must run first to
 * store the endpoint and create that channel, and ProgramLogin records the login input. Variant
 * arguments are converted to the object[] the contract expects, and most caught exceptions are
 * rethrown as COMException. For some methods a communication failure or timeout makes
 * InicializaServer rebuild the channel and replay the stored login before one retry; the others
 * report the failure.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmMcparBD.ServiceReference;
using KactusDiscovery;

namespace KNmMcparBD
{
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("E000D363-1716-48C2-AD32-C7FD5354D367"),
    ProgId("KNmMcparBD.KNmMcpar")]

    public class KNmMcpar : IKNmMcpar, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Channel every call forwards to; it is null until Set_Appserver runs, so a call made
        /// earlier fails with NullReferenceException, which the general catch turns into a
        /// COMException.
        /// </summary>
        IKNmMcparWCF com;
        /// <summary>
        /// Fixed user-facing text put in place of the exception's own message in the COMException
        /// thrown for timeouts and, in several methods, communication failures.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin; InicializaServer replays it on a rebuilt channel, and
        /// g_data_out and g_Txterror receive that replayed login's outputs.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint from the last Set_Appserver call, kept so InicializaServer can rebuild the
        /// channel to the same host and port.
        /// </summary>
        string g_host;
        string g_port;


        #region
        /// <summary>
        /// On a communication failure or timeout this reconnects through InicializaServer and
        /// repeats the call once; an exception from that retry propagates as is, not wrapped in
        /// COMException. A null result reaches COM as DBNull.Value.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta,
      int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object obj;

            try
            {
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return obj == null ? System.DBNull.Value : obj;
            }
            catch (FaultException error)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // ahead of that one or server faults would trigger a reconnect; a fault keeps only
                // its message, while the general handler prefixes the exception type name.
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return obj == null ? System.DBNull.Value : obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return obj == null ? System.DBNull.Value : obj;
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }
        public object AS_GetRecords(string ProviderName, int Count,
          out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // A null CommandText is sent as an empty string.
            if (CommandText == null) { CommandText = ""; }
            // For example, DBNull Params becomes "", which the next step wraps as new object[] {
            // "" }.
            if (Params is DBNull) { Params = ""; }

            object[] objParams;
            // An array passes through as is; any other value, such as a single 5, is wrapped as
            // new object[] { 5 } to fit the contract's object[] parameter.
            if ((Params is object[]) && !(Params is DBNull))
                objParams = (object[])Params;
            else
            {
                objParams = new object[1];
                objParams[0] = Params;
            }
            object value;

            try
            {
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                // After a successful call the caller's Params is reset to an empty string, so
                // values the server wrote back into objParams do not reach COM.
                Params = "";
                return value;
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }            
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once; the timeout handler below does the same.
                InicializaServer();
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return value;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return value;
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull, null or object[]; DBNull becomes new object[] { "" }, null passes
        /// through as null, and any other type throws InvalidCastException here, outside the try,
        /// so it reaches COM unwrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] objData;
            if (!(Data is DBNull))
                objData = (object[])Data;
            else
            {
                objData = new object[1];
                objData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, objData);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }

        }

        /// <summary>
        /// Same recovery as AS_DataRequest: one reconnect and retry on communication failure,
        /// timeout reported with Message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }

        /// <summary>
        /// Same recovery as AS_DataRequest; OwnerData is passed by reference so server changes
        /// reach the caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }

        /// <summary>
        /// Same recovery as AS_DataRequest; Row is forwarded without conversion.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row,
          int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }

        /// <summary>
        /// No reconnect here: a communication failure is reported with its own message and a
        /// timeout with Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText,
          ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the channel to the stored endpoint, then logs in again with the stored login
        /// input. If ProgramLogin never ran, g_data_in is null and a null array is sent as the
        /// login data.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_host, g_port);

            // ProgramLogin turns communication failures and timeouts into return code 1, so a
            // second network failure here ends as a COMException with that error text rather than
            // another retry.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the endpoint for later reconnects and creates a fresh channel; any earlier
        /// channel in com is replaced.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;

            com = new ServiceWrapper<IKNmMcparWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
      

        /// <summary>
        /// The input is recorded before the call, so even a failed login becomes the data
        /// InicializaServer replays. Input must be object[] or null; another type fails the cast
        /// and is rethrown as COMException. A communication failure or timeout returns 1 with
        /// p_data_out set to 0 and p_txtError set to the exception message, which is the failure
        /// code InicializaServer checks.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {

                g_data_in = p_data_in;

                object[] objData;
                objData = (object[])p_data_in;

                object[] objDataOut;
                int RetVal;

                RetVal=com.ProgramLogin(objData, out objDataOut, out p_txtError);

                p_data_out = objDataOut;
                             
                return RetVal;

            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);

            }
            catch (CommunicationException error)
            {
                p_data_out = 0;
                p_txtError = error.Message;                
                return 1;
            }
            catch (TimeoutException error)
            {
                p_data_out = 0;
                p_txtError = error.Message;
                return 1;
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);

            }
        }

        /// <summary>
        /// DBNull input becomes new object[] { "" }; any other value must be object[], and that
        /// cast sits outside the try, so an InvalidCastException reaches COM unwrapped. Network
        /// failures and timeouts are reported with Message and not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] objData;
            if (pDataIN is DBNull)
            {
                objData = new object[1];
                objData[0] = "";
            }
            else
            {
                objData = (object[])pDataIN;
            }
            

            try
            {

                object[] objDataOut;
                int RetVal;

                RetVal = com.Generic(objData, out objDataOut);

                pDataOUT = objDataOut;

                return RetVal;
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }

       
        /// <summary>
        /// Returns the server's date and time; this method and the ones through AsignaEmpresa never
        /// reconnect and join the type name and text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }


        /// <summary>
        /// pArrPrograma must be object[] or null; the cast is inside the try, so a wrong type
        /// becomes a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objData;
                objData = (object[])pArrPrograma;

                object[] objDataOut;
                com.BuscarPathProgramaArreglo(objData, pStParams, pStTipUsua, pStCodUsua, out objDataOut);

                // pDataOUT is set only on success; every failure path throws, so a caller never
                // receives it unset.
                pDataOUT = objDataOut;           
                
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }
        

        /// <summary>
        /// Passes the server's integer result through unchanged; the input cast behaves as in
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] objData;
                objData = (object[])pDataIN;

                return com.GenerarRMT(objData);
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        /// <summary>
        /// Sends the array with no result; failures surface only as COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] objData;
                objData = (object[])pDataIN;

                com.AsignaEmpresa(objData);

            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        /// <summary>
        /// The only method outside the AS_ group that reconnects: a communication failure or
        /// timeout calls InicializaServer and repeats the call once, and an exception from that
        /// retry propagates unwrapped. The return code and pStError come straight from the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                object[] objData;
                objData = (object[])pDataIN;

                object[] objDataOut;

                int retVal;

                retVal = com.EjecutarSQL(objData, out objDataOut, out pStError);

                pDataOUT = objDataOut;

                return retVal;
            }
            catch (FaultException error)
            {
                throw new System.Runtime.InteropServices.COMException(error.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();
                // Locals declared in the try block are out of scope in this handler, so the input
                // is cast again.
                object[] objData;
                objData = (object[])pDataIN;               
                object[] objDataOut;
                int retVal;

                retVal = com.EjecutarSQL(objData, out objDataOut, out pStError);

                pDataOUT = objDataOut;

                return retVal;
            }
            catch (TimeoutException)
            {

                InicializaServer();
                object[] objData;
                objData = (object[])pDataIN;
                object[] objDataOut;
                int retVal;

                retVal = com.EjecutarSQL(objData, out objDataOut, out pStError);

                pDataOUT = objDataOut;

                return retVal;

            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }



        /// <summary>
        /// A faulted channel is aborted because closing it would throw; otherwise it is closed.
        /// Does nothing if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
