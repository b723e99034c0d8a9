/*
 * Runs the program in web mode and waits until one SatTransacoes row has Operacao 1 and Status 2.
 * It then checks the stored coupon, the invoice status and the printed receipt for invoice 2001.
 * Next it assigns printer Caixa1 to user 2 through the printer settings screen and confirms that a
 * reprint goes there.
 */
using System;
using System.Data;
using System.Drawing;
using BrilaNex.Interface;
using Xunit;

namespace BrilaNex.Tests
{
    /// <summary>
    /// xUnit does not run tests in the same collection in parallel, so this test never overlaps
    /// others in "Programa".
    /// </summary>
    [Collection("Programa")]
    public class WebTests
    {
        /// <summary>
        /// Web mode (TipoSistema 2) through the Ixvinia Web stand-in: the main window in web
        /// colours and a pending web invoice issued, stored and printed.
        /// </summary>
        [Fact]
        public void ModoWebAbreEEmiteONotaPendente()
        {
            using (var pasta = new PastaPrograma(instalada: true, web: true))
            {
                var principal = (UCPrincipal)new FormBrilaNex().Controls[0];
                Assert.Equal("Log de Execução: Ixvinia Web", principal.LblTituloLog.Text);
                Assert.Equal(SystemColors.ActiveCaption, principal.BackColor);

                // The later asserts read rows that exist only after this condition holds.
                VendaTests.RodaLoops(() => PastaPrograma.Consulta("select 1 from SatTransacoes where Operacao = 1 and Status = 2").Rows.Count == 1);

                DataRow cupom = PastaPrograma.Consulta("select StatusImpCupom, NumCupom, ChaveAcesso from fiCupomFiscal where IdNotaFiscal = 2001").Rows[0];
                Assert.Equal(1, Convert.ToInt32(cupom["StatusImpCupom"]));
                Assert.Equal("000001", cupom["NumCupom"]);
                // The access key must be 44 digits: "35" followed by 42 more.
                Assert.Matches("^35\\d{42}$", (string)cupom["ChaveAcesso"]);
                Assert.Equal(4, Convert.ToInt32(PastaPrograma.Consulta("select NFEStatusNota from fiNotaFiscal where IdNotaFiscal = 2001").Rows[0][0]));
                Assert.True(VendaTests.Espera(() => pasta.Impressao().Contains("Refrigerante lata")), "receipt not printed");

                var impressoras = new UCImpressoraUsuario();
                TelasTests.Chama(impressoras, "UCConfiguracao_Load");
                // FindIndex returns -1 if user 2 is missing, which leaves the combo with no
                // selection.
                TelasTests.Campo<System.Windows.Forms.ComboBox>(impressoras, "CbxUsuario").SelectedIndex =
                    TelasTests.Campo<System.Collections.Generic.List<BrilaNex.Objetos.ObUsuario>>(impressoras, "listaUsuarios").FindIndex(u => u.IdUsuario == 2);
                // The selection handler must run before objetoAtual is edited, and BtnSalvar_Click
                // then stores the edited object.
                TelasTests.Chama(impressoras, "CbxUsuario_SelectedIndexChanged");
                TelasTests.Campo<BrilaNex.Objetos.ObSatImpressao>(impressoras, "objetoAtual").Impressora = "Caixa1";
                TelasTests.Chama(impressoras, "BtnSalvar_Click");
                Assert.Equal("Caixa1", PastaPrograma.Consulta("select Impressora from SatImpressao where CodUsuario = 2").Rows[0][0]);

                TelasTests.Reimprime("2001");
                // Output is read from the Caixa1 printer, so this passes only if the saved user
                // setting was used.
                Assert.True(VendaTests.Espera(() => pasta.Impressao("Caixa1").Contains("Refrigerante lata")), "user's printer not used");
            }
        }
    }
}
