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

        private KNmContr Login(string user = "ana")
        {
            KNmContr client = new KNmContr();
            client.Set_Appserver("localhost", server.Port);
            object dataOut; string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { user }, out dataOut, out error));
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

            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("No user was given", error);
        }
    }
}
