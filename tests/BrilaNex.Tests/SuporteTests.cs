using System;
using System.Globalization;
using System.IO;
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

                string gravado = File.ReadAllText(Parametros.EnderecoParam);
                Assert.Contains("[Criptografado]True[/Criptografado]", gravado);
                Assert.DoesNotContain("s3nh@", gravado);
                Assert.DoesNotContain("BRILANEX", gravado);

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
                log.LimparLog();
                log.Write("LINHA GRAVADA", new InvalidOperationException("motivo"));
                log.Fechar();

                var tela = new BrilaNex.Interface.UCLogErro();
                tela.GetConteudoLog();
                string texto = ((System.Windows.Forms.TextBox)tela.Controls.Find("TxtExecucao", true)[0]).Text;
                Assert.Contains("LINHA GRAVADA - motivo", texto);
                Assert.DoesNotContain("DESCARTADA", texto);
            }
        }

        [Fact]
        public void FuncoesConvertemDBNullEDinheiroPtBr()
        {
            var cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Assert.Equal("", Funcoes.GetValueString(DBNull.Value));
                Assert.Equal(0m, Funcoes.GetValueDecimal(DBNull.Value));
                Assert.Equal(0, Funcoes.GetValueInt(""));
                Assert.Equal(14400000, Funcoes.GetValueInt("14400000"));
                Assert.Equal("5,30", Funcoes.FormataDinheiro("5,3"));
                Assert.Equal(1234.5m, Convert.ToDecimal(Funcoes.FormataDinheiro("1234,5")));
                Assert.Equal("0,00", Funcoes.FormataDinheiro(""));
                Assert.Equal("Envio Cupom", Funcoes.ConverteTexto("ENVIO CUPOM"));
                Assert.Equal("13/12/2026 20:30:05", Funcoes.FormataDataHoraSat("20261213", "203005"));
                Assert.Equal("11.111.111/1111-11", Funcoes.FormataCpfCnpj("11111111111111"));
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
