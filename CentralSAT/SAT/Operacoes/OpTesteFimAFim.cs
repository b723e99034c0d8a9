/*
 * Runs the SAT end-to-end test through the same status checks, sending the request XML. The
 * outcome is written to the static TesteFimAFim state as well as to the shared request. A
 * successful response carries the reply XML as base64 in field 5.
 */
using System;
using System.Text;
using CentralSAT.Suporte;
using CentralSAT.Objetos;

namespace CentralSAT.SAT.Operacoes
{
    public class OpTesteFimAFim : Operacoes
    {
        public OpTesteFimAFim(ObGestor gestor) : base(gestor) { }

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
            int idTeste;
            // If the identifier is not an integer, TryParse leaves idTeste at 0.
            int.TryParse(gestor.obRequisicao.Identificador, out idTeste);

            // The stored id changes only when none is held or it already matches. For example,
            // with IdTeste 7, a request for "8" leaves 7 in place. This runs before the attempt
            // guard, so it repeats on each attempt.
            if ( TesteFimAFim.IdTeste == 0 || TesteFimAFim.IdTeste == idTeste ) 
                TesteFimAFim.IdTeste = idTeste;

            Boolean retorno = false;
            // When attempts run out, the status is left as Pendente rather than Erro.
            if (tentativa >= 4)
            {
                    gestor.log.Write("Estou Tentativas no enviaCupom [TENTATIVAS: " + tentativa + "]");
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                    TesteFimAFim.Status = EnumStatusTeste.Pendente;
                return false;
            }

            gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            Boolean envioSat = gestor.fcomSAT.GetTesteFimAFim(gestor.obRequisicao.NumeroSessao, gestor.obRequisicao.XmlRequisicao);
            if (envioSat)
            {
                switch (Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
                {
                    // Success needs at least six response fields because field 5 is decoded.
                    // Invalid base64 throws into Executar's catch, which leaves Status unchanged.
                    case 9000:
                        gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + gestor.fcomSAT.retornoSAT.camposResp.Length);
                        ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, gestor);
                        gestor.obRequisicao.XmlResposta = Encoding.UTF8.GetString(Convert.FromBase64String(gestor.fcomSAT.retornoSAT.camposResp[5]));
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.camposResp[1];
                        gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.camposResp[2];
                        gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[3];
                        gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.camposResp[4];
                        retorno = true;
                        break;
                    case 9001:
                    case 9002:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        break;
                    case 9099:
                        DefineRetornoFalha();
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, gestor);
                        break;
                    // Unlike the other operations, a busy device is not retried here. The test is
                    // marked Pendente and false is returned.
                    case 9098:
                        TesteFimAFim.Status = EnumStatusTeste.Pendente;
                        break;
                }
            } 
            // A failed send is retried, as in the other operations.
            else return ExecNovaTentativa(3, tentativa);
            // Except while the device is busy (9098), the outcome becomes the test status.
            if(Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao) != 9098)
                TesteFimAFim.Status = retorno ? EnumStatusTeste.Sucesso : EnumStatusTeste.Erro;
            // Unlisted codes and the configuration or data failures arrive here as false and have
            // already set Status to Erro.
            return retorno;
        }
    }
}
