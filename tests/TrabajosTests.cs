using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlConetBD.Tests
{
    /// <summary>
    /// One test a job, through KSlConet against the stand-in server, then the branches they rest on.
    /// </summary>
    public class TrabajosTests : IClassFixture<Servidor>, IDisposable
    {
        private readonly Servidor servidor;
        private readonly KSlConet conexion;

        /// <summary>
        /// Conectar asserts that the login returned 0, so a refused login fails the test here,
        /// before its body runs.
        /// </summary>
        public TrabajosTests(Servidor servidor)
        {
            this.servidor = servidor;
            conexion = servidor.Conectar();
        }

        /// <summary>
        /// The stand-in, run under Mono, holds at most ten sessions at a time.
        /// </summary>
        public void Dispose()
        {
            // Every test opens a session in the constructor; ending that session here keeps the
            // shared server's open sessions from piling up across tests.
            conexion.Dispose();
        }

        [Fact]
        public void ProgramLogin()
        {
            KSlConet otra = servidor.Nueva();
            object salida;
            string error;
            Assert.Equal(0, otra.ProgramLogin(new object[] { Servidor.Usuario, Servidor.Clave }, out salida, out error));
            Assert.Equal(new object[] { Servidor.Usuario }, salida);
            Assert.Equal("", error);
            otra.Dispose();
        }

        [Fact]
        public void Set_AppserverAgainEndsThePreviousSession()
        {
            // A stand-in of its own, so that its lines tell of this test's sessions alone.
            using (Servidor propio = new Servidor())
            {
                KSlConet otra = propio.Conectar();
                otra.Set_Appserver("localhost", propio.Puerto);
                propio.EsperarLinea("Fin de sesion");
                object salida;
                string error;
                Assert.Equal(0, otra.ProgramLogin(new object[] { Servidor.Usuario, Servidor.Clave }, out salida, out error));
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Generic()
        {
            object salida;
            Assert.Equal(3, conexion.Generic(new object[] { "a", 2, 3.5 }, out salida));
            Assert.Equal(new object[] { "a", 2, 3.5 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Assert.InRange(conexion.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            conexion.ActualizarSalidas("PRG-ACT-17");
            // ActualizarSalidas returns nothing, so the test waits for the server's log line
            // instead. That line is the operation name with its values in parentheses and arrays
            // in braces.
            servidor.EsperarLinea("ActualizarSalidas(PRG-ACT-17)");
        }

        [Fact]
        public void AsignaEmpresa()
        {
            conexion.AsignaEmpresa(new object[] { "EMP-42" });
            // The one-element array is printed as {EMP-42} inside the parentheses.
            servidor.EsperarLinea("AsignaEmpresa({EMP-42})");
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            object salida;
            conexion.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "p", "A", "ana", out salida);
            Assert.Equal(new object[] { "NOM001", "NOM002" }, salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            // The expected 2 is the length of the input array.
            Assert.Equal(2, conexion.GenerarRMT(new object[] { 1, 2 }));
        }

        [Fact]
        public void EjecutarSQL()
        {
            object salida;
            string error;
            Assert.Equal(0, conexion.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void InvoActializaPuestos()
        {
            object salida;
            string error;
            Assert.Equal(0, conexion.InvoActializaPuestos(new object[] { "P1" }, out salida, out error));
            Assert.Equal(new object[] { "P1" }, salida);
        }

        [Fact]
        public void GenerarConsolidadoUnico()
        {
            object salida;
            string error;
            Assert.Equal(0, conexion.GenerarConsolidadoUnico(new object[] { 2026, 12 }, out salida, out error));
            Assert.Equal(new object[] { 2026, 12 }, salida);
        }

        [Fact]
        public void AS_ApplyUpdatesThenAS_GetRecordsAndAS_GetProviderNames()
        {
            int errores;
            object ownerData = "";
            conexion.AS_ApplyUpdates("Cargos", new object[] { 1, "Analista" }, 0, out errores, ref ownerData);
            conexion.AS_ApplyUpdates("Cargos", new object[] { 2, "Auditor" }, 0, out errores, ref ownerData);
            Assert.Equal(0, errores);
            int leidos;
            object parametros = new object[] { "x" };
            object registros = conexion.AS_GetRecords("Cargos", 1, out leidos, 0, "", ref parametros, ref ownerData);
            Assert.Equal(1, leidos);
            Assert.Equal(new object[] { new object[] { 1, "Analista" } }, registros);
            // Parametros is sent as an array and is expected back as an empty string.
            Assert.Equal("", parametros);
            // Provider names come back as one comma-joined string. Other tests' providers, such as
            // Nulos, may be listed too, so only membership is checked.
            Assert.Contains("Cargos", ((string)conexion.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_DataRequest()
        {
            Assert.Equal(new object[] { "d", 1 }, conexion.AS_DataRequest("P", new object[] { "d", 1 }));
        }

        [Fact]
        public void AS_RowRequest()
        {
            object ownerData = "";
            Assert.Equal(new object[] { 7 }, conexion.AS_RowRequest("P", new object[] { 7 }, 1, ref ownerData));
        }

        [Fact]
        public void AS_GetParams()
        {
            object ownerData = new object[] { "dueño" };
            Assert.Equal(new object[] { "dueño" }, conexion.AS_GetParams("P", ref ownerData));
        }

        [Fact]
        public void AS_Execute()
        {
            object parametros = "";
            object ownerData = "";
            conexion.AS_Execute("P", "DELETE FROM T", ref parametros, ref ownerData);
            Assert.Equal("DELETE FROM T", ownerData);
        }

        [Fact]
        public void RefusedLoginAndCallBeforeLogin()
        {
            KSlConet otra = servidor.Nueva();
            object salida;
            string error;
            Assert.Equal(1, otra.ProgramLogin(new object[] { Servidor.Usuario, "otra" }, out salida, out error));
            Assert.Equal("Usuario o clave incorrectos", error);
            // After a refused login, the next call on the same object is expected to throw with
            // the server's fault reason as its whole message.
            COMException ex = Assert.Throws<COMException>(() => otra.Generic(new object[] { 1 }, out salida));
            Assert.Equal("Debe ingresar primero con ProgramLogin", ex.Message);
            otra.Dispose();
        }

        [Fact]
        public void DBNullAndNullResults()
        {
            Assert.Equal(new object[] { "" }, conexion.AS_DataRequest("P", DBNull.Value));
            object salida;
            conexion.Generic(DBNull.Value, out salida);
            Assert.Equal(new object[] { "" }, salida);
            int errores;
            object ownerData = "";
            Assert.Equal(DBNull.Value, conexion.AS_ApplyUpdates("Nulos", "paquete", 0, out errores, ref ownerData));
            int leidos;
            object parametros = DBNull.Value;
            // A Count of -1 returns every packet under Nulos, here just the one string stored
            // above.
            Assert.Equal(new object[] { "paquete" }, conexion.AS_GetRecords("Nulos", -1, out leidos, 0, null, ref parametros, ref ownerData));
        }
    }
}
