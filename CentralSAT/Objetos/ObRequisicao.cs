using System;

namespace CentralSAT.Objetos
{
    /// <summary>
    /// Holds one request's data, its outcome codes and its state between sending and answer.
    /// </summary>
    public class ObRequisicao
    {
        /// <summary>
        /// Operation written to SatTransacoes.Operacao by the ERP side; each value is a code of
        /// Operacoes.CodOp, so the main screen can name every row.
        /// </summary>
        public enum enumRetornoSAT
        {
            Emissao = 1,
            AquisicaoDadosWS = 1,
            AquisicaoDadosCancelamento = 2,
        }

        /// <summary>
        /// Values of SatTransacoes.Status: 0 waiting for the SAT, 2 answered and recorded in the
        /// ERP, 4 issued by the SAT and not yet recorded in the ERP.
        /// </summary>
        public enum enumInterStatusRequisicao
        {
            Enviado = 0,
            Respondido = 2,
            CupomEmitidoComSucesso = 4,
        }

        public String Identificador;
        public String XmlRequisicao;
        public String XmlResposta;
        public String Operacao;
        /// <summary>
        /// ProximaEtapa.DefineRetorno sets this to "2", "3" or "4" from the outcome code, "0" for
        /// an unprefixed code, and "-1" if mapping throws.
        /// </summary>
        public String Status;
        public int NumeroSessao;
        public int NumeroCupom;
        public String CodigoRetornoSEFAZ;
        public String MensagemRetornoSEFAZ;
        public String CodigoRetorno;
        public String MensagemRetorno;
        public String CodigoProximaEtapa;
        public String MensagemProximaEtapa;
        public String DataHoraCadastro;
        public String DataHoraResposta;
        public String CampoChaveNFe;
        public String ChaveAcessoNFe;

        public String nserieSAT;
        public String nCFe;
        public String CodControle;
        /// <summary>
        /// Starts false, so a request is not marked for printing unless set.
        /// </summary>
        public Boolean ImprimirCupom = false;

        /// <summary>
        /// Builds a readable dump for logging; Operacao, CampoChaveNFe, nserieSAT, nCFe,
        /// CodControle and ImprimirCupom are left out, and the key is labelled ChaveCupom.
        /// </summary>
        public String Impressao()
        {
            String retorno = "";
            retorno += "\r\n[Identificador]: " + Identificador;
            retorno += "\r\n[XmlRequisicao]: " + XmlRequisicao;
            retorno += "\r\n[XmlResposta]: " + XmlResposta;
            retorno += "\r\n[Status]: " + Status;
            retorno += "\r\n[NumeroSessao]: " + NumeroSessao;
            retorno += "\r\n[NumeroCupom]: " + NumeroCupom;
            retorno += "\r\n[CodigoRetornoSEFAZ]: " + CodigoRetornoSEFAZ;
            retorno += "\r\n[MensagemRetornoSEFAZ]: " + MensagemRetornoSEFAZ;
            retorno += "\r\n[CodigoRetorno]: " + CodigoRetorno;
            retorno += "\r\n[MensagemRetorno]: " + MensagemRetorno;
            retorno += "\r\n[CodigoProximaEtapa]: " + CodigoProximaEtapa;
            retorno += "\r\n[MensagemProximaEtapa]: " + MensagemProximaEtapa;
            retorno += "\r\n[DataHoraCadastro]: " + DataHoraCadastro;
            retorno += "\r\n[DataHoraResposta]: " + DataHoraResposta;
            retorno += "\r\n[ChaveCupom]: " + ChaveAcessoNFe;

            return retorno;
        }
    }
}
