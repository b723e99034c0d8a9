/*
 * Runs the SAT software-update command. Executar first checks device status and then operational
 * status, both with attempt 0, and only then calls ExecutarFP(0). ExecutarFP stores a new random
 * session number on the shared request, sends the command through gestor.fcomSAT, and turns the
 * return code into a ProximaEtapa result and request fields. A failed send or code 14098 hands off
 * to ExecNovaTentativa. Once the attempt count reaches 4, the operation stops.
 */
using System;
using System.Windows.Forms;
using CentralSAT.Suporte;
using CentralSAT.Objetos;


namespace CentralSAT.SAT.Operacoes
{
    public class OpAtualizarSoftwareSAT : Operacoes
    {
        public OpAtualizarSoftwareSAT(ObGestor gestor) : base(gestor) { }
        
        /// <summary>
        /// Each check gates the next. An exception from any step, including a failed parse or a
        /// short response in ExecutarFP, is logged here and reported as an internal failure with a
        /// false result.
        /// </summary>
        public override Boolean Executar()
        {
            try
            {
                if (VerificaStatus(0))
                {
                    gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (VerificaStatusOperacional(0))
                    {
                        gestor.log.Write("OpAtualizarSoftwareSAT");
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

        /// <summary>
        /// From 4 attempts on, this gives up with FALHA_TENTE_NOVAMENTE and does not send.
        /// </summary>
        protected override Boolean ExecutarFP(Int32 tentativa)
        {
            if (tentativa >= 4)
            {
                gestor.log.Write("Estou Tentativas no enviaCupom [TENTATIVAS: " + tentativa + "]");
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                return false;
            }

            // A new session number is drawn on each attempt and stored on the request before the
            // send reads it.
            gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            Boolean envioSat = gestor.fcomSAT.GetAtualizarSoftwareSAT(gestor.obRequisicao.NumeroSessao);
            if (envioSat)
            {
                // The code arrives as a string, and Convert.ToInt32 throws on non-numeric text
                // such as an empty string.
                switch (Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    // On success, response fields 1 to 4 are copied, field 1 being the operation
                    // code itself. The response therefore needs at least five pipe-separated
                    // fields, or the indexing throws.
                    case 14000:
                    case 14002:
                        gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, gestor);
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.camposResp[1];
                        gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.camposResp[2];
                        gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[3];
                        gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[4];
                        return true;
                    case 14001:
                    case 14003:
                    case 14004:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        break;
                    case 14099:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, gestor);
                        break;
                    case 14098:
                        return ExecNovaTentativa(3, tentativa);
                }
            }
            else return ExecNovaTentativa(3, tentativa);
            // Reached for the configuration and data failures and for any code not listed;
            // unlisted codes set no ProximaEtapa result here.
            return false;
        }
    }
}
