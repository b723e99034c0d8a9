/*
 * Client for the web API, with two independent ways of sending a request. ExecutaConsulta<T> posts
 * an object as JSON to the fiscal sat route under Parametros.EnderecoAPI and reads the reply back
 * into the same type. On a 404 or 407 it sets Parametros.FalhaConexaoWebApi, shows a message and
 * opens the settings form. ExecutaConsulta0 posts the form fields gathered by AddParametros plus
 * the token, keeps the reply text for GetResposta, and reports failure through its return value
 * and falhou. Fields build up across AddParametros calls and are cleared after every
 * ExecutaConsulta0 call, so they must be added just before it.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Net;
using System.Net.Http.Headers;
using System.IO;
using System.Net.Http;
using System.Net.Http.Formatting;
using CentralSAT.Suporte;
using CentralSAT.Interface;
using System.Windows.Forms;

/// <summary>
/// Dispositivo para conexão com a API IxviniaWeb
/// </summary>

namespace CentralSAT.DataBase.IxviniaWeb
{
    public class FactoryAPI
    {
        /// <summary>
        /// Created by ParseQueryString on an empty string, so its ToString encodes the pairs as
        /// key=value&amp;key=value with URL escaping.
        /// </summary>
        private NameValueCollection outgoingQueryString;
        /// <summary>
        /// Holds the same pairs as outgoingQueryString. Its Add throws on a repeated key, so each
        /// key, Token included, may be added only once per request.
        /// </summary>
        private Dictionary<string, string> param;
        /// <summary>
        /// Encoded body text, rebuilt on every AddParametros call. LimpaParametros does not reset
        /// it.
        /// </summary>
        private string postData;
        /// <summary>
        /// Decoded reply of the last ExecutaConsulta0 that read a response. A failed call leaves it
        /// unchanged.
        /// </summary>
        private string Resposta;

        private LogFile log;
        /// <summary>
        /// ExecutaConsulta0 sets this to false when it starts and to true only when it catches an
        /// exception.
        /// </summary>
        public bool falhou;

        public FactoryAPI(LogFile log)
        {
            this.param = new Dictionary<string, string>();
            this.log = log;
            this.falhou = false;

            outgoingQueryString = HttpUtility.ParseQueryString(String.Empty);
        }

        /// <summary>
        /// Returns the deserialized reply on success. On 404 and 407 it shows a dialog and returns
        /// the Envio passed in, and any other non-success status also returns it unchanged. Every
        /// exception, including the one raised on 500, is logged and replaced by a single generic
        /// exception, so callers never see the original type.
        /// </summary>
        public T ExecutaConsulta<T>(string metodo, T Envio)
        {
            try
            {
                HttpClient client = new HttpClient();
                // With base address B and metodo X the request goes to
                // B/Api/Fiscal/api/fiscal/sat/X. A trailing slash on B would give a double slash.
                string URL = Parametros.EnderecoAPI + "/Api/Fiscal/api/fiscal/sat/" + metodo;

                client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));


                HttpContent conteudo = CreateHttpRequestMessage(Envio);

                // .Result blocks the calling thread until the post completes. An HTTP error comes
                // back as a status code, while a connection failure throws and goes to the catch.
                HttpResponseMessage response = client.PostAsync(URL, conteudo).Result;
                
                if (response.IsSuccessStatusCode)
                {
                    Envio = response.Content.ReadAsAsync<T>().Result;
                    response.EnsureSuccessStatusCode();
                    return Envio;
                }

                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    Parametros.FalhaConexaoWebApi = true;
                    Parametros.MensagemFalhaConexaoWebApi = "O endereço de acesso ao Ixvinia Web pode não estar certo!\r\nVerifique: " + Parametros.EnderecoAPI + "\r\n\r\nApós alterar o endereço no arquivo de parametros, reinicie o CentralSAT";
                    // The message has a single OK button; when the answer is OK the settings form
                    // is opened so the address can be corrected.
                    DialogResult msgOK = JanelaPrincipal.Executa(() => MessageBox.Show(Parametros.MensagemFalhaConexaoWebApi, "Atenção - Ixvinia WEB", MessageBoxButtons.OK, MessageBoxIcon.Hand));
                    if (msgOK == DialogResult.OK)
                    {
                        FormConfiguracoes config = new Interface.FormConfiguracoes();
                        JanelaPrincipal.Executa(() => config.ShowDialog());
                    }
                }
                else if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    Parametros.FalhaConexaoWebApi = true;
                    // Handled like the 404 branch, but the message shows the token from
                    // Parametros.TokenAcessoSAT so it can be compared with the one registered on
                    // the server.
                    Parametros.MensagemFalhaConexaoWebApi = "Você não possui autorização para acessar o IXVINIA Web\r\n\r\nVerifique o Token de acesso e atualize nas configuraçãos do IXVINIA WEB\r\n\r\nToken: " + Parametros.TokenAcessoSAT + "\r\n\r\nApós Cadastrar o Token correto no Ixvinia WEB, reinicie o CentralSAT";
                    DialogResult msgOK = JanelaPrincipal.Executa(() => MessageBox.Show(Parametros.MensagemFalhaConexaoWebApi, "Atenção - Ixvinia WEB", MessageBoxButtons.OK, MessageBoxIcon.Hand));
                    if (msgOK == DialogResult.OK)
                    {
                        FormConfiguracoes config = new Interface.FormConfiguracoes();
                        JanelaPrincipal.Executa(() => config.ShowDialog());
                    }
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // The 500 body is read as T and its Retorno.Mensagem is reached through
                    // dynamic, so T needs a Retorno with a Mensagem member or a binder error is
                    // raised. Either way EnsureSuccessStatusCode then throws, and the caller gets
                    // the generic exception.
                    Envio = response.Content.ReadAsAsync<T>().Result;
                    JanelaPrincipal.Executa(() => MessageBox.Show(((dynamic)Envio).Retorno.Mensagem, "Atenção - Ixvinia WEB", MessageBoxButtons.OK, MessageBoxIcon.Hand));
                    response.EnsureSuccessStatusCode();
                }
                return Envio;
            }
            catch (Exception ex)
            {
                log.Write("Falha [FactoryAPI.executaConsulta]", ex);
                throw new Exception("Falha na comunicação com o serviço IxviniaWeb API, verifique se o serviço esta ativo e se o endereço de conexão esta correto");
            }
        }

        /// <summary>
        /// ObjectContent with JsonMediaTypeFormatter serializes the value as JSON when the request
        /// is sent, with Content-Type application/json.
        /// </summary>
        private HttpContent CreateHttpRequestMessage<T>(T data)
        {
            MediaTypeHeaderValue mediaHeader = new MediaTypeHeaderValue("application/json");
            JsonMediaTypeFormatter jsonFormator = new JsonMediaTypeFormatter();

            HttpContent conteudo = new ObjectContent<T>(data, jsonFormator, mediaHeader);

            return conteudo;
        }


        /// <summary>
        /// Posts to EnderecoAPI followed directly by metodo, without the fiscal route used above.
        /// Returns true only after a response body was read. An error status makes GetResponse
        /// throw a WebException; that and any other exception is logged, sets falhou and gives
        /// false. Parameters are cleared whether or not the call succeeds.
        /// </summary>
        public bool ExecutaConsulta0(string metodo)
        {
            falhou = false;
            bool resposta = false;
            try
            {
                System.Net.WebResponse response = null;
                System.Net.HttpWebRequest wrpedido =
                    (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Parametros.EnderecoAPI + metodo);
                wrpedido.Method = "POST";

                // The token is added last, so after an earlier AddParametros("Id", "5") postData
                // reads Id=5&Token= followed by the encoded token.
                AddParametros("Token", Parametros.TokenAcessoSAT);

                // ContentLength must be the UTF-8 byte count, which is larger than the character
                // count for accented text.
                byte[] byte1 = System.Text.Encoding.UTF8.GetBytes(postData);

                wrpedido.ContentType = "application/x-www-form-urlencoded";
                wrpedido.ContentLength = byte1.Length;

                // The whole body is written and the stream closed before GetResponse is called.
                System.IO.Stream os = wrpedido.GetRequestStream();
                os.Write(byte1, 0, byte1.Length);
                os.Close();
                response = wrpedido.GetResponse();

                MemoryStream memstream = new MemoryStream();

                if (response != null)
                {
                    System.IO.Stream sr = response.GetResponseStream();
                    int test = 1024;
                    byte[] buffer = new Byte[test];
                    int index = 0, bytesread = 0;

                    // test never changes, so the loop ends only through the break, at end of
                    // stream. A read error is a failure: it reaches the outer catch, so a partial
                    // body is not taken as the reply.
                    while (test > 0)
                    {
                        bytesread = sr.Read(buffer, 0, test);
                        if (bytesread <= 0)
                            break;

                        index += bytesread;
                        memstream.Write(buffer, 0, bytesread);
                    }

                    // memstream's internal buffer can be longer than the bytes written. Copying
                    // exactly index bytes into a stream created with capacity index leaves a
                    // buffer of that length, so GetString decodes only the reply. For example, a
                    // 1500-byte reply gives a 1500-byte buffer, and an empty reply gives "".
                    var outstream = new MemoryStream(index);
                    outstream.Write(memstream.GetBuffer(), 0, index);
                    byte[] bufTotal = outstream.GetBuffer();

                    Resposta = System.Text.Encoding.UTF8.GetString(bufTotal);
                    resposta = true;
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                falhou = true;
                log.Write("FALHA [FactoryAPI.executaConsulta]: ", ex);
            }
            LimpaParametros();
            return resposta;
        }

        /// <summary>
        /// Each call re-encodes the whole collection into postData.
        /// </summary>
        public void AddParametros(string chave, string valor)
        {
            outgoingQueryString.Add(chave, valor);
            postData = outgoingQueryString.ToString();

            param.Add(chave, valor);
        }

        /// <summary>
        /// Clears both collections but not postData, which the next AddParametros rebuilds.
        /// </summary>
        public void LimpaParametros()
        {
            outgoingQueryString.Clear();
            param.Clear();
        }

        /// <summary>
        /// Returns null until an ExecutaConsulta0 call has read a response.
        /// </summary>
        public string GetResposta()
        {
            return this.Resposta;
        }
    }
}
