using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using KSlConetBD;
using Xunit;

namespace KSlConetBD.Tests
{
    /// <summary>
    /// Runs the stand-in server under mono on a free loopback port and keeps the lines it prints.
    /// </summary>
    public class Servidor : IDisposable
    {
        public const string Usuario = "ana";
        public const string Clave = "secreto";
        public readonly string Puerto = PuertoLibre();
        private readonly List<string> lineas = new List<string>();
        private Process proceso;

        public Servidor()
        {
            Iniciar(Clave);
        }

        /// <summary>
        /// Binding port 0 lets the operating system pick an unused loopback port. The listener is
        /// stopped at once so that the server can bind that number itself.
        /// </summary>
        public static string PuertoLibre()
        {
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto.ToString();
        }

        public void Iniciar(string clave)
        {
            // Walks up from the test output folder to the folder holding KSlConetBD.slnx, under
            // which the built server lies. Past the filesystem root, GetDirectoryName gives null,
            // and Path.Combine then throws ArgumentNullException.
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "KSlConetBD.slnx"))) raiz = Path.GetDirectoryName(raiz);
            ProcessStartInfo inicio = new ProcessStartInfo("mono") { RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.ArgumentList.Add(Path.Combine(raiz, "stubs", "KSlConetServer", "bin", "Debug", "net48", "KSlConetServer.exe"));
            // The arguments are added in the order PORT USER PASSWORD, matching args[0], args[1]
            // and args[2] in the server's Main.
            inicio.ArgumentList.Add(Puerto);
            inicio.ArgumentList.Add(Usuario);
            inicio.ArgumentList.Add(clave);
            // Clearing the list matters after a restart. Without it, EsperarLinea would at once
            // match the listening line of the killed process.
            lock (lineas) lineas.Clear();
            proceso = new Process { StartInfo = inicio };
            proceso.OutputDataReceived += Recibir;
            proceso.ErrorDataReceived += Recibir;
            proceso.Start();
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            // The call blocks until the server prints its listening line, which it does only after
            // host.Open returns. Callers therefore never connect to a port that is not yet open.
            EsperarLinea("Escuchando en");
        }

        private void Recibir(object sender, DataReceivedEventArgs e)
        {
            // Data is null once a stream closes as the process exits; that marker is not stored.
            if (e.Data == null) return;
            lock (lineas)
            {
                lineas.Add(e.Data);
                Monitor.PulseAll(lineas);
            }
        }

        public void EsperarLinea(string texto)
        {
            DateTime limite = DateTime.Now.AddSeconds(30);
            lock (lineas)
            {
                // The search covers every line kept since the last start, not only new ones.
                // Waiting in 500 ms slices rechecks the 30 second limit even when no output
                // arrives, and the timeout message lists all the lines received.
                while (!lineas.Exists(l => l.Contains(texto)))
                {
                    if (DateTime.Now > limite) throw new TimeoutException("No line with '" + texto + "' in:\n" + String.Join("\n", lineas));
                    Monitor.Wait(lineas, 500);
                }
            }
        }

        public void Detener()
        {
            // WaitForExit makes sure the old process has ended before a following Iniciar starts
            // another one on the same port.
            proceso.Kill();
            proceso.WaitForExit();
        }

        /// <summary>
        /// A KSlConet whose channel goes to this server, not yet logged in.
        /// </summary>
        public KSlConet Nueva()
        {
            KSlConet conexion = new KSlConet();
            conexion.Set_Appserver("localhost", Puerto);
            return conexion;
        }

        /// <summary>
        /// A KSlConet as the client uses it: Set_Appserver, then ProgramLogin.
        /// </summary>
        public KSlConet Conectar()
        {
            KSlConet conexion = Nueva();
            object salida;
            string error;
            Assert.Equal(0, conexion.ProgramLogin(new object[] { Usuario, Clave }, out salida, out error));
            return conexion;
        }

        public void Dispose()
        {
            Detener();
        }
    }
}
