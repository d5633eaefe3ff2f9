/*
 * Tests DllTitulacionAIX against the stub server running in-process on a loopback port, checking
 * what ends up in _respuesta. The static initializer starts the server once, and all three tests
 * share it.
 */
using System.Net;
using System.Net.Sockets;
using DllAxis;
using ServidorAIX;
using Xunit;

public class PruebasDllTitulacionAIX
{
    static readonly string Prefijo = Arrancar();

    // Arranca el servidor de prueba en un puerto libre y espera a que acepte conexiones.
    static string Arrancar()
    {
        // Port 0 makes the OS choose a free port, which is read back and then released for the
        // server.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int puerto = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        string prefijo = $"http://127.0.0.1:{puerto}/";
        // A background thread, so the server's endless loop doesn't keep the test process alive.
        new Thread(() => Servidor.Servir(prefijo, "ana", "secreto")) { IsBackground = true }.Start();
        // Tries up to 50 connects, 100 ms apart (about 5 s). The prefix is returned even if none
        // succeeds.
        for (int i = 0; i < 50; i++)
        {
            try { new TcpClient("127.0.0.1", puerto).Dispose(); break; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        return prefijo;
    }

    [Fact]
    public void EnviarTitulacion_DaOkYElMensajeDe401ConPasswordMala()
    {
        var dll = new DllTitulacionAIX();
        dll.EnviarTitulacion("ana", "secreto", Prefijo + "titulacion", "{\"alumno\":\"Ana\"}");
        Assert.Equal("OK", dll._respuesta);

        dll.EnviarTitulacion("ana", "mala", Prefijo + "titulacion", "{\"alumno\":\"Ana\"}");
        Assert.Contains("(401)", dll._respuesta);
    }

    [Fact]
    public void GenerarTitulacionPorFoto_DaLaRespuestaOElMensajeDeError()
    {
        var dll = new DllTitulacionAIX();
        dll.GenerarTitulacionPorFoto("ana", "secreto", Prefijo + "foto?id=7");
        // The stub answers any authorized GET with its method and raw URL.
        Assert.Equal("GET /foto?id=7", dll._respuesta);

        dll.GenerarTitulacionPorFoto("ana", "secreto", "no es una uri");
        Assert.StartsWith("Invalid URI", dll._respuesta);
    }

    [Fact]
    public void MostrarResultado_GuardaTalCualLoQueNoEs200()
    {
        var dll = new DllTitulacionAIX();
        dll.MostrarResultado("{\"estado\":200}");
        Assert.Equal("{\"estado\":200}", dll._respuesta);
    }
}
