using System.Runtime.InteropServices;
using Xunit;

namespace KSlConetBD.Tests
{
    /// <summary>
    /// The stand-in is restarted on the same port before each checked call, so that call meets a
    /// lost session.
    /// </summary>
    public class ReconexionTests
    {
        /// <summary>
        /// Puerto is fixed when the Servidor is built, so the restarted process listens where the
        /// existing KSlConet already points. The password given here becomes the only one that the
        /// new process accepts.
        /// </summary>
        private void Reiniciar(Servidor servidor, string clave)
        {
            servidor.Detener();
            servidor.Iniciar(clave);
        }

        [Fact]
        public void CallsAfterALostSession()
        {
            using (Servidor servidor = new Servidor())
            {
                KSlConet conexion = servidor.Conectar();
                object salida;
                string error;

                Reiniciar(servidor, Servidor.Clave);
                // The new process refuses everything before a ProgramLogin in the session. An
                // answer of 0 with the input echoed back therefore shows that a login reached the
                // new process during this call.
                Assert.Equal(0, conexion.EjecutarSQL(new object[] { "SELECT 2" }, out salida, out error));
                Assert.Equal(new object[] { "SELECT 2" }, salida);

                Reiniciar(servidor, Servidor.Clave);
                Assert.Equal(new object[] { "r" }, conexion.AS_DataRequest("P", new object[] { "r" }));

                Reiniciar(servidor, Servidor.Clave);
                // Unlike EjecutarSQL, Generic is expected to fail on a lost session, and its
                // message must end with the inactivity text.
                COMException generic = Assert.Throws<COMException>(() => conexion.Generic(new object[] { 1 }, out salida));
                Assert.EndsWith(SinServidorTests.Inactividad, generic.Message);

                // EjecutarSQL meets the channel that Generic left faulted, and rebuilds it.
                Assert.Equal(0, conexion.EjecutarSQL(new object[] { "SELECT 3" }, out salida, out error));
                Reiniciar(servidor, Servidor.Clave);
                object parametros = "";
                object ownerData = "";
                COMException execute = Assert.Throws<COMException>(() => conexion.AS_Execute("P", "X", ref parametros, ref ownerData));
                // AS_Execute also throws, but its message is expected to lack the inactivity text.
                Assert.DoesNotContain(SinServidorTests.Inactividad, execute.Message);

                Assert.Equal(0, conexion.EjecutarSQL(new object[] { "SELECT 4" }, out salida, out error));
                Reiniciar(servidor, "otra");
                COMException login = Assert.Throws<COMException>(() => conexion.EjecutarSQL(new object[] { "SELECT 5" }, out salida, out error));
                Assert.Equal("Usuario o clave incorrectos", login.Message);
            }
        }
    }
}
