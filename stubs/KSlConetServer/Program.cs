// Stand-in for the application server that KSlConet reaches: a plain host for the
// IKSlConetWCF contract, run under Mono, that answers each call from the values it receives so
// that the library's code can run here. It is not the real server.
// Start: mono stubs/KSlConetServer/bin/Debug/net48/KSlConetServer.exe PORT USER PASSWORD
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KSlConetBD.ServiceReference;

namespace KSlConetServer
{
    /// <summary>
    /// One instance per session. Only a session that logged in with the user and password the
    /// server was started with may make the other calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KSlConetWCF : IKSlConetWCF, IDisposable
    {
        public static string Usuario;
        public static string Clave;
        /// <summary>
        /// The packets of each provider, kept in memory while the server runs.
        /// </summary>
        private static Dictionary<string, List<object>> Paquetes = new Dictionary<string, List<object>>();
        private bool logueado;

        private void Recibido(string operacion, params object[] valores)
        {
            string[] textos = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++) textos[i] = Texto(valores[i]);
            Console.WriteLine(operacion + "(" + String.Join(", ", textos) + ")");
            if (!logueado && operacion != "ProgramLogin")
                throw new FaultException("Debe ingresar primero con ProgramLogin");
        }

        private static string Texto(object valor)
        {
            if (valor == null) return "null";
            object[] arreglo = valor as object[];
            if (arreglo == null) return valor.ToString();
            string[] textos = new string[arreglo.Length];
            for (int i = 0; i < arreglo.Length; i++) textos[i] = Texto(arreglo[i]);
            return "{" + String.Join(", ", textos) + "}";
        }

        /// <summary>
        /// Called when the session ends.
        /// </summary>
        public void Dispose()
        {
            Console.WriteLine("Fin de sesion");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibido("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Paquetes)
            {
                if (!Paquetes.ContainsKey(ProviderName)) Paquetes[ProviderName] = new List<object>();
                Paquetes[ProviderName].Add(Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibido("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<object> lista;
            lock (Paquetes)
            {
                if (!Paquetes.TryGetValue(ProviderName, out lista))
                    throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                RecsOut = Count >= 0 && Count < lista.Count ? Count : lista.Count;
                return lista.GetRange(0, RecsOut).ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibido("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Recibido("AS_GetProviderNames");
            lock (Paquetes)
            {
                return String.Join(",", Paquetes.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibido("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibido("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibido("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("ProgramLogin", new object[] { pDataIN });
            logueado = pDataIN != null && pDataIN.Length >= 2 && Usuario.Equals(pDataIN[0]) && Clave.Equals(pDataIN[1]);
            if (!logueado)
            {
                pDataOUT = null;
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibido("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibido("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibido("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibido("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibido("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibido("AsignaEmpresa", new object[] { pDataIN });
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("EjecutarSQL", new object[] { pDataIN });
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int InvoActializaPuestos(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibido("InvoActializaPuestos", new object[] { pDataIn });
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int GenerarConsolidadoUnico(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibido("GenerarConsolidadoUnico", new object[] { pDataIn });
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }

    /// <summary>
    /// Mono's formatter ignores [ServiceKnownType] on synchronous operations, so object[] is added
    /// to the known types of every serializer here.
    /// </summary>
    public class SerializadorConArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorConArreglos(OperationDescription operacion) : base(operacion)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            List<Type> tipos = new List<Type>(knownTypes);
            tipos.Add(typeof(object[]));
            return base.CreateSerializer(type, name, ns, tipos);
        }
    }

    /// <summary>
    /// Mono's dispatcher sends no usable reply when an operation throws, so the fault reply is
    /// built here, and the session goes on.
    /// </summary>
    public class ManejadorErrores : IServiceBehavior, IErrorHandler
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(this);
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Receiver"), new FaultReason(error.Message)), "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }
    }

    public class Program
    {
        public static void Main(string[] args)
        {
            KSlConetWCF.Usuario = args[1];
            KSlConetWCF.Clave = args[2];
            string direccion = "net.tcp://localhost:" + args[0] + "/";
            ServiceHost host = new ServiceHost(typeof(KSlConetWCF), new Uri(direccion));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKSlConetWCF), new NetTcpBinding(SecurityMode.None), "");
            foreach (OperationDescription operacion in endpoint.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorConArreglos(operacion));
            }
            host.Description.Behaviors.Add(new ManejadorErrores());
            host.Open();
            Console.WriteLine("Escuchando en " + direccion);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
