// The desktop client's part: creates KSlConet, logs in and makes a few calls.
// Run: dotnet run --project example -- HOST PORT USER PASSWORD
using System;
using KSlConetBD;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// Renders a result for the console: null and DBNull by name, object arrays recursively in
        /// braces (for example {1, {a, b}}), and anything else through ToString.
        /// </summary>
        private static string Texto(object valor)
        {
            if (valor == null) return "null";
            if (valor is DBNull) return "DBNull";
            object[] arreglo = valor as object[];
            if (arreglo == null) return valor.ToString();
            string[] textos = new string[arreglo.Length];
            for (int i = 0; i < arreglo.Length; i++) textos[i] = Texto(arreglo[i]);
            return "{" + String.Join(", ", textos) + "}";
        }

        public static int Main(string[] args)
        {
            KSlConet conexion = new KSlConet();
            // The arguments come in the order HOST PORT USER PASSWORD, and fewer than four throws
            // IndexOutOfRangeException before any call is made.
            conexion.Set_Appserver(args[0], args[1]);

            object datosSalida;
            string error;
            int resultado = conexion.ProgramLogin(new object[] { args[2], args[3] }, out datosSalida, out error);
            Console.WriteLine("ProgramLogin: " + resultado + ", salida " + Texto(datosSalida) + ", error '" + error + "'");
            // Only a result of 1 stops the run. A 0 can still carry an error text, as it does when
            // nothing answers at the port.
            if (resultado == 1) return 1;

            Console.WriteLine("BuscarFechaServidor: " + conexion.BuscarFechaServidor());

            resultado = conexion.Generic(new object[] { "consulta", 7, 2.5 }, out datosSalida);
            Console.WriteLine("Generic: " + resultado + ", salida " + Texto(datosSalida));

            resultado = conexion.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS" }, out datosSalida, out error);
            Console.WriteLine("EjecutarSQL: " + resultado + ", salida " + Texto(datosSalida) + ", error '" + error + "'");

            int errores;
            object ownerData = "";
            // The same ownerData object is passed by ref again to AS_GetRecords below.
            object registros = conexion.AS_ApplyUpdates("Empleados", new object[] { 1, "Ana" }, 0, out errores, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + Texto(registros) + ", errores " + errores);

            int leidos;
            object parametros = DBNull.Value;
            registros = conexion.AS_GetRecords("Empleados", -1, out leidos, 0, "", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + leidos + " registros " + Texto(registros));
            Console.WriteLine("AS_GetProviderNames: " + conexion.AS_GetProviderNames());

            conexion.Dispose();
            return 0;
        }
    }
}
