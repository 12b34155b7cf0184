/*
 * Runs the KNmThems client against the stub server in the same process. xUnit builds a new
 * instance for each test, so each test opens its own host on fixed port 8611 and its own client,
 * and Dispose closes both. Tests call Ingresar first because the service rejects every call except
 * ProgramLogin and BuscarFechaServidor until a session has logged in. Provider data outlives
 * sessions and host restarts because the service keeps it in static dictionaries. Two tests use
 * reflection: one reads the client's field com to shorten its timeout, and one locks the service's
 * datos.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmThemsBD;
using KNmThemsServer;
using Xunit;

namespace KNmThemsBD.Tests
{
    public class KNmThemsTests : IDisposable
    {
        private const int Puerto = 8611;

        /// <summary>
        /// Field initializers run before the constructor, so the host is already open when
        /// Set_Appserver points the client at it.
        /// </summary>
        private ServiceHost host = Program.Abrir(Puerto);
        private KNmThems kactus = new KNmThems();

        public KNmThemsTests()
        {
            kactus.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            kactus.Dispose();
            host.Close();
        }

        private void Ingresar()
        {
            object salida;
            string error;
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
        }

        /// <summary>
        /// The service returns whatever was last stored under the provider name and sets RecsOut to
        /// 1, whatever count, options or command text are given.
        /// </summary>
        private object Leer(string proveedor)
        {
            int registros;
            object pars = DBNull.Value;
            object ownerData = null;
            return kactus.AS_GetRecords(proveedor, -1, out registros, 0, null, ref pars, ref ownerData);
        }

        [Fact]
        public void ProgramLoginAnswersTheUserOrTheError()
        {
            object salida;
            string error;
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            Assert.Equal("ana", ((object[])salida)[0]);
            Assert.Equal("", error);

            // An empty user name makes the service answer code 1 and "Falta el usuario" without
            // logging in.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "", "secreto" }, out salida, out error));
            Assert.Equal("Falta el usuario", error);
        }

        [Fact]
        public void ProviderDataIsWrittenAndReadBack()
        {
            Ingresar();
            byte[] paquete = { 1, 2, 3 };
            object ownerData = null;
            int errores;
            // The service returns null here, and the test expects the client to hand that back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("dspEscribir", paquete, -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            Assert.Equal(paquete, Leer("dspEscribir"));
            // Names come back as one comma-joined string in ordinal order, and other tests'
            // providers share the static table, so the test only checks membership.
            Assert.Contains("dspEscribir", ((string)kactus.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ProviderParamsAndRequestsReachTheServer()
        {
            Ingresar();
            object pars = "p1";
            object ownerData = null;
            kactus.AS_Execute("dspParams", "update t", ref pars, ref ownerData);
            Assert.Equal("p1", kactus.AS_GetParams("dspParams", ref ownerData));

            // The service answers Data.Length, so expecting 1 means the client sends a single
            // DBNull.Value as a one-element array.
            Assert.Equal(1, kactus.AS_DataRequest("dspParams", DBNull.Value));
            Assert.Equal(3, kactus.AS_DataRequest("dspParams", new object[] { "a", "b", "c" }));
            Assert.Equal("fila", kactus.AS_RowRequest("dspParams", "fila", 0, ref ownerData));
        }

        [Fact]
        public void KactusCallsAnswerFromTheirInput()
        {
            Ingresar();
            object salida;
            Assert.Equal(2, kactus.Generic(new object[] { "a", 7 }, out salida));
            Assert.Equal(new object[] { "a", 7 }, salida);
            Assert.Equal(2, kactus.GenerarRMT(new object[] { "x", "y" }));
            // Each code is joined to pStParams with "/", so "/kactus" and "NM01" give
            // "/kactus/NM01"; the user type and code are ignored.
            kactus.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "/kactus", "A", "ana", out salida);
            Assert.Equal(new object[] { "/kactus/NM01", "/kactus/NM02" }, salida);

            string error;
            // The company is stored per session, and EjecutarSQL echoes it before the SQL. This
            // holds only because both calls share one session of the PerSession service.
            kactus.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "EMP1", "select 1" }, salida);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Falta el texto SQL", error);

            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ServerErrorsComeBackAsComException()
        {
            Ingresar();
            // The service raises a FaultException for an empty program code, and the test expects
            // the client to surface it as a COMException that carries the fault text.
            COMException e = Assert.Throws<COMException>(() => kactus.ActualizarSalidas(""));
            Assert.Contains("Falta el codigo del programa", e.Message);
        }

        [Fact]
        public void DroppedConnectionLogsInAgainAndRetries()
        {
            Ingresar();
            byte[] paquete = { 9, 8 };
            object ownerData = null;
            int errores;
            kactus.AS_ApplyUpdates("dspReconectar", paquete, -1, out errores, ref ownerData);

            // Abort drops every session. The new host has no login for this client, so the read
            // can pass only if the client logs in again and retries, and the packet survives in
            // the static datos.
            host.Abort();
            host = Program.Abrir(Puerto);
            Assert.Equal(paquete, Leer("dspReconectar"));
        }

        [Fact]
        public void TimedOutUpdatesAreNotSentAgain()
        {
            Ingresar();
            // Reads the client's private field com as a WCF IContextChannel so the test can cut
            // its OperationTimeout to one second.
            IContextChannel canal = (IContextChannel)typeof(KNmThems).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kactus);
            canal.OperationTimeout = TimeSpan.FromSeconds(1);
            byte[] paquete = { 5 };
            object ownerData = null;
            int errores;
            // El servidor aplica el paquete cuando el cliente ya dejo de esperar
            lock (typeof(KNmThemsService).GetField("datos", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
            {
                // While the test holds the lock on datos, the server's AS_ApplyUpdates blocks, so
                // the client gives up after one second and must throw a COMException.
                Assert.Throws<COMException>(() => kactus.AS_ApplyUpdates("dspTiempo", paquete, -1, out errores, ref ownerData));
            }
            // Once the lock is released, the pending server call stores the packet, and Leer reads
            // it back.
            Assert.Equal(paquete, Leer("dspTiempo"));
        }

        [Fact]
        public void DisposedClientRefusesCalls()
        {
            Ingresar();
            kactus.Dispose();
            object salida;
            // After Dispose, the test expects a call to throw a COMException rather than reach the
            // server.
            Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out salida));
        }
    }
}
