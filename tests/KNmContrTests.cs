using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmContrBD.Tests
{
    public class KNmContrTests : IDisposable
    {
        private readonly AppServerProcess server = new AppServerProcess();

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// This logs in as ana and asserts result 0, so later calls on the returned client pass the
        /// server's per-session user check.
        /// </summary>
        private KNmContr Login()
        {
            KNmContr client = new KNmContr();
            client.Set_Appserver("localhost", server.Port);
            object dataOut; string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            return client;
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersResultDataAndError()
        {
            KNmContr client = new KNmContr();
            client.Set_Appserver("localhost", server.Port);
            object dataOut; string error;

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);

            // An empty user name is refused with result 1 and the server's message, without
            // throwing.
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("No user was given", error);
        }

        [Fact]
        public void Records_AreStoredReadBackAndNamed()
        {
            KNmContr client = Login();
            byte[] packet = { 1, 2, 3 };
            object ownerData = null, parameters = DBNull.Value;
            int errors, records;

            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("CLIENTES", packet, 0, out errors, ref ownerData));
            Assert.Equal(0, errors);
            Assert.Equal(packet, client.AS_GetRecords("CLIENTES", -1, out records, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, records);
            // Params went in as DBNull.Value and comes back as an empty string.
            Assert.Equal("", parameters);
            // The fresh server has stored only CLIENTES, so the semicolon-joined list holds just
            // that name.
            Assert.Equal("CLIENTES", client.AS_GetProviderNames());
        }

        [Fact]
        public void AS_Execute_StoresTheParamsThatAS_GetParamsReturns()
        {
            KNmContr client = Login();
            object ownerData = null, parameters = "codigo=7";

            client.AS_Execute("CLIENTES", "select", ref parameters, ref ownerData);

            Assert.Equal("codigo=7", client.AS_GetParams("CLIENTES", ref ownerData));
        }

        [Fact]
        public void DataAndRowRequests_ReachTheServer()
        {
            KNmContr client = Login();
            object ownerData = null;

            // The server returns Data[0], so DBNull.Value must reach it as an array whose first
            // element comes back as an empty string.
            Assert.Equal("", client.AS_DataRequest("CLIENTES", DBNull.Value));
            Assert.Equal("fila", client.AS_RowRequest("CLIENTES", "fila", 1, ref ownerData));
        }

        [Fact]
        public void BusinessCalls_ReachTheServer()
        {
            KNmContr client = Login();
            object[] input = { "select 1", 2 };
            object dataOut; string error;

            // DBNull.Value arrives as a one-element array. The server returns its length, 1, and
            // echoes it back as { "" }.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(0, client.EjecutarSQL(input, out dataOut, out error));
            Assert.Equal(input, dataOut);
            Assert.Equal(0, client.Procedimientos(input, out dataOut, out error));
            Assert.Equal(input, dataOut);
            Assert.Equal(0, client.NotificarMail(input, out dataOut, out error));
            Assert.Equal(input, dataOut);
            Assert.Equal(0, client.IntegAthenea(input, out dataOut, out error));
            Assert.Equal(input, dataOut);
            client.BuscarPathProgramaArreglo(new object[] { "NM001" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NM001" }, dataOut);
            Assert.Equal(2, client.GenerarRMT(input));
            client.AsignaEmpresa(new object[] { "01" });
            client.ActualizarSalidas("NM001");
            // Client and server run on the same machine, so the server time must fall within a
            // minute of local time.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ValidarLicencia_IsRefused()
        {
            KNmContr client = Login();
            object dataOut; string error;

            Assert.Equal(1, client.ValidarLicencia(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal("The licence is not valid", error);
        }

        [Fact]
        public void Failures_BecomeCOMExceptions()
        {
            KNmContr client = new KNmContr();
            client.Set_Appserver("localhost", server.Port);
            object dataOut; string error;

            // A server fault, here the missing login, surfaces as a COMException carrying the
            // fault text. A string passed where GenerarRMT needs an array fails with an
            // InvalidCastException that is also wrapped as a COMException.
            Assert.Contains("has not logged in", Assert.Throws<COMException>(() => client.EjecutarSQL(new object[0], out dataOut, out error)).Message);
            Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => client.GenerarRMT("NM001")).Message);
        }

        [Fact]
        public void AfterARestart_ReconnectingCallsLogInAgain_OthersReportInactivity()
        {
            KNmContr reconnecting = Login(), other = Login();
            object dataOut; string error;
            // The new process on the same port keeps no sessions from the old one.
            server.Stop();
            server.Start();

            // The new server faults calls from a session without a login, so this success shows
            // the first client logged in again before the call. The second client's Generic
            // instead fails with a message ending in ingrese nuevamente.
            Assert.Equal(0, reconnecting.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => other.Generic(new object[0], out dataOut)).Message);
        }

        [Fact]
        public void ProgramLogin_OnABrokenChannel_ReportsTheFailureInItsOutValues()
        {
            KNmContr client = Login();
            server.Stop();
            object dataOut; string error;

            // With no server, ProgramLogin still returns 0 and reports the failure only through
            // dataOut set to 0 and a non-empty error. Callers must therefore check error as well
            // as the result, as the example program does.
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_AfterTheServerStopped_Completes()
        {
            KNmContr client = Login();
            server.Stop();

            // Dispose must finish without throwing when the channel can no longer reach the
            // server.
            client.Dispose();
        }
    }
}
