/*
 * Cancels a sale coupon. Executar first checks the request XML. It then pulls the cancellation key
 * out of the XML, runs the two status checks, and only then calls ExecutarFP. ExecutarFP sends the
 * key and the full XML under a new session number. On success it decodes the returned coupon XML
 * and marks the request for printing.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;
using System.Text;

namespace CentralSAT.SAT.Operacoes
{
    public class OpCancelaCupom : Operacoes
    {
        /// <summary>
        /// The key is set by Executar from the chCanc attribute and read by ExecutarFP, so
        /// ExecutarFP depends on Executar having run first.
        /// </summary>
        public string chaveCancelamento;

        public OpCancelaCupom(ObGestor gestor)
          : base(gestor)
        {
        }

        public override bool Executar()
        {
            try
            {
                this.gestor.log.Write("Verificando XML");
                VerificadorXML verificadorXml = new VerificadorXML();
                // A true result from the verifier is treated as a validation failure. The method
                // then returns false before any device call, using the XSD failure code "01-XSD"
                // and the verifier's message.
                if (verificadorXml.VerificarXMLCancelamento(this.gestor.obRequisicao.XmlRequisicao))
                {
                    this.DefineRetornoFalhaXSD("Falha nos dados do Cupom", "01-XSD", verificadorXml.MsgFalhaValidacao);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    return false;
                }
                // The key is the text between the first chCanc=" and the next ">. For an element
                // <CFeCanc chCanc="ABC"> the key is ABC.
                this.chaveCancelamento = new Cortes(this.gestor.obRequisicao.XmlRequisicao).ExtraiDado2("chCanc=\"", "\">", false);
                this.gestor.log.Write("CONSULTANDO STATUS: " + this.chaveCancelamento);
                if (this.VerificaStatus(0))
                {
                    this.gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (this.VerificaStatusOperacional(0))
                    {
                        this.gestor.log.Write("CANCELANDO CUPOM");
                        if (this.ExecutarFP(0))
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                this.gestor.log.Write("FALHA Executar", ex);
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, this.gestor);
            }
            return false;
        }

        protected override bool ExecutarFP(int tentativa)
        {
            if (tentativa >= 4)
            {
                this.gestor.log.Write(string.Format("Estou Tentativas no enviaCupom [TENTATIVAS: {0}]", tentativa));
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, this.gestor);
                return false;
            }
            this.gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            // Unlike most of the other operations, a false result here is not retried. The method
            // returns false with no outcome set by this method.
            if (this.gestor.fcomSAT.GetCancelarUltimaVenda(this.gestor.obRequisicao.NumeroSessao, this.chaveCancelamento, this.gestor.obRequisicao.XmlRequisicao))
            {
                this.gestor.log.Write("RESPOSTA CANCELAMENTO> " + this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao);
                // Convert.ToInt32 throws on a non-numeric code, ending as an internal failure.
                switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    case 7000:
                        this.gestor.log.Write("\r\n\r\nCANCELOU COM SUCESSOOOOOOOOO: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                        // Field 6 carries the coupon XML as Base64 text, which is decoded as
                        // UTF-8. Invalid Base64 throws FormatException, which ends as an internal
                        // failure.
                        this.gestor.obRequisicao.XmlResposta = Encoding.UTF8.GetString(Convert.FromBase64String(this.gestor.fcomSAT.retornoSAT.camposResp[6]));
                        // The coupon number is the text inside the first nCFe element, parsed as
                        // an int. A value such as "000123" becomes 123, and a non-numeric value
                        // throws.
                        this.gestor.obRequisicao.NumeroCupom = Convert.ToInt32(new Cortes(this.gestor.obRequisicao.XmlResposta).ExtraiDado2("<nCFe>", "</nCFe>", false));
                        this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                        // Field 2 is skipped. The messages come from fields 3 and 5, and the codes
                        // from fields 1 and 4.
                        this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                        this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                        this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[5];
                        this.gestor.obRequisicao.ImprimirCupom = true;
                        return true;
                    case 7001:
                    case 7003:
                    case 7004:
                    case 7005:
                    case 7006:
                        this.DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                        break;
                    case 7002:
                    case 7007:
                    case 7099:
                        this.DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                        break;
                    // This code has its own outcome, separate from the configuration and data
                    // failures.
                    case 7010:
                        this.DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_CUPOM_EXPIRADO_CANCELAMENTO, this.gestor);
                        break;
                }
            }
            // This is reached by a failed call, by the configuration and data failure paths, by
            // the 7010 path, and by any code not listed above.
            return false;
        }
    }
}
