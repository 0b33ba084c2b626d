// The desktop client's part, with the class created directly (no COM here):
// mono Example.exe <host:port> <service name> <user> <provider>
using System;
using KBpLiqPSBD;

class Program
{
    static void Main(string[] args)
    {
        var server = new KBpLiqPS();
        // Set_Appserver takes the host:port and the service name, and must come before any call;
        // the tests pass the same pair.
        server.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int code = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + code + " " + error);
        // Only a zero code means the login went through; the other operations need a logged-in
        // session on the server.
        if (code == 0)
        {
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
            int recsOut;
            object parameters = DBNull.Value, ownerData = null;
            object records = server.AS_GetRecords(args[3], -1, out recsOut, 0, "SELECT * FROM " + args[3], ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + records + ", RecsOut " + recsOut);
        }
        // After Dispose the channel is closed, and a further call throws a COMException, as the
        // tests check.
        server.Dispose();
    }
}
