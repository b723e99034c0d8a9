/*
 * Base class that loads a fiscal note's items into the SAT model and then moves on to loading
 * payments. GetDados stores the note and model and lets the subclass's GetDadosItem fill in the
 * items. Only if that succeeds does it pass ValorTotalItens, the note's insurance/expenses and its
 * freight to CondPagamentoXmlFactory, and that result becomes the return value. ValidaItens
 * records item problems as text in ErrosValidacaoItens instead of throwing.
 */
using CentralSAT.Objetos;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.SatFrame;
using System;
using System.Data;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public abstract class DetXmlFactory
    {
        protected ObGestor gestor;
        protected ObNotaFiscal obnf;
        protected DataTable dtItens;
        protected SatModel satModel;

        public Boolean ServerIsMSSQL;
        public Boolean ServerIsFirebird;
        /// <summary>
        /// Starts at 0. Whatever GetDadosItem leaves here is used as ValorTotal when the payment
        /// falls back to a single code 99 entry.
        /// </summary>
        public Decimal ValorTotalItens;

        public abstract Boolean GetDadosItem();

        public static DetXmlFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new DetXmlAPI(gestor);
            }
            else
            {
                return new DetXmlDAO(gestor);
            }
        }
        /// <summary>
        /// Messages build up across calls on one instance. Each starts with a line break, so they
        /// print one per line.
        /// </summary>
        public String ErrosValidacaoItens = "";
        public DetXmlFactory(ObGestor gestor)
        {
            this.gestor = gestor;
            ServerIsMSSQL = true;
            ServerIsFirebird = false;
            ValorTotalItens = 0;
        }

        public Boolean GetDados(ObNotaFiscal obnf, SatModel satModel)
        {
            this.obnf = obnf;
            this.satModel = satModel;
            if (GetDadosItem() == true)
            {
                CondPagamentoXmlFactory cp = CondPagamentoXmlFactory.GetInstancia(gestor);
                return cp.GetDados(obnf, this.satModel, ValorTotalItens, obnf.ValorSeguroDespesas, obnf.ValorTotalFrete);
            }
            else
                return false;

        }
        /// <summary>
        /// tipo chooses the rule. A CST or CSOSN code shorter than 3 characters, or an ORIGEM below
        /// 0, appends a message. For ORIGEM, a non-numeric valor makes Convert.ToInt32 throw
        /// instead of adding a message.
        /// </summary>
        public void ValidaItens(String CodProduto, String valor, String tipo)
        {
            if (tipo == "ICMSCST" && valor.Length < 3)
                ErrosValidacaoItens += "\r\nProduto[" + CodProduto + "] - Código de ICMS CST Inválido [ Deve ter pelo menos 3 digitos ]";

            if (tipo == "ICMSCSOSN" && valor.Length < 3)
                ErrosValidacaoItens += "\r\nProdto[" + CodProduto + "] - Código de ICMS CSOSN Inválido [ Deve ter pelo menos 3 dígitos ]";

            if (tipo == "ORIGEM" && Convert.ToInt32(valor) < 0)
                ErrosValidacaoItens += "\r\nProduto[" + CodProduto + "] - Origem Fiscal Inválido [ Não foi definida uma origem fiscal para o produto ]";

        }

    }
}
