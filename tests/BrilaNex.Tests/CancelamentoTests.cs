/*
 * Checks how the program's loops handle a cancellation request made by setting StatusImpCupom to 5
 * on an invoice in the ERP database. The device's last sale is cancelled and printed, an older one
 * fails with the SAT's code, and an invoice with no receipt records a failure and goes back to
 * issued. Each test starts from a fresh installed folder and database and reads the outcome from
 * NotasFiscais and SatTransacoes.
 */
using System;
using System.Data;
using Xunit;

namespace BrilaNex.Tests
{
    [Collection("Programa")]
    public class CancelamentoTests
    {
        /// <summary>
        /// Row count of a query, used as a yes-or-no check of a state.
        /// </summary>
        private static int Linhas(string sql) => PastaPrograma.Consulta(sql).Rows.Count;

        /// <summary>
        /// Issues 1001 and then 1002 (the newest invoice first), so 1002 is the device's last sale.
        /// </summary>
        private static void EmiteAsDuasNotas()
        {
            VendaTests.RodaLoops(() => Linhas("select 1 from NotasFiscais where CodControle = '1001' and StatusImpCupom = 1") == 1);
            VendaTests.RodaLoops(() => Linhas("select 1 from NotasFiscais where CodControle = '1002' and StatusImpCupom = 1") == 1);
            // Both sales must have reached Status 2 as Operacao 1 rows before any cancellation is
            // marked.
            Assert.Equal(2, Linhas("select 1 from SatTransacoes where Operacao = 1 and Status = 2"));
        }

        [Fact]
        public void NotaMarcadaParaCancelamentoCancelaOCupomNoSat()
        {
            using (var pasta = new PastaPrograma(instalada: true))
            {
                EmiteAsDuasNotas();
                // The access key is read before marking, since both the request and the response
                // must name it as chCanc, CFe followed by the key.
                string chave = (string)PastaPrograma.Consulta("select ChaveAcessoSat from NotasFiscais where CodControle = '1002'").Rows[0][0];
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 5 where CodControle = '1002'");

                VendaTests.RodaLoops(() => Linhas("select 1 from SatTransacoes where Operacao = 2 and Status = 2") == 1);

                DataRow canc = PastaPrograma.Consulta("select Status, CodigoRetorno, XmlRequisicao, XmlResposta from SatTransacoes where Operacao = 2").Rows[0];
                Assert.Equal("07000", canc["CodigoRetorno"]);
                Assert.Contains("chCanc=\"CFe" + chave + "\"", (string)canc["XmlRequisicao"]);
                Assert.Contains("chCanc=\"CFe" + chave + "\"", (string)canc["XmlResposta"]);
                Assert.Contains("<vCFe>53.30</vCFe>", (string)canc["XmlResposta"]);
                // A successful cancellation moves the invoice from 5 to 6.
                Assert.Equal(6, Convert.ToInt32(PastaPrograma.Consulta("select StatusImpCupom from NotasFiscais where CodControle = '1002'").Rows[0][0]));
                // The receipt is found by its text in the padrao spool file that
                // PastaPrograma.Impressao reads.
                Assert.True(VendaTests.Espera(() => pasta.Impressao().Contains("CANCELAMENTO")), "cancellation receipt not printed");
            }
        }

        [Fact]
        public void CancelamentoDeCupomQueNaoEOUltimoFicaComFalhaDoSat()
        {
            using (new PastaPrograma(instalada: true))
            {
                EmiteAsDuasNotas();
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 5 where CodControle = '1001'");

                // The refusal shows a message box; Avisos closes it and keeps its text so the code
                // can be checked.
                using (var avisos = new Avisos())
                {
                    VendaTests.RodaLoops(() => Linhas("select 1 from SatTransacoes where Operacao = 2 and Status = 3") == 1);
                    Assert.Contains(avisos.Textos, t => t.Contains("07002"));
                }

                DataRow canc = PastaPrograma.Consulta("select Status, CodigoRetorno from SatTransacoes where Operacao = 2").Rows[0];
                Assert.Equal(3, Convert.ToInt32(canc["Status"]));
                Assert.Equal("07002", canc["CodigoRetorno"]);
                // On refusal the transaction ends at Status 3 and the invoice moves from 5 to 7.
                Assert.Equal(7, Convert.ToInt32(PastaPrograma.Consulta("select StatusImpCupom from NotasFiscais where CodControle = '1001'").Rows[0][0]));
            }
        }

        [Fact]
        public void CancelamentoDeNotaSemCupomGravaFalhaEVoltaParaEmitida()
        {
            using (new PastaPrograma(instalada: true))
            {
                // No sale is issued first, so 1002 has no receipt to cancel.
                PastaPrograma.Comando("update NotasFiscais set StatusImpCupom = 5 where CodControle = '1002'");

                using (var avisos = new Avisos())
                {
                    // A single AguardaTimer call of GerenteEtapasInter, with no SAT pass, is
                    // enough to record the failure, and no connection-error box may appear.
                    new BrilaNex.GerenteEtapasInter(1).AguardaTimer();
                    Assert.Contains(avisos.Textos, t => t.Contains("FALHA ADQUIRINDO DADOS DA NOTA PARA CANCELAMENTO"));
                    Assert.DoesNotContain(avisos.Textos, t => t.Contains("Problemas de conex"));
                }

                // The failure is stored as an Operacao 2 row whose request starts with FALHA.
                Assert.Equal(1, Linhas("select 1 from SatTransacoes where Operacao = 2 and CodControle = '1002' and XmlRequisicao like '<FALHA>%'"));
                Assert.Equal((int)CentralSAT.Objetos.ObInterErp.enumInterStatusCFeNF.CFeNFEmitida,
                             Convert.ToInt32(PastaPrograma.Consulta("select StatusImpCupom from NotasFiscais where CodControle = '1002'").Rows[0][0]));
            }
        }
    }
}
