/*
 * Chooses where payment data comes from and turns a note's totals into SAT payment entries.
 * GetInstancia returns the API-backed or database-backed subclass, depending on gestor.IsWebApi.
 * GetDados stores the note, model and totals in fields and resets the payment list. It then has
 * the subclass read the receipt mode and, in detailed mode, the per-code payments. In any other
 * mode, or when the detailed lookup finds nothing, it adds one entry through GetPagamentoAVista.
 */
using CentralSAT.Objetos;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.SatFrame;
using System;
using System.Collections.Generic;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public abstract class CondPagamentoXmlFactory
    {
        protected ObGestor gestor;
        protected ObNotaFiscal obnf;
        protected SatModel satModel;
        protected Decimal ValorTotal;
        protected Decimal ValorSeguroDespesas;
        protected Decimal ValorFrete;

        public abstract Int32 GetTipoRecebimento();

        public abstract Boolean GetDetalhesRecebimento();

        public static CondPagamentoXmlFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new CondPagamentoXmlAPI(gestor);
            }
            else
            {
                return new CondPagamentoXmlDAO(gestor);
            }
        }

        public CondPagamentoXmlFactory(ObGestor gestor)
        {
            this.gestor = gestor;
        }

        public Boolean GetDados(ObNotaFiscal obnf, SatModel satModel, Decimal ValorTotal, Decimal ValorSeguroDespesas, Decimal ValorFrete)
        {

            try
            {
                // The abstract methods and GetPagamentoAVista read these fields, so they work only
                // after GetDados has set them.
                this.obnf = obnf;
                this.satModel = satModel;
                this.ValorTotal = ValorTotal;
                this.ValorSeguroDespesas = ValorSeguroDespesas;
                this.ValorFrete = ValorFrete;
                
                // Resetting the list here means a second call on the same model replaces earlier
                // payments instead of appending to them.
                this.satModel.PagamentosSat = new List<PagamentosSat>();

                Int32 nTipoRecebimento = GetTipoRecebimento();
                gestor.log.Write("TIPO RECEBIMENTO: " + nTipoRecebimento + " - " + obnf.NumEquipamentoCF);
                // Any mode other than 1, including -1 for an unknown equipment, takes the
                // single-payment path.
                if (nTipoRecebimento == 1)/// 0 -AVista, 1-Detalhado
                {
                    /// Pagamento Detalhado, Verifica na condição de pagamento da nota fiscal
                    if (GetDetalhesRecebimento() == true)
                    {
                        return true;
                    }
                    else
                    {
                        GetPagamentoAVista();
                    }
                }
                else
                    GetPagamentoAVista();
                // The detailed path and the fallback path both report true; only an exception
                // signals failure.
                return true;
            }
            catch (Exception ex)
            {
                gestor.log.Write("Falha GetDados", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Adds one entry with code "99" for the whole amount. For example, ValorTotal 100.00,
        /// ValorSeguroDespesas 5.00 and ValorFrete 10.00 give a single payment of 115.00.
        /// </summary>
        public void GetPagamentoAVista()
        {
            try
            {

                PagamentosSat pagamento = new PagamentosSat();
                pagamento.CodMeioPagto = string.Format("{0:00}", 99);
                pagamento.Valor = ValorTotal + ValorSeguroDespesas + ValorFrete;
                this.satModel.PagamentosSat.Add(pagamento);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

    }
}
