/*
 * Checks the support classes one at a time, without running the loops: settings saved encrypted
 * and read back, the log file and the screen that shows it, the split of a SAT reply, the HTTP
 * client against a local socket server, and the text and number helpers. All but the last run in
 * an empty, uninstalled PastaPrograma, so settings and logs are written under a temporary root.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CentralSAT.Suporte;
using Xunit;

namespace BrilaNex.Tests
{
    [Collection("Programa")]
    public class SuporteTests
    {
        [Fact]
        public void ParametrosSalvosComTdesSaoLidosDeVolta()
        {
            using (new PastaPrograma())
            {
                Parametros.EnderecoBanco = "127.0.0.1";
                Parametros.UsuarioBanco = "BRILANEX";
                Parametros.SenhaBanco = "s3nh@";
                Parametros.InicialBanco = "/dados/brilanex.fdb";
                Parametros.IdEmpresa = 7;
                Parametros.NumEquipamento = "900001";
                Parametros.TipoSistema = 1;
                Parametros.TipoBanco = 1;
                Assert.True(Parametros.SalvarParametros());
                // The running program keeps the plain values: its connections use them, and a
                // second save encrypts them once more, not twice.
                Assert.Equal("s3nh@", Parametros.SenhaBanco);
                Assert.True(Parametros.SalvarParametros());

                string gravado = File.ReadAllText(Parametros.EnderecoParam);
                // The saved file flags itself as encrypted and holds neither the password nor the
                // user as plain text.
                Assert.Contains("[Criptografado]True[/Criptografado]", gravado);
                Assert.DoesNotContain("s3nh@", gravado);
                Assert.DoesNotContain("BRILANEX", gravado);

                // The values are cleared before new Parametros() so that the checks show them
                // coming back from the file; NumEquipamento is not cleared, so its check only
                // shows it survived.
                Parametros.SenhaBanco = Parametros.UsuarioBanco = Parametros.EnderecoBanco = Parametros.InicialBanco = null;
                Parametros.IdEmpresa = 0;
                new Parametros();

                Assert.Equal("s3nh@", Parametros.SenhaBanco);
                Assert.Equal("BRILANEX", Parametros.UsuarioBanco);
                Assert.Equal("127.0.0.1", Parametros.EnderecoBanco);
                Assert.Equal("/dados/brilanex.fdb", Parametros.InicialBanco);
                Assert.Equal(7, Parametros.IdEmpresa);
                Assert.Equal("900001", Parametros.NumEquipamento);
            }
        }

        [Fact]
        public void LogFileGravaNoArquivoDoDiaQueUCLogErroLe()
        {
            using (new PastaPrograma())
            {
                var log = new LogFile(Parametros.EnderecoLog);
                log.Write("DESCARTADA");
                // LimparLog drops what was written before it, so only the second line may reach
                // the screen.
                log.LimparLog();
                // The exception's message is written after the text, joined by a dash.
                log.Write("LINHA GRAVADA", new InvalidOperationException("motivo"));
                log.Fechar();

                var tela = new BrilaNex.Interface.UCLogErro();
                var cultura = Thread.CurrentThread.CurrentCulture;
                // GetConteudoLog runs under en-US, and the previous culture is restored even if it
                // throws; Avisos answers any box it shows.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                try
                {
                    using (new Avisos()) tela.GetConteudoLog();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = cultura;
                }
                // The log text box is looked up by control name, searching child controls too.
                string texto = ((System.Windows.Forms.TextBox)tela.Controls.Find("TxtExecucao", true)[0]).Text;
                Assert.Contains("LINHA GRAVADA - motivo", texto);
                Assert.DoesNotContain("DESCARTADA", texto);
            }
        }

        [Fact]
        public void RespostaDoSatSeparaOsDadosDaMensagemSefaz()
        {
            using (new PastaPrograma())
            {
                var retorno = new CentralSAT.SAT.RetornoSAT();
                // The reply is split on the pipe: the sixth field is the SEFAZ message, and each
                // field after it is wrapped in angle brackets and appended, so dado1|dado2 gives
                // <dado1><dado2>.
                Assert.True(retorno.DecodificaRetorno("123456|06000|0000|Emitido com sucesso|1234|Mensagem da SEFAZ|dado1|dado2", new LogFile(Parametros.EnderecoLog)));
                Assert.Equal("Mensagem da SEFAZ", retorno.MensagemSEFAZ);
                Assert.Equal("<dado1><dado2>", retorno.DadosComplementares);
            }
        }

        /// <summary>
        /// A chunked HTTP reply from a local server: the chunk-size lines leave the text whatever
        /// their size, and a cookie set twice keeps its last value beside the others.
        /// </summary>
        [Fact]
        public void ConexaoTiraOsTamanhosDosPedacosEGuardaOsCookies()
        {
            using (new PastaPrograma())
            {
                // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
                var servidor = new TcpListener(IPAddress.Loopback, 0);
                servidor.Start();
                var atende = new Thread(() =>
                {
                    using (var cliente = servidor.AcceptTcpClient())
                    {
                        var fluxo = cliente.GetStream();
                        // One read takes the request before the reply is sent.
                        fluxo.Read(new byte[1024], 0, 1024);
                        // Chunks of 5, 2 and 7 bytes, <html, >x and </html>, end with a zero-size
                        // chunk, and their bodies joined give <html>x</html>; cookie a is set to 1
                        // and later to 3.
                        byte[] resposta = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nSet-Cookie: a=1; path=/\r\nSet-Cookie: b=2; path=/\r\n" +
                            "Set-Cookie: a=3; path=/\r\nTransfer-Encoding: chunked\r\n\r\n5\r\n<html\r\n2\r\n>x\r\n7\r\n</html>\r\n0\r\n\r\n");
                        fluxo.Write(resposta, 0, resposta.Length);
                        // The socket stays open briefly so the client can read the whole reply
                        // before it closes.
                        Thread.Sleep(500);
                    }
                });
                atende.Start();
                try
                {
                    var conexao = new ConexaoBase("127.0.0.1", ((IPEndPoint)servidor.LocalEndpoint).Port) { log = new LogFile(Parametros.EnderecoLog), useGZIP = true };
                    conexao.CnxExecutaConexao("GET / HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                    Assert.Contains("<html>x</html>", conexao.Resposta);
                    conexao.DefineCookie(false);
                    // Cookie a, set a second time, moves behind b with its new value.
                    Assert.Equal("b=2; a=3; ", conexao.Cookie);
                }
                finally
                {
                    // Joining first lets the server thread finish before the listener stops.
                    atende.Join();
                    servidor.Stop();
                }
            }
        }

        [Fact]
        public void FuncoesConvertemDBNullEDinheiroPtBr()
        {
            var cultura = Thread.CurrentThread.CurrentCulture;
            // Runs under pt-BR, where the comma is the decimal separator, and restores the culture
            // afterwards.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Assert.Equal("", Funcoes.GetValueString(DBNull.Value));
                Assert.Equal(0m, Funcoes.GetValueDecimal(DBNull.Value));
                Assert.Equal(0, Funcoes.GetValueInt(""));
                Assert.Equal(14400000, Funcoes.GetValueInt("14400000"));
                // Money gets two decimals: 5,3 becomes 5,30, and an empty string becomes 0,00.
                Assert.Equal("5,30", Funcoes.FormataDinheiro("5,3"));
                Assert.Equal(1234.5m, Convert.ToDecimal(Funcoes.FormataDinheiro("1234,5")));
                Assert.Equal("0,00", Funcoes.FormataDinheiro(""));
                Assert.Equal("Envio Cupom", Funcoes.ConverteTexto("ENVIO CUPOM"));
                // A yyyyMMdd date and an HHmmss time become dd/MM/yyyy HH:mm:ss.
                Assert.Equal("13/12/2026 20:30:05", Funcoes.FormataDataHoraSat("20261213", "203005"));
                // Fourteen digits get the CNPJ mask 00.000.000/0000-00.
                Assert.Equal("11.111.111/1111-11", Funcoes.FormataCpfCnpj("11111111111111"));
                // An object encoded to JSON and decoded again comes back as a dynamic with the
                // same property values, and an empty string decodes to null.
                dynamic json = Funcoes.DecodeJSON(Funcoes.EncodeJSON(new { NumeroAtivacao = "12345678", UF = 35 }));
                Assert.Equal("12345678", (string)json.NumeroAtivacao);
                Assert.Null(Funcoes.DecodeJSON(""));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }
    }
}
