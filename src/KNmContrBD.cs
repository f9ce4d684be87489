/*
 * Exposes KNmContr, a COM-visible client that forwards its interface calls to a sessionful WCF
 * service channel held in com, casting or wrapping object arguments into the object[] the contract
 * expects and turning service exceptions into COMException. Set_Appserver must run first to build
 * the channel from a host and port. ProgramLogin must then run with login data, because that data
 * is kept in g_data_in and replayed by InicializaServer. On CommunicationException, and for some
 * operations on TimeoutException, several methods rebuild the channel, log in again with the
 * stored data and repeat the call once; the rest report the failure with the fixed Message text.
 * Dispose ends the channel, aborting it instead if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmContrBD
{
    /// <summary>
    /// COM interface with a fixed IID that COM clients bind to; its members mirror the service
    /// contract but take object where the contract takes object[], so each implementation casts or
    /// wraps the argument before the call.
    /// </summary>
    [ComVisible(true), Guid("00419F59-1523-4B29-B20C-21D7BE4F80F5")]
    public interface IKNmContr
    {
        /// <summary>
        /// Must be called before any other member, since every other member goes through the
        /// channel it creates.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Returns the service's code; a result of 1 makes the re-login path fail, and a channel
        /// failure yields 0 with a boxed 0 as the output data.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procedimientos(object pDataIn, out object pDataOut, out string pStError);
        int ValidarLicencia(object pDataIn, out object pDataOut, out string pStError);
        int NotificarMail(object pDataIn, out object pDataOut, out string pStError);
        int IntegAthenea(object pDataIn, out object pDataOut, out string pStError);
    }


    /// <summary>
    /// AutoDual publishes the class's public members as a dual class interface for early- and
    /// late-bound COM callers, and the ProgId lets callers create the class by name; the class also
    /// implements IAppServer, so provider calls travel the same channel.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.GuidAttribute("338024C8-2BC7-482F-93C0-76D754312B41")]
    [System.Runtime.InteropServices.ProgId("KNmContrBD.KNmContr")]
    public class KNmContr : IKNmContr, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel shared by every call; it is null until Set_Appserver runs and is replaced
        /// whenever a re-login rebuilds it, so a reference to it should not be kept elsewhere.
        /// </summary>
        private ServiceReference.IKNmContrWCF com;
        /// <summary>
        /// Fixed text appended to the exception type name when a communication or timeout failure
        /// is reported without a retry.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer; it is stored
        /// before the cast, so even input that fails the cast is kept.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Output of the replayed login; InicializaServer tests it for the boxed 0 that marks a
        /// channel failure.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of the replayed login, used as the message of the COMException that
        /// InicializaServer throws.
        /// </summary>
        private string g_Txterror;

        /// <summary>
        /// Host from the last Set_Appserver call, reused with g_port to rebuild the channel on
        /// re-login.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Rebuilds the channel and logs in again with g_data_in, so it needs an earlier
        /// Set_Appserver and an earlier ProgramLogin; it returns normally only when that login
        /// succeeds.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            //Logueo (a channel failure also returns 0, with 0 as the data: No habia Canal)
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || Equals(g_data_out, 0))
            {
                // When this throws, the calling method's retry never runs, so the COM caller sees
                // the login error text instead of the result of the original operation.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the host and port before building the channel, so InicializaServer can later
        /// rebuild it at the same address.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Aborts the previous channel and replaces it. Calls made after this use a new
            // session, which carries no login until ProgramLogin runs.
            if (com != null) ((IClientChannel)com).Abort();
            // The channel from ServiceWrapper's Channel property serves as both the contract and
            // an IClientChannel, as the casts here and in Dispose rely on.
            com = new ServiceWrapper<ServiceReference.IKNmContrWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forwards an update batch; on a communication or timeout failure it logs in again and
        /// repeats the call once. The repeated call runs outside any try, so a second failure
        /// reaches the COM caller as the raw exception rather than a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM receives as a null variant
                // rather than an empty one.
                return ret ?? DBNull.Value;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                // FaultException derives from CommunicationException, so it is caught first, and
                // only transport-level failures reach this retry.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret ?? DBNull.Value;

            }

            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret ?? DBNull.Value;

            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Normalizes the COM inputs before calling the service: a null CommandText becomes an
        /// empty string, and Params becomes the object[] the contract passes by reference.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            // Example: DBNull has already become "" and is wrapped as { "" }; an object[] such as
            // { 1, 2 } passes unchanged; a single value such as 5 becomes { 5 }.
            object[] array = ((Params is object[]) && !(Params is DBNull)) ? (object[])Params : new object[] { Params };          
            try
            {
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref array, ref OwnerData);
                // The caller's Params is reset to an empty string after the call, so anything the
                // service writes back into the array does not reach the COM caller.
                Params = "";
                return ret;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                // Retries once after re-login, reusing the array built before the first attempt.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref array, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref array, ref OwnerData);
                Params = "";
                return ret;
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Data must be DBNull or an object[]. DBNull becomes { "" }, and the cast runs before
            // the try, so any other type raises InvalidCastException rather than a COMException.
            object[] pDataIn = !(Data is DBNull) ? (object[])Data : new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                // Only a communication failure triggers re-login and a retry here; a timeout is
                // reported with the fixed Message text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern with no input to convert: one retry after re-login on
        /// a communication failure, and a timeout reported without a retry.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// OwnerData is passed by reference, so whatever the service writes into it flows back to
        /// the COM caller, on the retried call as well.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Row is passed through as object without conversion; the contract's ServiceKnownType for
        /// object[] lets an array inside it be serialized.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Unlike the other provider calls it never retries; a communication failure is reported
        /// with the exception's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Sends the login and returns the service's code. A transport or timeout failure does not
        /// throw: it returns 0, sets the output data to a boxed 0 and passes the exception message
        /// back as the error text.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before anything can fail, so InicializaServer replays exactly this input
                // later.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT; int n;

                n = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;

                return n;
            }
            catch (FaultException f)
            {
                throw new System.Runtime.InteropServices.COMException(f.Message);
            }
            catch (CommunicationException c)
            {
                p_data_out = 0; //No habia Canal
                p_txtError = c.Message;
                return 0;

            }
            catch (TimeoutException f)
            {
                p_data_out = 0; //No habia Canal
                p_txtError = f.Message;
                return 0;
            }
            catch (Exception e)
            {
                
                // A p_data_in that is not an object[] makes the cast above throw
                // InvalidCastException, which lands here and becomes a COMException carrying only
                // its message.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] m_pDataIN = null;
            // DBNull becomes { "" }; any other input must be an object[], and this cast runs
            // outside the try.
            if (pDataIN is DBNull) m_pDataIN = new object[] { "" }; else m_pDataIN = (object[])pDataIN;
            try
            {
                int n; object[] pDataout;
                n = com.Generic(m_pDataIN, out pDataout);
                pDataOUT = pDataout;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Returns the server's DateTime with no retry; in every failure message the type name is
        /// separated from the text by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// The caller gets nothing back except a COMException when the call fails; there is no
        /// retry.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            // The cast of pArrPrograma is inside the try, so a wrong type surfaces as a
            // COMException naming InvalidCastException.
            try
            {
                object[] pDataIN = (object[])pArrPrograma;
                object[] pDataout;
                com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out pDataout);
                pDataOUT = pDataout;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Returns the service's int unchanged; the cast is inside the try and failures are not
        /// retried.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIN;
                return com.GenerarRMT(m_pDataIN);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(m_pDataIN);
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Retries once after re-login on both communication and timeout failures; the cast and
        /// locals are repeated in each retry branch because the try block's locals are out of scope
        /// in the catch blocks.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIN;
                int n; object[] pDataOut;
                n = com.EjecutarSQL(m_pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] m_pDataIN = (object[])pDataIN;
                int n; object[] pDataOut;
                n = com.EjecutarSQL(m_pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return n;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] m_pDataIN = (object[])pDataIN;
                int n; object[] pDataOut;
                n = com.EjecutarSQL(m_pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return n;
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// This method and the three after it share one shape: cast the input, call the service,
        /// copy the output array out and return the code, reporting any failure as a COMException
        /// with no retry.
        /// </summary>
        public int Procedimientos(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIn;
                int n; object[] pDataOUT;
                n = com.Procedimientos(m_pDataIN, out pDataOUT, out pStError);
                pDataOut = pDataOUT;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// C# requires the out parameters to be assigned on every normal exit; each catch block
        /// throws, so only the success path assigns them.
        /// </summary>
        public int ValidarLicencia(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIn;
                int n; object[] pDataOUT;
                n = com.ValidarLicencia(m_pDataIN, out pDataOUT, out pStError);
                pDataOut = pDataOUT;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public int NotificarMail(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIn;
                int n; object[] pDataOUT;
                n = com.NotificarMail(m_pDataIN, out pDataOUT, out pStError);
                pDataOut = pDataOUT;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        public int IntegAthenea(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] m_pDataIN = (object[])pDataIn;
                int n; object[] pDataOUT;
                n = com.IntegAthenea(m_pDataIN, out pDataOUT, out pStError);
                pDataOut = pDataOUT;
                return n;
            }
            catch (FaultException f) { throw new System.Runtime.InteropServices.COMException(f.Message); }
            catch (CommunicationException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (TimeoutException c) { throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + this.Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted instead,
        /// while Close lets a healthy session end normally.
        /// </summary>
        public void Dispose()
        {
            //si el canal de  comunicacion esta abierto se cierra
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
