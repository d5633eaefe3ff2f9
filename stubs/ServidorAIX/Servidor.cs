// Stand-in for the remote server that DllAxis talks to, for trying the library and for its tests;
// it is not that server.
using System.Net;
using System.Text;
using System.Text.Json;

namespace ServidorAIX;

public static class Servidor
{
    // dotnet run --project stubs/ServidorAIX -- PREFIJO USUARIO PASSWORD
    public static void Main(string[] args) => Servir(args[0], args[1], args[2]);

    // Atiende el prefijo hasta que acaba el proceso.
    public static void Servir(string prefijo, string usuario, string password)
    {
        string esperado = "Basic " + Convert.ToBase64String(Encoding.Latin1.GetBytes(usuario + ":" + password));
        var listener = new HttpListener();
        listener.Prefixes.Add(prefijo);
        listener.Start();
        while (true)
        {
            HttpListenerContext contexto = listener.GetContext();
            HttpListenerRequest peticion = contexto.Request;
            HttpListenerResponse respuesta = contexto.Response;
            string cuerpo = string.Empty;
            if (peticion.Headers["Authorization"] != esperado)
            {
                respuesta.StatusCode = 401;
                respuesta.AddHeader("WWW-Authenticate", "Basic realm=\"ServidorAIX\"");
            }
            else if (peticion.HttpMethod == "POST")
            {
                try
                {
                    using (var sr = new StreamReader(peticion.InputStream))
                        JsonDocument.Parse(sr.ReadToEnd()).Dispose();
                    cuerpo = "200";
                }
                catch (JsonException)
                {
                    respuesta.StatusCode = 400;
                }
            }
            else
            {
                cuerpo = peticion.HttpMethod + " " + peticion.RawUrl;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(cuerpo);
            respuesta.OutputStream.Write(bytes, 0, bytes.Length);
            respuesta.Close();
        }
    }
}
