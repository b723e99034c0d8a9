/*
 * Runs sales end to end on an installed PastaPrograma: rows are queued or edited, the ERP pass
 * (GerenteEtapasInter) and the SAT pass (GerenteEtapasSAT) are run, and then SatTransacoes,
 * NotasFiscais, the printed spool and the logs are checked. RodaLoops and Espera are shared with
 * TelasTests; RodaLoops drives both passes, and Espera polls while pumping window messages. The
 * last test builds a SatModel in memory and checks the XML from SatXML against VerificadorXML,
 * with no folder involved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using BrilaNex.SatFrame;
using CentralSAT;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using Xunit;

namespace BrilaNex.Tests
{
    [Collection("Programa")]
    public class VendaTests
    {
        /// <summary>
        /// The ERP pass waits on the SAT queue, so it runs aside while the SAT pass is repeated,
        /// as the two loops of FormBrilaNex do.
        /// </summary>
        internal static void RodaLoops(Func<bool> pronto, int segundos = 90)
        {
            // The ERP pass starts once on a pool thread; the SAT pass is repeated on this thread
            // every 300 ms so the queue the ERP pass waits on keeps draining.
            var inter = Task.Run(() => new GerenteEtapasInter(1).AguardaTimer());
            var sat = new GerenteEtapasSAT(1);
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            // Short-circuit order means pronto is only evaluated after the ERP pass has finished.
            // Running out of time ends the loop silently, with the ERP task possibly still
            // running, so callers assert on the state themselves.
            while (!(inter.IsCompleted && pronto()) && DateTime.Now < limite)
            {
                sat.AguardaTimer();
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Pumps this thread's messages while it waits: the windows that a loop opens are shown
        /// by the main window's thread, which in a test is the test's own.
        /// </summary>
        internal static bool Espera(Func<bool> condicao, int segundos = 20)
        {
            // Polls every 100 ms; e.g. with the default of 20 seconds, the condition is checked
            // about 200 times.
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicao() && DateTime.Now < limite)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(100);
            }
            // Evaluated once more after the loop, so a condition that turns true at the deadline
            // still counts; conditions are therefore called repeatedly and should have no side
            // effects.
            return condicao();
        }

        [Fact]
        public void VendaPendenteViraCupomImpressoENotaAtualizada()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                // Waits until exactly one sale has status 2.
                RodaLoops(() => PastaPrograma.Consulta("select 1 from SatTransacoes where Operacao = 1 and Status = 2").Rows.Count == 1);

                DataRow venda = PastaPrograma.Consulta("select Status, NumeroCupom, CodigoRetorno, XmlResposta from SatTransacoes where Operacao = 1 and CodControle = '1001'").Rows[0];
                Assert.Equal(2, Convert.ToInt32(venda["Status"]));
                Assert.Equal("06000", venda["CodigoRetorno"]);
                // The sale's receipt number 1 appears on the note zero-padded to six digits,
                // "000001".
                Assert.Equal(1, Convert.ToInt32(venda["NumeroCupom"]));
                Assert.Contains("<vCFe>24.16</vCFe>", (string)venda["XmlResposta"]);

                DataRow nota = PastaPrograma.Consulta("select StatusImpCupom, NumCupom, ChaveAcessoSat, Especie from NotasFiscais where CodControle = '1001'").Rows[0];
                Assert.Equal(1, Convert.ToInt32(nota["StatusImpCupom"]));
                Assert.Equal("000001", nota["NumCupom"]);
                // The access key has 44 digits: "35" followed by 42 more.
                Assert.Matches("^35\\d{42}$", (string)nota["ChaveAcessoSat"]);
                Assert.Equal("SAT", nota["Especie"]);

                Assert.True(Espera(() => pasta.Impressao().Contains("Refrigerante lata")), "receipt not printed");
                string cupom = pasta.Impressao();
                // Spool lines are cells separated by " | "; here 2 units at 5,33 make 10,66.
                Assert.Contains("Parafuso sextavado | 2 | PC | + | 5,33 | 10,66", cupom);
                Assert.Contains("| 24,16 |", cupom);
                Assert.Equal(EnumStatusTeste.Sucesso, TesteFimAFim.Status);
            }
        }

        /// <summary>
        /// Invoice 1002 with a delivery address without city, a discount, stored expenses and a
        /// total one cent above its unit price times its quantity.
        /// </summary>
        [Fact]
        public void VendaComEntregaDescontoEDespesasLevaOsValoresAoCupom()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                // Status 2 takes 1001 out of the queue, so the single Operacao 1 row read below
                // belongs to 1002.
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 2 where CodControle = '1001'");
                PastaPrograma.Comando("update NotasFiscais set ValorDespesas = 1.00 where CodControle = '1002'");
                PastaPrograma.Comando("update MovEstoque set ValorTotal = 53.31 where NumLancamento = 3");
                PastaPrograma.Comando("update MovEstoqueImposto set ValorDespesas = 1.00, ValorDesconto = 0.30 where NumLancamento = 3");
                // A delivery address whose city is NULL.
                PastaPrograma.Comando("insert into Pedidos values (1, 2, '1002', 'Rua Entrega 5', 'Vila Nova', NULL)");
                RodaLoops(() => PastaPrograma.Consulta("select 1 from SatTransacoes where Operacao = 1 and Status = 2").Rows.Count == 1);

                string envio = (string)PastaPrograma.Consulta("select XmlRequisicao from SatTransacoes where Operacao = 1").Rows[0][0];
                // vOutro is 1.00 of expenses plus the 0.01 by which the stored total 53.31 exceeds
                // the unit price times the quantity.
                Assert.Contains("<vDesc>0.30</vDesc><vOutro>1.01</vOutro>", envio);
                Assert.Contains("<vItem12741>16.77</vItem12741>", envio);
                Assert.Contains("<xBairro>Vila Nova</xBairro><xMun>Sertaozinho</xMun><UF>SP</UF>", envio);
                Assert.True(Espera(() => pasta.Impressao().Contains("Parafuso")), "receipt not printed");
                // Gross 53,30 (53,31 minus that cent), then 53,30 - 0,30 + 1,01 = 54,01, discount
                // 0,30 and other 1,01.
                Assert.Contains("| 53,30 | 54,01 | 0,30 | 1,01 |", pasta.Impressao());
            }
        }

        [Fact]
        public void TesteFimAFimComErroBloqueiaEmissao()
        {
            using (new PastaPrograma(instalada: true))
            {
                // A failed end-to-end test (operation 13, status 3) and a pending sale for 1001.
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, IdEmpresa, NumEquipamento, DataHoraCadastro, CodigoRetorno) " +
                                      "values ('', 13, 3, 1, '900001', current_timestamp, '09099')");
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, IdEmpresa, NumEquipamento, DataHoraCadastro) " +
                                      "values ('<CFe/>', 1, 0, '1001', 1, '900001', current_timestamp)");
                TesteFimAFim.Status = EnumStatusTeste.Erro;

                var sat = new GerenteEtapasSAT(1);
                // The first pass sets the block; the second must leave the sale at status 0 and
                // log why.
                sat.AguardaTimer();
                Assert.True(TesteFimAFim.SatBloqueado);
                sat.AguardaTimer();

                Assert.Equal(0, Convert.ToInt32(PastaPrograma.Consulta("select Status from SatTransacoes where Operacao = 1").Rows[0][0]));
                Assert.Contains("Sat Bloqueado por falta de Teste Fim A Fim", ObLogExecucao.GetMessage());
            }
        }

        [Fact]
        public void CodigoDeAtivacaoErradoRecusaOStatusEVendaNaoESeguida()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, IdEmpresa, NumEquipamento, DataHoraCadastro) " +
                                      "values ('', 13, 2, 1, '900001', current_timestamp)");
                var sat = new GerenteEtapasSAT(1);
                // The first pass consumes the successful operation-13 row, so emission is not
                // blocked and the refusal later comes only from the activation code.
                sat.AguardaTimer();
                Assert.Equal(EnumStatusTeste.Sucesso, TesteFimAFim.Status);
                PastaPrograma.Comando("insert into SatTransacoes (XmlRequisicao, Operacao, Status, CodControle, IdEmpresa, NumEquipamento, DataHoraCadastro) " +
                                      "values ('<CFe/>', 1, 0, '1001', 1, '900001', current_timestamp)");

                string codigo = Parametros.ConfiguracaoSAT.NumeroAtivacao;
                // Static setting, restored in finally.
                Parametros.ConfiguracaoSAT.NumeroAtivacao = "00000000";
                try
                {
                    using (var avisos = new Avisos())
                    {
                        sat.AguardaTimer();
                        Assert.Contains(avisos.Textos, t => t.Contains("Código de ativação inválido"));
                    }
                }
                finally
                {
                    Parametros.ConfiguracaoSAT.NumeroAtivacao = codigo;
                }
                Assert.Equal(0, Convert.ToInt32(PastaPrograma.Consulta("select Status from SatTransacoes where Operacao = 1").Rows[0][0]));
                // sat_log.txt in Bin never records EnviarDadosVenda, so the sale was not sent.
                Assert.DoesNotContain("EnviarDadosVenda", System.IO.File.ReadAllText(System.IO.Path.Combine(pasta.Bin, "sat_log.txt")));
            }
        }

        /// <summary>
        /// Version-008 model with one item or none; the item's ValorDesconto of 0.66 is what shows
        /// up as vDesc.
        /// </summary>
        private static SatModel Venda(bool comItens)
        {
            return new SatModel(EnumVersaoSat.Versao008)
            {
                IdentificacaoEValoresSat = new IdentificacaoValoresSat { CnpjEmpresaDesenvolvedora = "00000000000000", AssinaturaAplicativoComercial = "SGR-SAT", NumeroCaixa = "001" },
                InfoEmitente = new InfoEmitente { NumCpfCnpj = "11111111111111", NumInscricaoEstadual = "000052619494", RateioDescontoIssqn = "N", CodigoRegimeTributario = "3" },
                InfoDestinatario = new InfoDestinatario { NumCpfCnpj = "12345678000195", RazaoSocial = "Cliente", TipoPessoa = "J" },
                ItensSat = comItens
                    ? new List<InfoItem> { new InfoItem { CodProduto = "6002", Descricao = "Parafuso", Ncm = "73182200", Cfop = "5102", UnidadeVenda = "PC",
                        QuantAtendida = 2, ValorLiquido = 5.33m, RegraCalculo = "A", ValorDesconto = 0.66m, CstICMS = "00", AliqICMS = 18, CstPIS = "01",
                        ValorBasePis = 10, AliqPIS = 0.0065m, CstCOFINS = "49" } }
                    : new List<InfoItem>(),
                PagamentosSat = new List<PagamentosSat> { new PagamentosSat { CodMeioPagto = "01", Valor = 10 } },
                Total = new Total { vAcresSubtot = 1.5m },
                InformacoesAdicionais = "Obrigado"
            };
        }

        [Fact]
        public void EsquemaAceitaVendaDoSatXmlERecusaVendaSemItens()
        {
            string boa = new SatXML(Venda(true)).GetXML();
            Assert.Contains("<vDesc>0.66</vDesc>", boa);
            Assert.Contains("<CNPJ>12345678000195</CNPJ>", boa);
            var verificador = new VerificadorXML();
            // VerificarXMLEnvio returns false for XML that passes; MsgFalhaValidacao is passed as
            // the failure message for diagnosis.
            Assert.False(verificador.VerificarXMLEnvio(boa), verificador.MsgFalhaValidacao);

            var semItens = new VerificadorXML();
            // With no items it returns true, and the message names the missing det element.
            Assert.True(semItens.VerificarXMLEnvio(new SatXML(Venda(false)).GetXML()));
            Assert.Contains("det", semItens.MsgFalhaValidacao);
            // The same verifier, checked again with good XML, returns false, so an earlier failure
            // does not carry over.
            Assert.False(semItens.VerificarXMLEnvio(boa), semItens.MsgFalhaValidacao);
        }
    }
}
