/*
 * Exposes a COM object that forwards each call from a COM client to a WCF service through the
 * `IKNmThemsWCF` contract, and turns each failure into a `COMException` the client can read.
 * `Set_Appserver` builds the channel and saves host and port, and `ProgramLogin` saves its login
 * input. `InicializaServer` uses those saved values to rebuild the channel and log in again.
 * Several methods call it when the transport fails, then retry the call once; some also call it
 * after a timeout. Calls are expected in the order `Set_Appserver`, then `ProgramLogin`, then the
 * rest, because `com` stays null until `Set_Appserver` runs.
 */
using System;
using System.Runtime.InteropServices;
using KNmThemsBD.ServiceReference;
using System.ServiceModel;

namespace KNmThemsBD 
{
    /// <summary>
    /// `AutoDual` gives COM clients both early-bound and late-bound access to the class's public
    /// members, and the `ProgId` lets them create it by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("66603DDF-95D1-4838-B30E-1BAD40D5EAFC")]
    [ProgId("KNmThemsBD.KNmThems")]
    public class KNmThems : IKNmThems , Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text appended to the exception type name when a call times out or loses its connection,
        /// telling the user to log in again.
        /// </summary>
        string Message =  "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Proxy channel to the service; it is null until `Set_Appserver` runs, replaced on every
        /// reconnect, and closed or aborted in `Dispose`.
        /// </summary>
        private IKNmThemsWCF com;
        /// <summary>
        /// Last login input passed to `ProgramLogin`, replayed by `InicializaServer` so a rebuilt
        /// channel gets a new login.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// `g_data_out` and `g_Txterror` receive the output of a replayed login; `g_Txterror`
        /// becomes the exception message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Saved by `Set_Appserver` so that `InicializaServer` can rebuild the channel without the
        /// caller passing the address again.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// COM activation needs a public parameterless constructor, so all setup is left to
        /// `Set_Appserver`.
        /// </summary>
        public KNmThems()
        {
           

        }


        /// <summary>
        /// Rebuilds the channel from the saved host and port, then logs in again with the saved
        /// input. Only a return value of 1 throws. `ProgramLogin` returns 0 when the transport
        /// fails or times out, so a reconnect that fails passes silently, and the retried call that
        /// follows meets the failure.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);

        }

        /// <summary>
        /// Returns `DBNull.Value` in place of null so the COM client receives a null variant rather
        /// than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);

                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                // Reconnects and retries once. An exception thrown by the retry leaves this catch
                // as it is, because the sibling catch clauses of the same try do not handle it.
                InicializaServer();
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);

                if (ret == null)
                    return DBNull.Value;
                else
                    return ret;
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                // Rebuilds the channel so the next call can succeed, but does not retry; the
                // message is the type name followed directly by `Message`, with no separator.
                InicializaServer();
                throw new COMException(p.GetType().FullName + Message);
            }

            catch (Exception e)
            {
                // Also covers calls made before `Set_Appserver`, where `com` is null and the call
                // raises a `NullReferenceException`.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes the inputs before the call, because the contract takes `Params` as `object[]`
        /// while COM passes a single variant.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
                CommandText = "";

            // A null variant becomes an empty string, which is then wrapped below as a one-element
            // array.
            if (Params is DBNull)
                Params = "";

            object[] pars;

            // An array passes through unchanged and any other value is wrapped. For example,
            // `Params` = 5 gives `pars` = {5}, and `DBNull` gives {""}.
            if (Params is object[] && ! (Params is DBNull))
                pars = (object[])Params;
            else
            {
                pars = new object[1];
                pars[0] = Params;
            }

            try
            {
                
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                // The caller's `Params` is reset to an empty string after the call, so values the
                // service writes back into `pars` do not reach the COM client.
                Params = "";
                return ret;
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);

            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                // After a transport failure, reconnects and retries with the same normalized
                // `pars`.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return ret;
                
            }


            // Exceptions de Tiempo de espera
            catch (System.TimeoutException)
            {
                // Unlike the other methods, a timeout here also triggers a reconnect and a retry,
                // not just an error.
                InicializaServer();
                object ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return ret;
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
            
        }

        /// <summary>
        /// `Data` must be an `object[]` unless it is `DBNull`, which becomes {""}. The cast runs
        /// before the try, so any other type raises `InvalidCastException` without being converted
        /// to a `COMException`.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pars;
            if (!(Data is DBNull))
                pars = (object[])Data;

            else
            {
                pars = new object[1];
                pars[0] = "";
            }
            try
           {
                return com.AS_DataRequest(ProviderName, pars);
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pars);

            }
            catch (System.TimeoutException p)
            {
                // A timeout here gives no reconnect, only the error.
                throw new COMException(p.GetType().FullName + Message);
               
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// Follows the same pattern as `AS_DataRequest`: retry once after a transport failure, and
        /// only an error on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();

            }
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + Message);
               
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// `OwnerData` is passed by reference, so values the service writes into it reach the COM
        /// caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + Message);
                
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// `Row` is forwarded as given, with no normalization.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + Message);
               
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// Unlike the other `AS_` calls, a transport failure here does not reconnect; it only
        /// reports the message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }
            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.Message);

            }
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + Message);
               
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// Saves the input before anything else so that later reconnects can replay this login.
        /// Transport failures and timeouts are reported through the return value and `p_txtError`
        /// rather than thrown.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The cast is inside the try, so a non-array input ends in the final catch as a
                // `COMException`.
                object[] data = (object[])p_data_in;
                object[] output;
            int ret = com.ProgramLogin(data, out output, out p_txtError);
                p_data_out = output;
                return ret;
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
                
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                // Returns 0, sets `p_data_out` to the integer 0, and puts the message in
                // `p_txtError`. `InicializaServer` treats only 1 as a failure, so it accepts this
                // result.
                p_data_out = 0;
                p_txtError = p.Message;
                
                return 0;
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                p_data_out = 0;
                p_txtError = p.Message;
                return 0;
            }

            catch (Exception e)
            {
               // Unlike the other methods, this message omits the exception type name.
               throw new COMException(e.Message);

            }
        }

        /// <summary>
        /// A `DBNull` input becomes {""}. Any other value must be an `object[]`, and because the
        /// cast runs before the try, a wrong type escapes as an `InvalidCastException`.
        /// </summary>
        public int Generic(object pDataIN,out object pDataOUT)
        {
            object[] p_data_response;
            object[] p_data;
            if (!(pDataIN is System.DBNull))
            {
                p_data = (object[])pDataIN;
            }
            else
            {
                p_data = new object[1];
                p_data[0] = "";

            }
            try
            {
                 int ret = com.Generic(p_data, out p_data_response);
                pDataOUT = p_data_response;
                return ret;
            }
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                // A transport failure here does not reconnect; the client gets the type name and
                // the message asking the user to log in again.
                throw new COMException(p.GetType().FullName + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }

        }

        /// <summary>
        /// Asks the service for its date. The message formats in this method and the ones after it
        /// put two spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                 return com.BuscarFechaServidor();
            }

            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }

        /// <summary>
        /// Neither a transport failure nor a timeout reconnects here; both only report the error.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
            
        }
        /// <summary>
        /// The array cast is inside the try, so a wrong input type becomes a `COMException`; the
        /// output array is returned through `pDataOUT`.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_data = (object[])pArrPrograma;
                object[] p_data_response;                
                com.BuscarPathProgramaArreglo(p_data, pStParams, pStTipUsua, pStCodUsua, out p_data_response);
                pDataOUT = p_data_response;
            }
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        
        /// <summary>
        /// The input must be an `object[]`, and the service's integer result is returned as it is.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p_data = (object[])pDataIN;
                return com.GenerarRMT(p_data);
            }
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        
        /// <summary>
        /// No reconnect on any failure.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_data = (object[])pDataIN;
                com.AsignaEmpresa(p_data);
            }
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            //Exceptions de envio de datos por WCF
            catch (CommunicationException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }

        /// <summary>
        /// The cast runs inside the try, so a wrong input type becomes a `COMException`.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] p_data;
            object[] p_data_response;
            int ret;
            try
            {

                p_data = (object[])pDataIN;
                ret = com.EjecutarSQL(p_data, out p_data_response, out pStError);
                pDataOUT = p_data_response;
                return ret;
            }
            //Exceptions de mi wcf
            catch (FaultException p)
            {
                throw new COMException(p.Message);
            }

            catch (CommunicationException)
            {
                // Reconnects, repeats the cast, and retries once; an exception from the retry
                // leaves this catch as it is.
                InicializaServer();
                p_data = (object[])pDataIN;
                ret = com.EjecutarSQL(p_data, out p_data_response, out pStError);
                pDataOUT = p_data_response;
                return ret;
            }

            // Exceptions de Tiempo de espera
            catch (System.TimeoutException p)
            {
                // A timeout rebuilds the channel for later calls but reports the error without
                // retrying.
                InicializaServer();
                throw new COMException(p.GetType().FullName + "  " + Message);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// Host and port are saved before the channel is built, so `InicializaServer` can rebuild
        /// it later. Each call replaces `com` with a new channel.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new KactusDiscovery.ServiceWrapper<IKNmThemsWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel must be aborted, because closing it throws; a channel in any other
        /// state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The cast needs the channel object to implement `IClientChannel`; otherwise it
                // throws `InvalidCastException`.
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    {
                        channel.Abort();
                    }
                    else
                    {
                        channel.Close();
                    }

                }
            }



    }

    /// <summary>
    /// The fixed `Guid` keeps the interface identity stable for COM clients. The interface declares
    /// the setup, login and business calls.
    /// </summary>
    [Guid("1E99C61D-A743-44D8-9AA6-511A353DB7AE"), ComVisible(true)]
    public interface IKNmThems
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
