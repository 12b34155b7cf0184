// Stand-in for the Kactus application server: answers each operation of IKNmThemsWCF from what
// the client sent; the MIDAS providers are one table in memory, shared by all sessions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmThemsBD.ServiceReference;

namespace KNmThemsServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmThemsService : IKNmThemsWCF
    {
        private static readonly Dictionary<string, object> datos = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> parametros = new Dictionary<string, object>();

        private string usuario;
        private string empresa;

        private void VerificarIngreso()
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha ingresado, por favor ingrese con ProgramLogin");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            VerificarIngreso();
            lock (datos)
            {
                datos[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificarIngreso();
            lock (datos)
            {
                if (!datos.ContainsKey(ProviderName))
                    throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
                RecsOut = 1;
                return datos[ProviderName];
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificarIngreso();
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            VerificarIngreso();
            lock (datos)
            {
                return string.Join(",", datos.Keys.OrderBy(nombre => nombre, StringComparer.Ordinal));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificarIngreso();
            lock (datos)
            {
                object pars;
                parametros.TryGetValue(ProviderName, out pars);
                return pars;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificarIngreso();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificarIngreso();
            lock (datos)
            {
                parametros[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(user))
            {
                pDataOUT = new object[0];
                pStError = "Falta el usuario";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificarIngreso();
            pDataOUT = (object[])pDataIN.Clone();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificarIngreso();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Falta el codigo del programa");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificarIngreso();
            pDataOUT = pArrPrograma.Select(codigo => (object)(pStParams + "/" + codigo)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificarIngreso();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificarIngreso();
            empresa = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificarIngreso();
            string sql = pDataIN[0] as string;
            if (string.IsNullOrEmpty(sql))
            {
                pDataOUT = new object[0];
                pStError = "Falta el texto SQL";
                return 1;
            }
            pDataOUT = new object[] { empresa, sql };
            pStError = "";
            return 0;
        }
    }
}
