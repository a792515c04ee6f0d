/*
 * Points KSlConet at a port that was picked free and then left unbound, so that every call fails
 * to connect. ProgramLogin is expected to report the failure through its return value and out
 * values instead of throwing. Generic and BuscarFechaServidor are expected to throw COMException
 * with the exception type name followed by the inactivity text. Dispose is expected to work after
 * such a failure.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlConetBD.Tests
{
    /// <summary>
    /// A loopback port where nothing listens: every call meets a communication failure.
    /// </summary>
    public class SinServidorTests
    {
        /// <summary>
        /// The message ending that tests expect from calls that fail for lack of a connection or
        /// session; ReconexionTests checks against it too.
        /// </summary>
        public const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly KSlConet conexion = new KSlConet();

        public SinServidorTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own KSlConet and
            // its own port.
            conexion.Set_Appserver("localhost", Servidor.PuertoLibre());
        }

        [Fact]
        public void ProgramLoginReturns0WithTheExceptionText()
        {
            object salida;
            string error;
            // A 0 is expected even though no server answered. The failure shows only as an output
            // of 0 and a non-empty error text.
            Assert.Equal(0, conexion.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            Assert.Equal(0, salida);
            Assert.False(String.IsNullOrEmpty(error));
        }

        [Fact]
        public void CallsThatNeverReconnectThrowTheTypeNameAndTheInactivityText()
        {
            object salida;
            COMException generic = Assert.Throws<COMException>(() => conexion.Generic(new object[] { 1 }, out salida));
            Assert.Matches(@"^System\.ServiceModel\.\w+Exception" + Inactividad + "$", generic.Message);
            COMException fecha = Assert.Throws<COMException>(() => conexion.BuscarFechaServidor());
            // The two patterns differ on purpose: Generic's message has the type name directly
            // followed by the text, while BuscarFechaServidor's message has two spaces between
            // them.
            Assert.Matches(@"^System\.ServiceModel\.\w+Exception  " + Inactividad + "$", fecha.Message);
        }

        [Fact]
        public void ProgramLoginWithAnInputThatIsNotAnArrayThrows()
        {
            object salida;
            string error;
            // A plain string given where an object array is expected must also end in
            // COMException.
            Assert.Throws<COMException>(() => conexion.ProgramLogin("ana", out salida, out error));
        }

        [Fact]
        public void DisposeAfterAFailureDoesNotThrow()
        {
            // The failed call runs first, so Dispose meets the state that a failure leaves behind.
            Assert.Throws<COMException>(() => conexion.BuscarFechaServidor());
            conexion.Dispose();
        }
    }
}
