// Plain stand-in for the application server: it serves the library's own IKBpLiqPSWCF contract
// over net.tcp and answers each call from what it receives. No business logic, no database.
// mono AppServer.exe <host:port> <service name> [provider names...]
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpLiqPSBD.ServiceReference;

namespace AppServer
{
    // IncludeExceptionDetailInFaults: Mono hands a FaultException's message to the caller only with it.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Service : IKBpLiqPSWCF
    {
        bool loggedIn;

        public static ServiceHost Open(string address, string name, params string[] providers)
        {
            var host = new Host(providers);
            host.AddServiceEndpoint(typeof(IKBpLiqPSWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/" + name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Open(args[0], args[1], args.Skip(2).ToArray());
            Console.WriteLine("Listening on net.tcp://" + args[0] + "/" + args[1] + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        class Host : ServiceHost
        {
            public readonly string[] Providers;
            public Host(string[] providers) : base(typeof(Service)) { Providers = providers; }
        }

        static string Show(object value)
        {
            if (value == null) return "null";
            if (value is string) return "\"" + value + "\"";
            var array = value as Array;
            return array == null ? value.ToString() : "{" + string.Join(", ", array.Cast<object>().Select(Show)) + "}";
        }

        /// <summary>Prints the call; every operation but ProgramLogin needs a logged-in session.</summary>
        void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
            if (!loggedIn && operation != "ProgramLogin")
                throw new FaultException(operation + ": ProgramLogin is needed first");
        }

        static int Size(object[] items) => items == null ? 0 : items.Length;

        static int Echo(object[] dataIn, out object[] dataOut, out string error)
        {
            dataOut = dataIn;
            error = "";
            return Size(dataIn);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", (object)pDataIN);
            if (Size(pDataIN) == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = null;
                pStError = "ProgramLogin: the user is empty";
                return 1;
            }
            loggedIn = true;
            Echo(pDataIN, out pDataOUT, out pStError);
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Size(Params);
            return CommandText;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return Size(Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", ((Host)OperationContext.Current.Host).Providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            string error;
            return Echo(pDataIN, out pDataOUT, out error);
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = (pArrPrograma ?? new object[0]).Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return Size(pDataIN);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            return Echo(pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Procesar", (object)pDataIn);
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Progreso", (object)pDataIn);
            return Echo(pDataIn, out pDataOut, out pStError);
        }
    }
}
