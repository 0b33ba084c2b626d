/*
 * Runs KBpLiqPS against AppServer.Service, hosted in the same process on a fixed local net.tcp
 * address with the providers Empleados and Nomina. xUnit builds a new instance for each test, so
 * the field initializer opens a fresh host, the constructor points the client at it, and Dispose
 * closes the client before the host. Most tests log in first, because the service faults any other
 * call on a session without a successful ProgramLogin. Printed captures what the service writes to
 * the console, and Restart drops the server side of the session to see how the client recovers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpLiqPSBD;
using Xunit;

// One class, so the tests run one after another against the stand-in server on one address.
public class KBpLiqPSTests : IDisposable
{
    const string Address = "127.0.0.1:18090", Name = "KBpLiqPSWCF";
    /// <summary>
    /// The message that a call the client does not retry is expected to end with when the restarted
    /// server has no session for it.
    /// </summary>
    const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    /// <summary>
    /// Each test gets its own host from this initializer; Restart replaces it with a new one on the
    /// same address.
    /// </summary>
    ServiceHost host = Open();
    readonly KBpLiqPS server = new KBpLiqPS();
    /// <summary>
    /// Shared ref argument for the provider calls; it is never assigned here, so it goes out as
    /// null, as the printed AS_GetRecords call shows.
    /// </summary>
    object ownerData;

    public KBpLiqPSTests() { server.Set_Appserver(Address, Name); }

    public void Dispose()
    {
        server.Dispose();
        host.Close();
    }

    /// <summary>
    /// AS_GetProviderNames answers these names joined with commas, giving "Empleados,Nomina".
    /// </summary>
    static ServiceHost Open() => AppServer.Service.Open(Address, Name, "Empleados", "Nomina");

    /// <summary>
    /// Closing the host ends every session, so the new host's Service starts with loggedIn false
    /// and the client's open channel no longer reaches a live session.
    /// </summary>
    void Restart()
    {
        host.Close();
        host = Open();
    }

    int Login(string user)
    {
        object dataOut;
        string error;
        return server.ProgramLogin(new object[] { user }, out dataOut, out error);
    }

    /// <summary>
    /// The service runs in this process, so its Console.WriteLine of each call lands in the writer;
    /// finally puts the console back even when the call throws.
    /// </summary>
    static string Printed(Action call)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try { call(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    /// <summary>
    /// Matches EjecutarSQL, Procesar and Progreso, so one loop checks all three; dataIn is typed
    /// object because the client takes object rather than an array.
    /// </summary>
    delegate int DataCall(object dataIn, out object dataOut, out string error);

    [Fact]
    public void ProgramLogin_PassesOrReturnsTheRefusal()
    {
        object dataOut;
        string error;
        // The service echoes the array it received and returns 0, with an empty error from Echo.
        Assert.Equal(0, server.ProgramLogin(new object[] { "admin", 7 }, out dataOut, out error));
        Assert.Equal(new object[] { "admin", 7 }, dataOut);
        Assert.Equal("", error);
        // An empty user makes the service return 1 with its message, and the client hands both
        // back unchanged.
        Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
        Assert.Equal("ProgramLogin: the user is empty", error);
    }

    [Fact]
    public void Generic_SendsTheArrayOrDBNullAsEmptyString()
    {
        Login("admin");
        object dataOut;
        Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out dataOut));
        Assert.Equal(new object[] { "a", 1 }, dataOut);
        // DBNull.Value reaches the service as a one-element array holding "", so the echo is {""}
        // and the count is 1.
        Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServersClock()
    {
        Login("admin");
        var before = DateTime.Now.AddSeconds(-1);
        // The service answers DateTime.Now on this same machine, so one second either side covers
        // the round trip.
        Assert.InRange(server.BuscarFechaServidor(), before, DateTime.Now.AddSeconds(1));
    }

    [Fact]
    public void ActualizarSalidasAndAsignaEmpresa_ReachTheServer()
    {
        Login("admin");
        var printed = Printed(() =>
        {
            server.ActualizarSalidas("NOM01");
            server.AsignaEmpresa(new object[] { "01", 2 });
        });
        // Show quotes strings and writes arrays in braces, so {"01", 2} prints as {"01", 2} with
        // "01" quoted.
        Assert.Contains("ActualizarSalidas(\"NOM01\")", printed);
        Assert.Contains("AsignaEmpresa({\"01\", 2})", printed);
    }

    [Fact]
    public void DataOperations_ReturnTheServersAnswers()
    {
        Login("admin");
        object dataOut;
        string error;
        server.BuscarPathProgramaArreglo(new object[] { "NOM01" }, "p", "A", "admin", out dataOut);
        // The service appends pStParams, pStTipUsua and pStCodUsua to the array it got.
        Assert.Equal(new object[] { "NOM01", "p", "A", "admin" }, dataOut);
        Assert.Equal(2, server.GenerarRMT(new object[] { "2026", 12 }));
        var input = new object[] { "UPDATE t SET a = 1", 5 };
        foreach (DataCall call in new DataCall[] { server.EjecutarSQL, server.Procesar, server.Progreso })
        {
            Assert.Equal(2, call(input, out dataOut, out error));
            Assert.Equal(input, dataOut);
            Assert.Equal("", error);
        }
    }

    [Fact]
    public void AS_GetRecords_SendsArraysAndClearsParams()
    {
        Login("admin");
        int recsOut = -1;
        object parameters = DBNull.Value;
        // A null CommandText arrives as "" and DBNull.Value Params as {""}; the service returns
        // the CommandText and sets RecsOut to the number of Params, here 1.
        var printed = Printed(() => Assert.Equal("", server.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData)));
        Assert.Contains("AS_GetRecords(\"Empleados\", -1, 0, \"\", {\"\"}, null)", printed);
        Assert.Equal(1, recsOut);
        // The service leaves Params as it was, so the empty string here comes from the client.
        Assert.Equal("", parameters);
        parameters = new object[] { 1, "b", 3 };
        Assert.Equal("SELECT 1", server.AS_GetRecords("Empleados", -1, out recsOut, 0, "SELECT 1", ref parameters, ref ownerData));
        // Three parameters give RecsOut 3, and Params again comes back as "".
        Assert.Equal(3, recsOut);
        Assert.Equal("", parameters);
    }

    [Fact]
    public void AS_ApplyUpdates_ReturnsTheAnswerOrDBNull()
    {
        Login("admin");
        int errorCount;
        Assert.Equal(new byte[] { 1, 2, 3 }, server.AS_ApplyUpdates("Empleados", new byte[] { 1, 2, 3 }, 0, out errorCount, ref ownerData));
        Assert.Equal(0, errorCount);
        // The service returns Delta as it came; a null Delta reaches the caller as DBNull.Value.
        Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Empleados", null, 0, out errorCount, ref ownerData));
    }

    [Fact]
    public void ProviderCalls_ReturnTheServersAnswers()
    {
        Login("admin");
        // DBNull.Value arrives as a one-element array, so the service's Size gives 1.
        Assert.Equal(1, server.AS_DataRequest("Empleados", DBNull.Value));
        Assert.Equal("Empleados,Nomina", server.AS_GetProviderNames());
        Assert.Equal("Nomina", server.AS_GetParams("Nomina", ref ownerData));
        Assert.Equal("row", server.AS_RowRequest("Empleados", "row", 1, ref ownerData));
        object parameters = null;
        server.AS_Execute("Empleados", "DELETE FROM t", ref parameters, ref ownerData);
        // The service writes CommandText into the ref Params, and that value comes back to the
        // caller.
        Assert.Equal("DELETE FROM t", parameters);
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        Login("admin");
        server.Dispose();
        Assert.Throws<COMException>(() => server.BuscarFechaServidor());
    }

    [Fact]
    public void ServerFault_ReachesTheCallerWithItsMessage()
    {
        // No login was made, so the service's Call throws a FaultException, and the client raises
        // a COMException with the same message.
        var e = Assert.Throws<COMException>(() => server.AS_GetProviderNames());
        Assert.Equal("AS_GetProviderNames: ProgramLogin is needed first", e.Message);
    }

    [Fact]
    public void ServerRestart_RetriedCallsReconnectAndTheOthersReport()
    {
        Login("admin");
        int recsOut;
        object parameters = DBNull.Value, dataOut;
        string error;
        Restart();
        // The answer still arrives after the restart, so the client reconnected and logged in
        // again before retrying, since the new session would otherwise refuse the call.
        Assert.Equal("SELECT 1", server.AS_GetRecords("Empleados", 0, out recsOut, 0, "SELECT 1", ref parameters, ref ownerData));
        Restart();
        // EjecutarSQL is retried the same way and returns the service's count of 1 element.
        Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        Restart();
        // Procesar is not retried: it reports the failure through a 0 return, a dataOut of 0 and a
        // non-empty error instead of throwing.
        Assert.Equal(0, server.Procesar(new object[] { "x" }, out dataOut, out error));
        Assert.Equal(0, dataOut);
        Assert.NotEmpty(error);

        server.Set_Appserver(Address, Name);
        Login("admin");
        Restart();
        // AS_GetParams is not retried either; it throws a COMException whose message ends with the
        // inactivity text.
        var e = Assert.Throws<COMException>(() => server.AS_GetParams("Empleados", ref ownerData));
        Assert.EndsWith(Inactivity, e.Message);
    }

    [Fact]
    public void ServerRestart_RefusedReplayedLoginReachesTheCaller()
    {
        // The refused login is still the one the client replays on reconnecting.
        Assert.Equal(1, Login(""));
        Restart();
        int recsOut;
        object parameters = DBNull.Value;
        // After the restart the replayed login with an empty user is refused, and that refusal's
        // message reaches the caller as the COMException.
        var e = Assert.Throws<COMException>(() => server.AS_GetRecords("Empleados", 0, out recsOut, 0, "", ref parameters, ref ownerData));
        Assert.Equal("ProgramLogin: the user is empty", e.Message);
    }
}
