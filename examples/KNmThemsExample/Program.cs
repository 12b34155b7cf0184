// Lo que hace un cliente Delphi por COM: KNmThemsExample host puerto usuario clave
using System;
using KNmThemsBD;

namespace KNmThemsExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            KNmThems kactus = new KNmThems();
            // Sends the first two arguments to Set_Appserver as host and port, and passes the last
            // two to ProgramLogin.
            kactus.Set_Appserver(args[0], args[1]);

            object salida;
            string error;
            int ret = kactus.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
            object[] datos = salida as object[];
            Console.WriteLine("ProgramLogin: " + ret + " salida: " + (datos != null ? string.Join(",", datos) : salida) + " error: " + error);
            // The login counts as failed on a nonzero code or on any nonempty error text, and the
            // client is disposed before the exit code 1.
            if (ret != 0 || !string.IsNullOrEmpty(error))
            {
                kactus.Dispose();
                return 1;
            }

            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());

            byte[] paquete = { 1, 2, 3, 4 };
            object ownerData = null;
            int errores;
            kactus.AS_ApplyUpdates("dspEjemplo", paquete, -1, out errores, ref ownerData);
            int registros;
            object pars = DBNull.Value;
            byte[] leido = (byte[])kactus.AS_GetRecords("dspEjemplo", -1, out registros, 0, null, ref pars, ref ownerData);
            Console.WriteLine("Paquete enviado: " + BitConverter.ToString(paquete) + " leido: " + BitConverter.ToString(leido));

            kactus.Dispose();
            return 0;
        }
    }
}
