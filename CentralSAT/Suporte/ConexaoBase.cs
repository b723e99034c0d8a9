/*
 * Sends hand-built HTTP requests and collects the replies, either over raw TCP sockets (plain,
 * gzip-decoding, image bytes, or TLS on port 443) or through HttpWebRequest. The reply text is
 * left in Resposta and raw body bytes in byteImagem. The fields are shared state between calls:
 * DefineCookie and DefineLocationRedirect parse Resposta with Cortes to fill Cookie and
 * EnderecoCompl afterwards. CondicaoParada is an optional text whose arrival ends a socket read
 * early, and each socket method clears it after reading, so it must be set again before each call
 * that needs it. The constructor does not set log, which most methods write to, so log has to be
 * assigned before use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CentralSAT.Suporte
{
    public class ConexaoBase
    {

        /// <summary>
        /// Host for TcpClient.Connect and TLS authentication, and part of the prefix that
        /// DefineLocationRedirect strips.
        /// </summary>
        public string Endereco = "";
        /// <summary>
        /// Text after '?' in the last redirect, set by DefineLocationRedirect when asked.
        /// </summary>
        public string EnderecoCompl = "";
        /// <summary>
        /// Used by the plain socket methods and by redirect stripping; the TLS method connects to
        /// 443 regardless.
        /// </summary>
        public int Porta = 80;
        public LogFile log;
        /// <summary>
        /// Reply text of the last call; its exact shape depends on the method (raw text,
        /// "headers|body", or headers only).
        /// </summary>
        public string Resposta;
        public string Cookie;
        public string EventTarget;
        public string EventArgument;
        public string ViewStateGenerator;
        public string EventValidation;
        public string ViewState;
        public string PreviousPage;
        /// <summary>
        /// When not empty, a socket read ends as soon as this text appears in the data just read.
        /// </summary>
        public string CondicaoParada;
        /// <summary>
        /// Raw bytes filled by CvNovaConexao, CvNovaConexaoFile and CnGetImagem.
        /// </summary>
        public byte[] byteImagem;
        /// <summary>
        /// Read only by CnxExecutaConexao and CnxExecutaConexaoSSL.
        /// </summary>
        public bool useGZIP;
        public bool PrintLog;


        /// <summary>
        /// Leaves log, byteImagem, ViewStateGenerator, EventValidation and PreviousPage null.
        /// </summary>
        public ConexaoBase(string endereco, int porta)
        {
            Endereco = endereco;
            Porta = porta;
            Resposta = "";
            Cookie = "";
            EventTarget = "";
            EventArgument = "";
            ViewState = "";
            CondicaoParada = "";
            useGZIP = false;
            PrintLog = false;
        }

        /// <summary>
        /// Sends envio as ASCII over a new TCP connection and appends reply pieces to Resposta. The
        /// read stops when "&lt;/html&gt;" or CondicaoParada appears in a piece, or when no new
        /// data arrives within 5 seconds. It returns true in every case, including a failed
        /// connect.
        /// </summary>
        public bool CnxExecutaConexao(String envio)
        {
            try
            {
                var client = new TcpClient();

                client.Connect(Endereco, Porta);
                NetworkStream nwStream = client.GetStream();
                var binarywriter = new BinaryWriter(nwStream);
                //Envia a requisição:
                client.Client.Send(Encoding.ASCII.GetBytes(envio));
                //Recebe a resposta:
                int available = client.Client.Available;
                String resposta = "";
                Resposta = "";

                bool continuar = false;

                do
                {

                    // The buffer is sized to what is already queued. With nothing queued, as can
                    // happen just after sending, the read returns nothing and the loop goes on to
                    // wait.
                    var buffer = new byte[available];
                    client.Client.Receive(buffer);
                    resposta = Encoding.UTF8.GetString(buffer);
                    Resposta += resposta;
                    // The timer restarts for every piece, so the 5-second limit applies to each
                    // wait, not to the whole reply: three pieces arriving 4 s apart are all read.
                    var timer = new Stopwatch();
                    timer.Start();                  //ESPERA ATE 5 Segundos

                    // Only the latest piece is searched, so a marker split across two reads is not
                    // seen and the loop ends through the 5-second wait instead.
                    if (resposta.Contains(@"</html>") || ((CondicaoParada.Length > 0) && (resposta.Contains(CondicaoParada))))
                        continuar = true;
                    else
                    {
                        available = client.Client.Available;
                        while ((available <= 0) && (timer.ElapsedMilliseconds < 5000))
                        {
                            Thread.Sleep(10);
                            available = client.Client.Available;
                        }
                        timer.Stop();
                        // Ends the read once 5000 ms pass with nothing queued; data arriving later
                        // stays unread.
                        if (timer.ElapsedMilliseconds >= 5000)
                            continuar = true;
                    }

                }
                while (!continuar);

                // Removes the chunk-size lines of a chunked reply, whatever the hex size, e.g.
                // "\r\n1000\r\n" for a 4096-byte chunk.
                if (useGZIP)
                {
                    int TamOriginal = Resposta.Length;


                    Resposta = Regex.Replace(Resposta, "\r\n[0-9A-Fa-f]+\r\n", "");

                    // Logs the new length, then the old one; for example, removing one
                    // "\r\n1000\r\n" from a 4100-character reply logs "TAMANHOS: 4092 4100".
                    log.Write("TAMANHOS: " + Resposta.Length + " " + TamOriginal);

                }
                CondicaoParada = "";
            }
            catch (Exception exception)
            {
                log.Write("Falhou Connect", exception);
                // A connect or read failure is logged and still reported as true, so the return
                // value does not tell it from a completed read.
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sends envio as UTF-8, reads until the socket stays empty for about 600 ms, splits the
        /// headers at the first blank line and gunzips the rest. Resposta then becomes
        /// "headers|body", and it stays empty if decompression fails.
        /// </summary>
        public bool CnxExecutaConexaoGZIP(String envio)
        {
            string Responsetotal = "";

            Resposta = "";
            try
            {
                var client = new TcpClient();

                client.Connect(Endereco, Porta);

                NetworkStream nwStream = client.GetStream();
                if (nwStream.CanWrite)
                {
                    byte[] bytesToSend = Encoding.UTF8.GetBytes(envio);
                    nwStream.Write(bytesToSend, 0, bytesToSend.Count());
                }

                if (nwStream.CanRead)
                {
                    // Waits with no time limit for the first reply byte.
                    while (!nwStream.DataAvailable)
                        Thread.Sleep(200);

                    var mem = new MemoryStream();

                    // Starts above zero only so the loop is entered.
                    int availableip = 100;

                    while (availableip > 0)
                    {
                        availableip = client.Available;
                        if (availableip > 0)
                        {
                            //Recebe a resposta:
                            var buffer = new byte[availableip];
                            nwStream.Read(buffer, 0, availableip);
                            mem.Write(buffer, 0, availableip);
                        }
                        // Up to three polls 200 ms apart when nothing is queued; if all three see
                        // zero, the outer loop ends.
                        for (var i = 0; (i < 3) && (availableip == 0); i++)
                        {
                            availableip = client.Available;
                            Thread.Sleep(200);
                        }
                    }



                    // GetBuffer returns the whole internal array, which can be longer than the
                    // bytes written; the extra tail is zeros.
                    var memoryBuffer = mem.GetBuffer();

                    Responsetotal = Encoding.UTF8.GetString(memoryBuffer);


                    // Keeps the text up to and including the first blank line. For "HTTP/1.1 200
                    // OK\r\nA: b\r\n\r\n…", IndexOf gives 21 and 25 characters are kept. With no
                    // blank line, IndexOf gives -1 and only the first three characters remain.
                    Responsetotal = Responsetotal.Substring(0, Responsetotal.IndexOf("\r\n\r\n") + 4);

                    // The character count is used as a byte offset into memoryBuffer, which
                    // matches only while every header character is a single byte.
                    int c = Responsetotal.Length;

                    try
                    {
                        var m = new MemoryStream(memoryBuffer, c, memoryBuffer.Length - c);
                        var outMemoryStream = new MemoryStream();
                        using (Stream str = new GZipStream(m, CompressionMode.Decompress))
                        {
                            var buffer = new byte[1024];
                            log.Write("COMECANDO EXTRACAO");
                            int nRead;
                            while ((nRead = str.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                outMemoryStream.Write(buffer, 0, nRead);
                                log.Write(".|");
                            }
                        }
                        // On failure only the log records it, and Resposta keeps the empty value
                        // set at the start.
                        Resposta = Responsetotal + "|" + Encoding.UTF8.GetString(outMemoryStream.ToArray());                        
                    }
                    catch (Exception e)
                    {
                        log.Write("FALHOU GZIP", e);
                    }

                }

                CondicaoParada = "";


            }
            catch (Exception exception)
            {
                log.Write("Falhou Connect", exception);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Makes one HttpWebRequest, with a form-encoded body when the method is POST, and stores
        /// the reply text in Resposta. It returns true after reading; any exception is logged and
        /// gives false.
        /// </summary>
        public bool CvNovaConexao(String url, String metodo, String envio)
        {
            try
            {


                var client = (HttpWebRequest)WebRequest.Create(url);
                client.Method = metodo;
                client.ContentType = "application/x-www-form-urlencoded";
                client.Accept = @"Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                if (metodo == "POST")
                {
                    // Encoding.ASCII turns characters outside ASCII into '?'.
                    var data = Encoding.ASCII.GetBytes(@"" + envio);
                    client.ContentLength = data.Length;
                    var stream = client.GetRequestStream();
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                var response = (HttpWebResponse)client.GetResponse();
                using (var sr = new StreamReader(response.GetResponseStream()))
                {
                    Resposta = sr.ReadToEnd();

                    var rs = response.GetResponseStream();

                    var pageData = new byte[Convert.ToInt32(response.Headers["Content-Length"])];
                    var toRead = pageData.Length;
                    var read = 0;

                    while (toRead > 0)
                    {
                        int rc = rs.Read(pageData, read, toRead);
                        if (rc == 0)
                        {
                            break;
                        }
                        read += rc;
                        toRead -= rc;
                    }

                    byteImagem = pageData;

                    return true;
                }
            }
            catch (Exception e)
            {
                log.Write("FALHA cvNovaConexao", e);
            }

            return false;
        }

        /// <summary>
        /// Same request as CvNovaConexao, but the body is read only as bytes, up to Content-Length,
        /// into byteImagem; Resposta is not touched.
        /// </summary>
        public bool CvNovaConexaoFile(String url, String metodo, String envio)
        {
            try
            {
                var client = (HttpWebRequest)WebRequest.Create(url);
                client.Method = metodo;
                client.ContentType = "application/x-www-form-urlencoded";
                client.Accept = @"Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                if (metodo == "POST")
                {
                    var data = Encoding.ASCII.GetBytes(@"" + envio);
                    client.ContentLength = data.Length;
                    Stream stream = client.GetRequestStream();
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                }

                var response = (HttpWebResponse)client.GetResponse();

                using (Stream rs = response.GetResponseStream())
                {
                    var m = new MemoryStream();
                    
                    // A missing Content-Length header converts to 0, so nothing is read.
                    var available = Convert.ToInt32(response.Headers["Content-Length"]);
                    log.Write("AVAILABLE:> " + available);

                    var pageData = new byte[available];
                    int toRead = pageData.Length;
                    int read = 0;
                     
                    // Read can return fewer bytes than asked, hence the loop; a return of 0 means
                    // the stream ended early, and only the read bytes are kept.
                    while (toRead > 0)
                    {
                        int rc = rs.Read(pageData, read, toRead);
                        if (rc == 0)
                        {
                            break;
                        }
                        read += rc;
                        toRead -= rc;
                    }
                    m.Write(pageData,0,read);

                    // GetBuffer gives the stream's capacity-sized array, which can hold trailing
                    // zeros; for example, 100 bytes written give a 256-byte array.
                    byteImagem = m.GetBuffer();

                    return true;
                }
            }
            catch (Exception e)
            {
                log.Write("FALHA cvNovaConexao", e);
            }
            return false;
        }

        /// <summary>
        /// Same raw socket read as CnxExecutaConexaoGZIP, without decompression. Resposta gets only
        /// the headers, and byteImagem gets the whole internal buffer, headers included.
        /// </summary>
        public bool CnGetImagem(String envio)
        {
            string Responsetotal = "";

            try
            {
                var client = new TcpClient();

                client.Connect(Endereco, Porta);

                NetworkStream nwStream = client.GetStream();
                if (nwStream.CanWrite)
                {
                    byte[] bytesToSend = Encoding.UTF8.GetBytes(envio);
                    nwStream.Write(bytesToSend, 0, bytesToSend.Count());
                }

                if (nwStream.CanRead)
                {
                    while (!nwStream.DataAvailable)
                        Thread.Sleep(200);


                    var mem = new MemoryStream();


                    int availableip = 100;

                    while (availableip > 0)
                    {

                        availableip = client.Available;
                        if (availableip > 0)
                        {
                            //Recebe a resposta:
                            var buffer = new byte[availableip];
                            nwStream.Read(buffer, 0, availableip);
                            mem.Write(buffer, 0, availableip);
                        }
                        for (var i = 0; (i < 3) && (availableip == 0); i++)
                        {
                            availableip = client.Available;
                            Thread.Sleep(200);
                        }
                    }
                    var memoryBuffer = mem.GetBuffer();

                    Responsetotal = Encoding.UTF8.GetString(memoryBuffer);

                    Responsetotal = Responsetotal.Substring(0, Responsetotal.IndexOf("\r\n\r\n") + 4);

                    Resposta = Responsetotal;

                    int c = Responsetotal.Length;

                    try
                    {
                        var m = new MemoryStream(memoryBuffer, c, memoryBuffer.Count() - c);
                        // byteImagem begins with the header bytes, so the body starts
                        // Resposta.Length bytes in, provided the headers are single-byte text.
                        byteImagem = memoryBuffer;
                    }
                    catch (Exception e)
                    {
                        log.Write("FALHOU CnGetIMAGEM", e);
                    }

                }

                CondicaoParada = "";


            }
            catch (Exception exception)
            {
                log.Write("Falhou Connect", exception);
                return true;
            }
            return true;
        }





        /// <summary>
        /// Opens TLS to Endereco on port 443 and checks the server under that name. It sends envio
        /// as ASCII and reads 520 bytes at a time until a stop text appears or the server closes.
        /// Failures go to the console, and the method returns true either way.
        /// </summary>
        public bool CnxExecutaConexaoSSL(String envio)
        {
            try
            {

                var tcpclient = new TcpClient();

                tcpclient.Connect(Endereco, 443);
                NetworkStream networkStream = tcpclient.GetStream();

                var sslStream = new SslStream(networkStream);
                // With no validation callback, SslStream applies the default certificate check,
                // and a failed check throws into the outer catch.
                sslStream.AuthenticateAsClient(Endereco);

                //  Envia a requisição:
                sslStream.Write(Encoding.ASCII.GetBytes(envio));
                //Recebe a resposta:
                int available = 520;
                String resposta = "";
                Resposta = "";
                // The bytes as read, for a gzip body, which the UTF-8 text cannot give back.
                var bruto = new MemoryStream();

                bool continuar = false;

                do
                {

                    var buffer = new byte[available];
                    // available becomes the count actually read, possibly under 520, and it bounds
                    // both the raw copy and the decoded text.
                    available = sslStream.Read(buffer, 0, available);
                    bruto.Write(buffer, 0, available);
                    resposta = Encoding.UTF8.GetString(buffer, 0, available);
                    Resposta += resposta;

                    // A zero read means the server closed the stream; as in CnxExecutaConexao,
                    // markers are searched only in the current piece.
                    if (available == 0 || resposta.Contains(@"</html>") || ((CondicaoParada.Length > 0) && (resposta.Contains(CondicaoParada))))
                        continuar = true;
                    else
                    {
                        Thread.Sleep(10);
                        available = 520;
                    }

                }
                while (!continuar);

                if (useGZIP)
                {
                    try
                    {
                        // As in CnxExecutaConexaoGZIP: the headers end at the first blank line,
                        // the gzip body follows, and Resposta becomes "headers|decoded body".
                        byte[] data = bruto.ToArray();
                        // Decoded as ASCII only to find where the headers end: ASCII maps each
                        // byte to one character, so the character offset equals the byte offset.
                        string cabecalho = Encoding.ASCII.GetString(data);
                        // For "HTTP/1.1 200 OK\r\n\r\n" followed by gzip data, IndexOf gives 15
                        // and c is 19.
                        int c = cabecalho.IndexOf("\r\n\r\n") + 4;
                        var zip = new GZipStream(new MemoryStream(data, c, data.Length - c), CompressionMode.Decompress);
                        var saida = new MemoryStream();
                        zip.CopyTo(saida);
                        Resposta = cabecalho.Substring(0, c) + "|" + Encoding.UTF8.GetString(saida.ToArray());
                    }
                    catch (Exception e)
                    {
                        log.Write("FALHOU GZIP", e);
                        // Rethrows after logging; the outer catch then writes the message to the
                        // console, and the method still returns true.
                        throw;
                    }
                }
                CondicaoParada = "";
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Valida o certificado de forma interna
        /// </summary>
        bool App_CertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the "Set-Cookie:" values from Resposta as "name=value; " pairs, keeping the
        /// latest value when a name repeats, then appends them to Cookie or replaces it.
        /// </summary>
        public void DefineCookie(bool append)
        {
            // Cortes works on its own copy of the text and moves past each match, so repeated
            // ExtraiDado2 calls find the following headers while Resposta itself is left
            // unchanged.
            var Corte = new Cortes(Resposta);
            string cookietmp = "";
            string cookie = "";
            do
            {
                // Takes the text after "Set-Cookie:" up to the first ';', which is name=value
                // without attributes; an empty result ends the loop.
                cookie = Corte.ExtraiDado2("Set-Cookie:", ";", false);

                if (cookie.Length > 0)
                {
                    if (!cookietmp.Contains(cookie.Substring(0, cookie.IndexOf("="))))
                    {
                        cookietmp = cookietmp + cookie + "; ";
                    }
                    else
                    {
                        // A repeated name replaces that cookie's earlier value; the others stay.
                        string nome = cookie.Substring(0, cookie.IndexOf("=") + 1);
                        // For example, "a=1; b=2; " followed by a new "a=3" becomes "b=2; a=3; ".
                        cookietmp = string.Concat(cookietmp.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries)
                            .Where(c => !c.StartsWith(nome)).Select(c => c + "; ")) + cookie + "; ";
                    }

                }
            } while (cookie.Length > 0);

            // With append, the new pairs follow the old Cookie text, and names repeated between
            // the two are not merged.
            if (append)
                Cookie += cookietmp;
            else
                Cookie = cookietmp;
        }

        public string DefineLocationRedirect(bool getEndCompl)
        {
            var Corte = new Cortes(Resposta);
            string redirect = Corte.ExtraiDado2("Location:", "\r\n", false).Replace("http://" + Endereco + ":" + Porta, "");


            if (getEndCompl)
            {
                // From "/a.aspx?x=1" this keeps "x=1"; with no '?', IndexOf gives -1, the start
                // index is 0, and the whole redirect is kept.
                EnderecoCompl = redirect.Substring(redirect.IndexOf("?") + 1);
                log.Write("ENDCOMPL: " + EnderecoCompl);
            }

            return redirect;
        }

    }
}
