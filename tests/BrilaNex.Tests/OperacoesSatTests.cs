using System;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrilaNex.Interface;
using CentralSAT;
using Xunit;

namespace BrilaNex.Tests
{
    [Collection("Programa")]
    public class OperacoesSatTests
    {
        private static void Enfileira(int operacao, string xml)
        {
            // Each row starts at Status 0 for company 1 and device 900001, and the XML goes into
            // the SQL text as given.
            PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, IdEmpresa, NumEquipamento, DataHoraCadastro) " +
                                  "values ('" + xml + "', " + operacao + ", 0, 1, '900001', current_timestamp)");
        }

        /// <summary>
        /// Each test queues one row per operation, so the first row is the one it queued.
        /// </summary>
        private static DataRow Linha(int operacao) =>
            PastaPrograma.Consulta("select Status, CodigoRetorno, MensagemRetorno from SatTransacoes where Operacao = " + operacao).Rows[0];

        /// <summary>
        /// The first pass runs the end-to-end test the loop queues; the second the queued
        /// operations.
        /// </summary>
        private static void DuasPassagens()
        {
            var sat = new GerenteEtapasSAT(1);
            sat.AguardaTimer();
            sat.AguardaTimer();
        }

        [Fact]
        public void OperacoesEnfileiradasChegamAoSatEGuardamOCodigo()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                // Operations 3, 8 and 7, the last with session number 123456, are answered with
                // 10000, 16000 and 11000.
                Enfileira(3, "");
                Enfileira(8, "");
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, IdEmpresa, NumEquipamento, DataHoraCadastro, NumeroSessao) " +
                                      "values ('', 7, 0, 1, '900001', current_timestamp, 123456)");
                DuasPassagens();

                Assert.Equal(2, Convert.ToInt32(Linha(3)["Status"]));
                Assert.Equal("10000", Linha(3)["CodigoRetorno"]);
                Assert.Equal(2, Convert.ToInt32(Linha(8)["Status"]));
                Assert.Equal("16000", Linha(8)["CodigoRetorno"]);
                Assert.Contains("bloqueado=1", System.IO.File.ReadAllText(System.IO.Path.Combine(pasta.Bin, "sat_estado.txt")));
                Assert.Equal("11000", Linha(7)["CodigoRetorno"]);
                Assert.Contains("ConsultarNumeroSessao 123456", System.IO.File.ReadAllText(System.IO.Path.Combine(pasta.Bin, "sat_log.txt")));
            }
        }

        [Fact]
        public void TrocaDeCodigoComConfirmacaoDiferenteFicaComFalha()
        {
            using (new PastaPrograma(instalada: true))
            {
                // The new code and its confirmation differ in the last digit, so the operation
                // ends at Status 3 with 18099, which is also shown in a message box.
                Enfileira(12, "<NovoCodigo>87654321</NovoCodigo><ConfNovoCodigo>87654320</ConfNovoCodigo><Opcao>1</Opcao>");
                using (var avisos = new Avisos())
                {
                    DuasPassagens();
                    Assert.Contains(avisos.Textos, t => t.Contains("18099"));
                }
                Assert.Equal(3, Convert.ToInt32(Linha(12)["Status"]));
                Assert.Equal("18099", Linha(12)["CodigoRetorno"]);
            }
        }

        [Fact]
        public void ConfiguracaoDeRedeComIpFixoEnviadaPelaTela()
        {
            using (new PastaPrograma(instalada: true))
            {
                // A first pass runs before the screen is built, as in DuasPassagens.
                new GerenteEtapasSAT(1).AguardaTimer();
                var tela = new UCConfiguracaoSAT();
                // The controls are private fields, so they are reached by reflection.
                T Campo<T>(string nome) => (T)typeof(UCConfiguracaoSAT).GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tela);
                Campo<ComboBox>("CbxInterface").SelectedIndex = 1;
                Campo<MaskedTextBox>("MtxIP").Text = "192.168.  0. 10";
                Campo<MaskedTextBox>("MtxMascaraRede").Text = "255.255.255.  0";

                bool fim = false;
                // The click returns only once queued operation 4 has an answer, so SAT passes run
                // on another thread every 500 ms until fim is set after it.
                var sat = new Thread(() => { while (!fim) { new GerenteEtapasSAT(1).AguardaTimer(); Thread.Sleep(500); } });
                sat.Start();
                using (var avisos = new Avisos())
                {
                    Campo<Button>("BtnEnviar").PerformClick();
                    fim = true;
                    sat.Join();
                    Assert.Contains(avisos.Textos, t => t.Contains("SUCESSO") && t.Contains("12000"));
                }
                Assert.Contains("SUCESSO NA OPERAÇÃO", Campo<TextBox>("TxtStatus").Text);
                DataRow rede = PastaPrograma.Consulta("select Status, CodigoRetorno, XmlRequisicao from SatTransacoes where Operacao = 4").Rows[0];
                Assert.Equal(2, Convert.ToInt32(rede["Status"]));
                // Interface index 1 is sent as tipoLan IP FIXO.
                Assert.Contains("<tipoLan>IP FIXO</tipoLan>", (string)rede["XmlRequisicao"]);
                Assert.Contains("<lanIP>192.168.0.10</lanIP>", (string)rede["XmlRequisicao"]);
            }
        }
    }
}
