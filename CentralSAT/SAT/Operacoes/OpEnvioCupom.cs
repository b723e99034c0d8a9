/*
 * Sends sale data to the SAT device. Executar checks the request XML against the schema, runs the
 * two status checks, and updates the progress alert before calling ExecutarFP. On success
 * ExecutarFP decodes the returned coupon XML, records the coupon number and return fields, raises
 * the progress alert, and marks the request for printing. Each failure code sets both an alert
 * message and a ProximaEtapa outcome.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;
using System.Text;

namespace CentralSAT.SAT.Operacoes
{
    public class OpEnvioCupom : Operacoes
    {
        public OpEnvioCupom(ObGestor gestor)
          : base(gestor)
        {
        }

        public override bool Executar()
        {
            try
            {
                this.gestor.log.Write("Verificando XML");
                VerificadorXML verificadorXml = new VerificadorXML();
                // A true result means the XML failed validation. The method returns false with
                // failure code "3" before any device call is made.
                if (verificadorXml.VerificarXMLEnvio(this.gestor.obRequisicao.XmlRequisicao))
                {
                    this.DefineRetornoFalhaXSD("Falha nos dados do Cupom", "3", verificadorXml.MsgFalhaValidacao);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    return false;
                }
                this.gestor.log.Write("CONSULTANDO STATUS");
                if (this.VerificaStatus(0))
                {
                    this.gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (this.VerificaStatusOperacional(0))
                    {
                        // The alert text and the value 40 show progress before the send, and the
                        // success path later raises this to 70.
                        this.gestor.SetMensagemAlert("- Enviando Cupom...", 40, false);
                        this.gestor.log.Write("ENVIANDO CUPOM");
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
            // The session number is replaced on every attempt, so after a retry the request keeps
            // the last number that was sent.
            this.gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            // A failed call returns false with no outcome set and is not retried: the sale may
            // have reached the device.
            if (this.gestor.fcomSAT.GetEnviarDadosVenda(this.gestor.obRequisicao.NumeroSessao, this.gestor.obRequisicao.XmlRequisicao))
            {
                // A non-numeric code throws into Executar's catch. A code outside these cases
                // returns false with no outcome or alert set.
                switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    case 6000:
                        this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                        // Field 6 is Base64 text holding the coupon XML as UTF-8 bytes. Invalid
                        // Base64 throws and ends as an internal failure.
                        this.gestor.obRequisicao.XmlResposta = Encoding.UTF8.GetString(Convert.FromBase64String(this.gestor.fcomSAT.retornoSAT.camposResp[6]));
                        // The int inside the first nCFe element becomes the coupon number. For
                        // <nCFe>000045</nCFe> that is 45.
                        this.gestor.obRequisicao.NumeroCupom = Convert.ToInt32(new Cortes(this.gestor.obRequisicao.XmlResposta).ExtraiDado2("<nCFe>", "</nCFe>", false));
                        this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                        this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                        this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                        this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[5];
                        // The progress value moves from 40 to 70 only after every field has been
                        // read, so a throw in any earlier step leaves the alert at 40.
                        this.gestor.SetMensagemAlert("- Cupom Enviado [OK]...\r\n- Gerando Extrato...", 70, false);
                        this.gestor.obRequisicao.ImprimirCupom = true;
                        return true;
                    // The failure alerts pass -1 as the progress value, where the progress path
                    // passes 40 and 70.
                    case 6005:
                        this.DefineRetornoFalha();
                        this.gestor.SetMensagemAlert("Excedeu o tamanho do cupom [FALHA]", -1, false);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_CUPOM_GRANDE, this.gestor);
                        break;
                    case 6001:
                    case 6002:
                    case 6003:
                    case 6004:
                    case 6006:
                    case 6007:
                    case 6008:
                    case 6009:
                        this.DefineRetornoFalha();
                        this.gestor.SetMensagemAlert("Configuração inválida [FALHA]", -1, false);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                        break;
                    case 6010:
                    case 6099:
                        this.DefineRetornoFalha();
                        this.gestor.SetMensagemAlert("Dados Inválidos [FALHA]", -1, false);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                        break;
                    // 6098: the device is busy and did not take the sale; it is tried again.
                    case 6098:
                        return this.ExecNovaTentativa(3, tentativa);
                }
            }
            // Reached by a failed call, by the failure codes, and by any code not listed above.
            return false;
        }
    }
}
