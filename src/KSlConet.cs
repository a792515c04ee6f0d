/*
 * Exposes a COM-callable object that forwards each call to a session-based WCF service channel
 * held in com. It converts COM variants such as object and DBNull into the object[] shapes the
 * contract expects, and it turns WCF errors into COMException. Set_Appserver must run first: it
 * stores its two values and builds the channel, and ProgramLogin then records its input in
 * g_data_in. When a call hits a CommunicationException or TimeoutException, some methods call
 * InicializaServer and retry once; InicializaServer rebuilds the channel from the stored values
 * and replays the login. Other methods report the failure with the fixed Message text instead. A
 * fault reported by the server is rethrown with its message and never retried.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KSlConetBD
{
    /// <summary>
    /// AutoDual with a fixed GUID and ProgId lets COM clients create the object by name and call it
    /// early- or late-bound; the interface methods forward to the channel in com.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9EF55189-E553-4347-BA72-DE6C4F2424FA")]
    [ProgId("KSlConetBD.KSlConet")]
    public class KSlConet : IKSlConet, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed user-facing text appended to the exception type name when a communication failure
        /// or timeout is reported instead of being retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// A new channel is made on every Set_Appserver and every reconnect. The previous channel
        /// is closed, or aborted, first.
        /// </summary>
        private ServiceReference.IKSlConetWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer after a reconnect; null
        /// until ProgramLogin has run.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receives the outputs of the replayed login, together with g_Txterror, which becomes the
        /// COMException text when that login returns 1.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Values from the last Set_Appserver, reused by InicializaServer to build a fresh channel.
        /// </summary>
        private String g_valueA;
        private String g_valueB;

        public KSlConet() 
        {          
        }

        /// <summary>
        /// Rebuilds the channel from the stored values, then sends the stored login input again.
        /// The order matters because the contract requires a session, and the new channel opens a
        /// new session on which the login has not yet run.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // A result of 1 stops the retry with the server's error text. Any other value
            // continues, including the 0 that ProgramLogin returns when the login itself fails
            // with a communication or timeout error.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            } 
        }

        /// <summary>
        /// Values are stored before the channel is replaced so a later InicializaServer reuses
        /// them. On the first call com is null and Dispose does nothing.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {

            this.g_valueA = valueA;
            this.g_valueB = valueB;
            // Only the Channel of the wrapper is kept. Dispose closes or aborts it through
            // IClientChannel. The previous one is released that way before it is replaced, so
            // that the server ends its session, and aborted when a lost connection fails the
            // close.
            try
            {
                Dispose();
            }
            catch (CommunicationException)
            {
                ((IClientChannel)this.com).Abort();
            }
            catch (TimeoutException)
            {
                ((IClientChannel)this.com).Abort();
            }
            // The two values are passed unchanged to the wrapper constructor.
            com = new ServiceWrapper<ServiceReference.IKSlConetWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// Sends a delta to the server; on a communication failure or timeout it reconnects through
        /// InicializaServer and sends the same arguments once more.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {

            Object vResult;

            // FaultException derives from CommunicationException, so its clause must stay first: a
            // fault reported by the server is rethrown with its message and never triggers a
            // reconnect.
            try{
                vResult= this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                // A null result becomes DBNull.Value so the COM caller gets a Null variant rather
                // than an empty one.
                if (vResult == null) return System.DBNull.Value;
                return vResult;
            }

            catch  (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only one retry is made. An exception thrown here leaves the method unwrapped,
                // since the later catch clauses of the same try do not cover code inside a catch
                // block.
                InicializaServer();
                vResult= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vResult == null) return System.DBNull.Value;
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                vResult= com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (vResult == null) return System.DBNull.Value;
                return vResult;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, for example the full
                // name of InvalidCastException followed directly by its text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }	
        }

        /// <summary>
        /// Normalizes COM inputs to the object[] the contract needs and calls the server. On a
        /// communication failure or timeout it reconnects and calls again once with the same
        /// normalized array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            Object vResult;
            object[] m_Params; 
            if (CommandText == null) CommandText = ""; 
            // DBNull parameters become an empty string, which the next test then wraps, so DBNull
            // is sent as a one-element array holding "".
            if (Params is System.DBNull) Params = "";

            if (Params is object[])
                m_Params = (object[])Params;
            else
            {
                // A single non-array value is wrapped, for example 5 is sent as an array holding
                // 5.
                m_Params  = new object[1];
                m_Params[0] = Params;
            }
           
            

            try
            {
                vResult = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_Params, ref OwnerData);
                // The caller's Params comes back as an empty string after a successful call;
                // values the server wrote into m_Params are not copied back.
                Params = ""; //Funcion para aceptar parametros de lectura
                return vResult;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_Params, ref OwnerData);

                Params = ""; //Funcion para aceptar parametros de lectura
                return vResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                vResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref m_Params, ref OwnerData);

                Params = ""; //Funcion para aceptar parametros de lectura
                return vResult;
            }
            catch (Exception ex)
            {
                 throw new COMException(ex.GetType().FullName + ex.Message);
            }	
        }
     
        /// <summary>
        /// Forwards a request array. It reconnects and retries once on a communication failure, but
        /// reports a timeout with Message and no retry.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            Object[] vData;
            // The cast runs before the try, so a non-DBNull Data that is not an object[] raises
            // InvalidCastException directly rather than a COMException.
            if (!(Data is System.DBNull))
                vData = (Object[]) Data;
            else 
            {
                // DBNull is sent as a one-element array holding an empty string.
                vData = new object[1];
                vData[0]="";
            }
        
                
            try
            {
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vData);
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
        /// Same reconnect rule as AS_DataRequest: retry once only on a communication failure, while
        /// a timeout is reported with Message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch  (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName +  Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }	
        }

        /// <summary>
        /// Passes OwnerData by reference so the server's changes reach the COM caller; retries once
        /// only after a communication failure.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch  (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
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
        
        /// <summary>
        /// Row is passed through without conversion; retries once only after a communication
        /// failure.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch  (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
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

        /// <summary>
        /// Never reconnects, so the command is sent at most once. A communication failure is
        /// rethrown with its own message and a timeout with Message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
             
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch  (FaultException ex)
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
        /// Stores the input for later replay, then logs in on the current channel. Communication
        /// failures and timeouts do not throw; they return 0 with the error text, which lets
        /// InicializaServer continue past a failed replay.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so even an input that fails the cast is
                // what the next reconnect replays.
                g_data_in = p_data_in;

                object[] vpDatIn = (Object[])p_data_in;
                object[] vDataOUT;
                int iRes = this.com.ProgramLogin(vpDatIn, out vDataOUT, out p_txtError);
                p_data_out = vDataOUT;
                return iRes;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // p_data_out holds the integer 0 here, not an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
              
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Other exceptions are reported by message only, without the type name.
                throw new COMException(ex.Message);
            }
        }             

        /// <summary>
        /// Calls the server's generic entry point. Any communication failure or timeout is reported
        /// with Message and never retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] pDataIn;

            // DBNull input is sent as a one-element array holding an empty string. This conversion
            // sits outside the try, so a non-array input raises InvalidCastException directly.
            if (pDataIN is System.DBNull)
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }
            else
            {
                pDataIn = (Object[])pDataIN;    
            }

            try
            {
                
                object[] vDataOUT;
                int iRes= this.com.Generic(pDataIn, out vDataOUT);

                pDataOUT = vDataOUT;
                return iRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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

        /// <summary>
        /// Returns the server's date and time. This and the following methods separate type name
        /// and text with two spaces and do not reconnect.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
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
                throw new COMException(ex.GetType().FullName +"  "+ Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends a program code to the server with no result; failures map as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);                 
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
                throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast sits inside the try, so a non-array pArrPrograma is reported as a COMException
        /// naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {

                Object[] pgmIn = (Object[])pArrPrograma;
                Object[] pgmOut;
                this.com.BuscarPathProgramaArreglo(pgmIn, pStParams, pStTipUsua, pStCodUsua, out pgmOut);
                pDataOUT = pgmOut;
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

        /// <summary>
        /// Returns the server's int result, with no reconnect on communication failures or
        /// timeouts.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] datIn = (Object[])pDataIN;
                return this.com.GenerarRMT(datIn);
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

        /// <summary>
        /// Passes the input array to the server with no result; errors map as in GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] vDataIn = (Object[])pDataIN;
                this.com.AsignaEmpresa(vDataIn);                               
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
                throw new COMException(ex.GetType().FullName +"  "+ ex.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects and retries once on either a communication failure
        /// or a timeout. The retry casts pDataIN again because the try block's locals are out of
        /// scope in the catch.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] datIn = (Object[])pDataIN;
                object[] datOu;
                int iRe = this.com.EjecutarSQL(datIn, out datOu, out pStError);
                pDataOUT = datOu;
                return iRe;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object[] datInx = (Object[])pDataIN;
                object[] datOux;
                int iReex = this.com.EjecutarSQL(datInx, out datOux, out pStError);
                pDataOUT = datOux;
                return iReex;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] datInx = (Object[])pDataIN;
                object[] datOux;
                int iReex = this.com.EjecutarSQL(datInx, out datOux, out pStError);
                pDataOUT = datOux;
                return iReex;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// No reconnect: a communication failure or timeout is reported with Message, and the out
        /// values are set only when the call returns.
        /// </summary>
        public int InvoActializaPuestos(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] datIn = (Object[])pDataIn;
                object[] datoOut;
                int iRes = this.com.InvoActializaPuestos(datIn, out datoOut, out pStError);
                pDataOut = datoOut;
                return iRes;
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

        /// <summary>
        /// Same shape as InvoActializaPuestos: cast, call, copy the out array, no retry.
        /// </summary>
        public int GenerarConsolidadoUnico(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] datIn = (Object[])pDataIn;
                object[] datOut;
                int iRes = this.com.GenerarConsolidadoUnico(datIn, out datOut, out pStError);
                pDataOut = datOut;
                return iRes;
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

        private void OnChannelFaulted(object sender, EventArgs e)
        { 
        } 
        /// <summary>
        /// A faulted channel cannot be closed, so it is aborted. Otherwise Close ends the session
        /// and can throw CommunicationException or TimeoutException; Set_Appserver catches these,
        /// but direct callers receive them. com is not cleared afterward.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                { 
                    ((IClientChannel)this.com).Close(); 
                }
            }
        }


     
    }
}
