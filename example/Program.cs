// Plays the host's part: uses KNmContr as the COM client does. Arguments: host, port, user.
using System;
using System.Text;
using KNmContrBD;

public static class Program
{
    public static int Main(string[] args)
    {
        string host = args.Length > 0 ? args[0] : "localhost";
        string port = args.Length > 1 ? args[1] : "8000";
        string user = args.Length > 2 ? args[2] : "demo";
        using (KNmContr server = new KNmContr())
        {
            server.Set_Appserver(host, port);
            object dataOut; string error;
            int result = server.ProgramLogin(new object[] { user }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result != 0 || error != "") return 1;

            object ownerData = null, parameters = DBNull.Value;
            int errors, records;
            server.AS_ApplyUpdates("EXAMPLE", Encoding.UTF8.GetBytes("packet from " + user), 0, out errors, ref ownerData);
            // This reads back the packet that the previous line stored under the same provider
            // name. The cast expects a byte array to come back.
            byte[] packet = (byte[])server.AS_GetRecords("EXAMPLE", -1, out records, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(packet) + " (RecsOut " + records + ")");
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        }
        return 0;
    }
}
