/*
 * Holds the data of one SAT receipt: identification and values, issuer, recipient, delivery, item
 * and payment lists, extra text, generated access key and totals.
 */
using System.Collections.Generic;

namespace BrilaNex.SatFrame
{
    public class SatModel
    {
        public IdentificacaoValoresSat IdentificacaoEValoresSat { get; set; }
        public InfoEmitente InfoEmitente { get; set; }

        public InfoDestinatario InfoDestinatario { get; set; }

        public InfoEntrega InfoEntrega { get; set; }

        public IList<InfoItem> ItensSat { get; set; }

        public IList<PagamentosSat> PagamentosSat { get; set; }

        public string InformacoesAdicionais { get; set; }

        public string ChaveAcessoGerada { get; set; }

        public EnumVersaoSat VersaoSat { get; set; }

        public Total Total{ get; set; }
        /// <summary>
        /// Only the version is set here; every other property stays null until assigned.
        /// </summary>
        public SatModel(EnumVersaoSat versao)
        {
            VersaoSat = versao; 
        }
    }
}
