/*
 * Unlocks the device in three steps that share one gestor. Executar runs the inherited status
 * check, then the operational status check, and only then the unlock call, each starting at
 * attempt 0. ExecutarFP sends the unlock with a fresh session number and reads the numeric code
 * from the communicator's parsed reply. It maps that code to a next step and, on success, copies
 * the reply's codes and messages into the request.
 */
using System;
using System.Windows.Forms;

using CentralSAT.Suporte;
using static CentralSAT.Suporte.Parametros;
using CentralSAT.Objetos;


namespace CentralSAT.SAT.Operacoes
{
    public class OpDesbloquearSAT : Operacoes
    {
        public OpDesbloquearSAT(ObGestor gestor) : base(gestor) { }

        public override Boolean Executar()
        {
            try
            {
                // Each check starts at attempt 0, and a false from any of the three steps falls
                // through to return false.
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
                // An exception anywhere in the chain, including a non-numeric reply code, ends
                // with an internal-failure next step and false.
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, gestor);
            }
            return false;
        }

        /// <summary>
        /// Four attempts at most; as in the other operations, the busy code 17098 is retried and
        /// 17099 is a data failure.
        /// </summary>
        protected override Boolean ExecutarFP(Int32 tentativa)
        {
            if (tentativa >= 4)
            {
                gestor.log.Write("Estou Tentativas no enviaCupom [TENTATIVAS: " + tentativa + "]");
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                return false;
            }

            // Each attempt draws a new random session number and stores it on the request before
            // the unlock call uses it.
            gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            Boolean envioSat = gestor.fcomSAT.GetDesbloquearSAT(gestor.obRequisicao.NumeroSessao);
            if (envioSat)
            {
                // The code comes from the reply that the communicator parsed. A value that
                // Convert.ToInt32 cannot read throws, and Executar reports it as an internal
                // failure.
                switch (Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    // Success copies fields 1 through 4, so the reply needs at least five fields.
                    case 17000:
                        gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, gestor);
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.camposResp[1];
                        gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.camposResp[2];
                        gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[3];
                        gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[4];
                        return true;
                    // 17001 to 17004 are all reported as configuration failures with no retry.
                    case 17001:
                    case 17002:
                    case 17003:
                    case 17004:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        break;
                    case 17099:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, gestor);
                        break;
                    case 17098:
                        return ExecNovaTentativa(3, tentativa);
                }
            }
            else return ExecNovaTentativa(3, tentativa);
            // Codes not listed above, and the failure cases after they set their next step, end
            // here with false and no retry.
            return false;
        }
    }
}
