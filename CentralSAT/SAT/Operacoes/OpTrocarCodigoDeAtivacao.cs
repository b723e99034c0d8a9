/*
 * Changes the SAT activation code. Executar runs the usual status checks before ExecutarFP(0). On
 * each attempt, ExecutarFP pulls the option, the new code and its confirmation out of the request
 * XML with Cortes. It then sends them under a fresh session number and maps the return code to a
 * ProximaEtapa result, handing a failed send or code 18098 to ExecNovaTentativa.
 */
using System;
using CentralSAT.Suporte;
using CentralSAT.Objetos;

namespace CentralSAT.SAT.Operacoes
{
    public class OpTrocarCodigoDeAtivacao : Operacoes
    {
        public OpTrocarCodigoDeAtivacao(ObGestor gestor) : base(gestor) { }
        
        public override Boolean Executar()
        {
            try
            {
                if (VerificaStatus(0))
                {
                    gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (VerificaStatusOperacional(0))
                    {
                        gestor.log.Write("BLOQUEAR SAT");
                        if (ExecutarFP(0))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                gestor.log.Write("FALHA Executar", e);
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, gestor);
            }
            return false;
        }

        protected override Boolean ExecutarFP(Int32 tentativa)
        {
            // The attempt guard comes before extraction, so an exhausted retry never touches the
            // XML.
            if (tentativa >= 4)
            {
                gestor.log.Write("Estou Tentativas no enviaCupom [TENTATIVAS: " + tentativa + "]");
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                return false;
            }


            /*extrair dados*/
            Cortes cortes = new Cortes(gestor.obRequisicao.XmlRequisicao);
            // Both codes are passed to the device as extracted; they are not compared here.
            String novoCodigo = cortes.ExtraiDado2("<NovoCodigo>", "</NovoCodigo>", false), confNovoCodigo = cortes.ExtraiDado2("<ConfNovoCodigo>", "</ConfNovoCodigo>", false);
            // Convert.ToInt32 throws on non-numeric option text, and the exception ends in
            // Executar's catch as an internal failure.
            Int32  opcao = Convert.ToInt32(cortes.ExtraiDado2("<Opcao>", "</Opcao>", false));

            // Only the option is logged; both codes are masked.
            gestor.log.Write("[" + opcao + "][***][***]");

            gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            Boolean envioSat = gestor.fcomSAT.GetTrocarCodigoDeAtivacao(gestor.obRequisicao.NumeroSessao, opcao, novoCodigo, confNovoCodigo);
            if (envioSat)
            {
                switch (Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    // The response must have at least five fields for the copies below. Field 1 is
                    // the operation code.
                    case 18000:
                        gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, gestor);
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.camposResp[1];
                        gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.camposResp[2];
                        gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[3];
                        gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[4];
                        return true;
                    // 18001 and 18002 map to a configuration failure, while 18099 below maps to a
                    // data failure.
                    case 18001:
                    case 18002:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        break;
                    case 18099:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, gestor);
                        break;
                    case 18098:
                        return ExecNovaTentativa(3, tentativa);
                }
            }
            else return ExecNovaTentativa(3, tentativa);
            // Reached for those failures and for unlisted codes, which set no ProximaEtapa result.
            return false;
        }
    }
}
