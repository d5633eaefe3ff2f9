/*
 * Sends a string to an HTTP endpoint with the given credentials and reports the outcome through
 * the _respuesta property instead of return values or exceptions. EnviarTitulacion POSTs the text
 * as a JSON body and passes the response body to MostrarResultado. GenerarTitulacionPorFoto issues
 * a GET with Basic authentication and stores the trimmed body. Each call overwrites _respuesta, so
 * callers read it right after each call.
 */
using System;
using System.Text;
using System.IO;
using System.Net;

namespace DllAxis
{
    public class DllTitulacionAIX
    {
        /// <summary>
        /// Holds the last result: the response body, "OK", or an exception message.
        /// </summary>
        public string _respuesta { get; set; }

        public void EnviarTitulacion(string usuarioID, string password, string url, string titulacion)
        {

            string micadena2 = string.Empty;

            _respuesta = string.Empty;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Credentials = new NetworkCredential(usuarioID, password);
                request.ContentType = "application/json";
                request.Method = "POST";

                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(titulacion);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                using (WebResponse response = request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    micadena2 = sr.ReadToEnd();
                }

                // On success, _respuesta is set only through this delegate call to
                // MostrarResultado.
                midelegado micallback = new midelegado(MostrarResultado);
                micallback(micadena2);

            }
            catch (Exception ex)
            {
                // Any failure, including an HTTP error status that makes GetResponse throw, leaves
                // the exception message here and nothing is rethrown.
                _respuesta = ex.Message;
            }

        }

        delegate void midelegado(string valor);

        public void MostrarResultado(string respuesta)
        {
            _respuesta = respuesta;
            // Only an exact body of "200" becomes "OK"; " 200" or a JSON body is stored unchanged.
            if (respuesta == "200")
            { _respuesta = "OK"; }
        }

        public void GenerarTitulacionPorFoto(string usuario, string password, string url)
        {

            _respuesta = "NOTOK";

            // The whole request address, query included, comes from url.
            
            try
            {
                string respuesta = "";

                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(url);
                oRequest.Method = "get";

                string encoded =
                  System.Convert.ToBase64String(System.Text.Encoding.GetEncoding("ISO-8859-1")
                     .GetBytes(usuario + ":" + password));

                // The header sends credentials on the first request without waiting for a
                // challenge.
                oRequest.Headers.Add("Authorization", "Basic " + encoded);

                CredentialCache miCache = new CredentialCache();
                miCache.Add(new Uri(url), "Basic", new NetworkCredential(usuario, password));
                oRequest.Credentials = miCache;

                HttpWebResponse oResponse = (HttpWebResponse)oRequest.GetResponse();

                // Leo la respuesta del servicio.
                using (StreamReader sr = new StreamReader(oResponse.GetResponseStream()))
                {
                    // Lectura de datos.
                    respuesta = sr.ReadToEnd().Trim();

                    // The body is trimmed before storing, so a body of "OK\n" is stored as "OK".
                    _respuesta = respuesta;
                }

            }
            catch (Exception Ex)
            {
                _respuesta = Ex.Message;
            }
        }
    }
}
