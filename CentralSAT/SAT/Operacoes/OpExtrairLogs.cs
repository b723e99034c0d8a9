/*
 * Extracts the device's log in three steps that share one gestor. Executar runs the status check
 * and the operational status check before ExecutarFP, each starting at attempt 0. ExecutarFP sends
 * the extract request with a new session number, reads the numeric reply code from the
 * communicator's parsed reply, and sets the next step from it. On success, the decoded log text
 * and the reply's codes and messages are written into the shared request for the caller to read.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CentralSAT.Suporte;
using CentralSAT.Objetos;


namespace CentralSAT.SAT.Operacoes
{
    public class OpExtrairLogs : Operacoes
    {
        public OpExtrairLogs(ObGestor gestor) : base(gestor) { }


        public override Boolean Executar()
        {
            try
            {
                // Each step runs only if the one before it returned true, and a false from any of
                // them falls through to return false.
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
                // An exception from any step, including bad Base64, a short reply or a non-numeric
                // code, ends here with an internal-failure next step and false.
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, gestor);
            }
            return false;
        }

        /// <summary>
        /// Four attempts at most; busy code 15098 or a failed send retries through
        /// ExecNovaTentativa.
        /// </summary>
        protected override Boolean ExecutarFP(Int32 tentativa)
        {
            if (tentativa >= 4)
            {
                gestor.log.Write("Estou Tentativas no enviaCupom [TENTATIVAS: " + tentativa + "]");
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                return false;
            }

            // Each attempt stores a new random session number on the request before the extract
            // call sends it.
            gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            Boolean envioSat = gestor.fcomSAT.GetExtrairLogs(gestor.obRequisicao.NumeroSessao);
            if (envioSat)
            {
                // The code string comes from the communicator's parsed reply. If it is not
                // numeric, Convert.ToInt32 throws and Executar reports an internal failure.
                switch (Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    // Only 15000 carries the Base64 log, in field index 5.
                    case 15000:
                        gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, gestor);
                        // The log is decoded from Base64 as UTF-8 into XmlResposta; bad Base64
                        // throws and is reported as an internal failure.
                        gestor.obRequisicao.XmlResposta = Encoding.UTF8.GetString(Convert.FromBase64String(gestor.fcomSAT.retornoSAT.camposResp[5]));
                        // These copies use fields 1 to 4, so together with field 5 the reply must
                        // have at least six fields to reach here.
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.camposResp[1];
                        gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.camposResp[2];
                        gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[3];
                        gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[4];
                        return true;
                    // 15002: the device could not communicate; there is no log to read.
                    case 15002:
                        DefineRetornoFalha();
                        // This case asks the caller to try again instead of retrying here, so the
                        // attempt count plays no part.
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                        break;
                    case 15001:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        break;
                    // A data failure, like 15001, sets its next step and returns false without a
                    // retry.
                    case 15099:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, gestor);
                        break;
                    case 15098:
                        return ExecNovaTentativa(3, tentativa);
                }
            }
            else return ExecNovaTentativa(3, tentativa);
            // Unlisted codes and the failure cases end here with false.
            return false;
        }
    }
}
