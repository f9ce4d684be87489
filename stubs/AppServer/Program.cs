// Stand-in for the application server that IKNmContrWCF describes, which can't be had here.
// It hosts the contract at net.tcp://localhost:PORT/KNmContrWCF (PORT is the one argument, 8000
// when none is given), one instance per session, prints a line for each call and answers from
// the call's inputs. Its ValidarLicencia stands in for the licence server and always refuses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmContrBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmContrWCF : IKNmContrWCF
    {
        private static readonly Dictionary<string, object> records = new Dictionary<string, object>();
        private static readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string user;
        private string company;

        private static string Show(object value)
        {
            if (value is byte[]) return "byte[" + ((byte[])value).Length + "]";
            if (value is object[]) return "{ " + string.Join(", ", ((object[])value).Select(Show)) + " }";
            return value == null ? "null" : value.ToString();
        }

        private void Call(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", inputs.Select(Show)) + ")");
            if (user == null) throw new FaultException(operation + ": the session has not logged in");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pDataOUT = new object[0];
                pStError = "No user was given";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (records) records[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object data;
            lock (records) records.TryGetValue(ProviderName, out data);
            RecsOut = data == null ? 0 : 1;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (records) return string.Join(";", records.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            object data;
            lock (parameters) parameters.TryGetValue(ProviderName, out data);
            return data;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params);
            lock (parameters) parameters[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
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
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = Show(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procedimientos(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("Procedimientos", pDataIn, out pDataOut, out pStError);
        }

        public int NotificarMail(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("NotificarMail", pDataIn, out pDataOut, out pStError);
        }

        public int IntegAthenea(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("IntegAthenea", pDataIn, out pDataOut, out pStError);
        }

        private int Echo(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call(operation, pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int ValidarLicencia(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("ValidarLicencia", pDataIn);
            pDataOut = new object[0];
            pStError = "The licence is not valid";
            return 1;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8000") + "/KNmContrWCF";
            ServiceHost host = new ServiceHost(typeof(KNmContrWCF));
            host.AddServiceEndpoint(typeof(IKNmContrWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
