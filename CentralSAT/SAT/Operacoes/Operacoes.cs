/*
 * Base class for SAT operations, reaching the device communicator fcomSAT, its last reply
 * retornoSAT, the request object obRequisicao and the log through a shared ObGestor. Subclasses
 * override Executar and ExecutarFP. The base supplies two status checks that query the device and
 * accept one success code each. Any other outcome goes to ExecNovaTentativa, which waits a second
 * and calls the check again with the attempt count raised by one. At a count of 4 the check gives
 * up and records FALHA_TENTE_NOVAMENTE through ProximaEtapa.
 */
using CentralSAT.Interface;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using CentralSAT.SAT.Comunicadores;
using System;
using System.Threading;
using System.Windows.Forms;

namespace CentralSAT.SAT.Operacoes
{
    public class Operacoes
    {
        /// <summary>
        /// Each member has an explicit number, so reordering or inserting members leaves existing
        /// values unchanged.
        /// </summary>
        public enum CodOp
        {
            ENVIO_CUPOM = 1,
            CANCELA_CUPOM = 2,
            VERIFICA_STATUS = 3,
            CONFIGURA_REDE = 4,
            ATIVA_SAT = 5,
            ASSOCIAR_ASSINATURA = 6,
            CONSULTAR_NUMERO_SESSAO = 7,
            BLOQUEAR_SAT = 8,
            DESBLOQUEAR_SAT = 9,
            ATUALIZAR_SOFTWARE_SAT = 10,
            EXTRAIR_LOG = 11,
            TROCAR_CODIGO_ATIVACAO = 12,
            TESTE_FIM_A_FIM = 13,
        };

        /// <summary>
        /// Every method here dereferences this object, so it must be non-null for any of them to
        /// run.
        /// </summary>
        public ObGestor gestor;

        public Operacoes(ObGestor gestor)
        {
            this.gestor = gestor;
        }

        /// <summary>
        /// The base version does nothing and reports failure; subclasses supply the actual
        /// operation.
        /// </summary>
        public virtual bool Executar()
        {
            return false;
        }

        /// <summary>
        /// Retry target for ExecNovaTentativa func 3; the limit for that path lives in the
        /// override, since ExecNovaTentativa only increments the count.
        /// </summary>
        protected virtual bool ExecutarFP(int tentativa)
        {
            return false;
        }

        protected virtual bool VerificaStatus(int tentativa)
        {
            return VerificaStatus(tentativa, false);
        }

        /// <summary>
        /// With somenteTeste true the check is silent: there is no dialog, alert, retry or
        /// ProximaEtapa, and the first non-8000 result returns false. Example: starting at 0 and
        /// failing every time, queries run at 0, 1, 2 and 3, and the call at 4 shows the dialog and
        /// returns false.
        /// </summary>
        protected virtual bool VerificaStatus(int tentativa, bool somenteTeste)
        {
            if (tentativa >= 4)
            {
                if (!somenteTeste)
                {
                    JanelaPrincipal.Executa(() => MessageBox.Show("Falha de comunicação com o SAT, reinicie o dispositivo e tente novamente", "Falha na comunicação com o SAT",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning));
                    gestor.log.Write("Estou Tentativas no verificaStatus [TENTATIVAS: " + tentativa + "]");
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                }
                return false;
            }

            if (gestor.fcomSAT.GetConsultarSAT(Funcoes.RandomNumber()))
            {
                int codigo;
                // A code that is not an integer returns false at once, with no retry, dialog or
                // ProximaEtapa result, in either mode.
                if (!Int32.TryParse(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao, out codigo))
                {
                    gestor.log.Write("\r\n\r\nGetConsultarSAT - Erro no Codigo de Retorno " + gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao);
                    return false;
                }
                switch (codigo)
                {
                    case 8000:
                        if (!somenteTeste) gestor.SetMensagemAlert("- Status [OK]", 15, true);
                        return true;
                    default:
                        return (!somenteTeste ? ExecNovaTentativa(1, tentativa) : false);
                }
            }
            else
            {
                return (!somenteTeste ? ExecNovaTentativa(1, tentativa) : false);
            }
        }

        protected virtual bool VerificaStatusOperacional(int tentativa)
        {
            return VerificaStatusOperacional(tentativa, false);
        }

        protected virtual bool VerificaStatusOperacional(int tentativa, bool somenteTeste)
        {
            // Unlike VerificaStatus, reaching the limit logs even in test mode and shows no
            // dialog.
            if (tentativa >= 4)
            {
                gestor.log.Write("Estou Tentativas no verificaStatusOperacional [TENTATIVAS: " + tentativa + "]");
                if (!somenteTeste) ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                return false;
            }

            if (gestor.fcomSAT.GetStatusOperacional(Funcoes.RandomNumber()))
            {
                // Convert.ToInt32 throws FormatException for a non-numeric code and turns null
                // into 0, which falls to the retry branch.
                int codigo = Convert.ToInt32(gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao);
                switch (codigo)
                {
                    case 10000:
                        if (!somenteTeste) gestor.SetMensagemAlert("- Operacional [OK]", 30, false);
                        return true;
                    // 10001 is final and not retried: DefineRetornoFalha copies the reply into
                    // obRequisicao and shows it, then the next step becomes
                    // FALHA_VERIFIQUE_CONFIGURACAO.
                    case 10001:
                        if (!somenteTeste)
                        {
                            DefineRetornoFalha();
                            gestor.SetMensagemAlert("- Operacional [FALHOU]", 30, false);
                            ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, gestor);
                        }
                        return false;
                    default:
                        return (!somenteTeste ? ExecNovaTentativa(2, tentativa) : false);
                }
            }
            else
            {
                return (!somenteTeste ? ExecNovaTentativa(2, tentativa) : false);
            }
        }

        /// <summary>
        /// func picks the step to repeat: 1 is VerificaStatus, 2 is VerificaStatusOperacional and 3
        /// is ExecutarFP; any other value returns false without retrying. Recursion depth is
        /// bounded by the limit check in the called method, and the one-second sleep blocks the
        /// calling thread.
        /// </summary>
        protected virtual bool ExecNovaTentativa(int func, int tentativa)
        {
            gestor.log.Write("FALHA NA ["+ "func: " + func + "] - TENTANDO NOVAMENTE [" + tentativa + "]");
            tentativa++;
            System.Threading.Thread.Sleep(1 * 1000);
            switch (func)
            {
                case 1:
                    return VerificaStatus(tentativa);
                case 2:
                    return VerificaStatusOperacional(tentativa);
                case 3:
                    return ExecutarFP(tentativa);
                default: return false;
            }
        }

        /// <summary>
        /// Reads retornoSAT as left by the last device call, so it reports whichever call ran most
        /// recently; aux is built before the lambda, so the dialog shows these values.
        /// </summary>
        protected virtual void DefineRetornoFalha()
        {
            gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao;
            gestor.obRequisicao.MensagemRetorno = gestor.fcomSAT.retornoSAT.MensagemRetornoOperacao;
            gestor.obRequisicao.CodigoRetornoSEFAZ = gestor.fcomSAT.retornoSAT.CodigoMensagemSEFAZ;
            gestor.obRequisicao.MensagemRetornoSEFAZ = gestor.fcomSAT.retornoSAT.MensagemSEFAZ;
            gestor.log.Write("FALHA: [" + gestor.obRequisicao.CodigoRetorno + "][" + gestor.obRequisicao.MensagemRetorno + "]");
            string aux = "Código: " + gestor.obRequisicao.CodigoRetorno + "\r\nMensagem: " + gestor.obRequisicao.MensagemRetorno + "\r\n";

            JanelaPrincipal.Executa(() => MessageBox.Show(aux, "Falha no Processamento da Operação",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }

        /// <summary>
        /// Fills both CodigoRetorno and CodigoRetornoSEFAZ with the given codigo and marks the
        /// SEFAZ message as an XSD structure failure.
        /// </summary>
        protected virtual void DefineRetornoFalhaXSD(string titulo, string codigo, string falha)
        {
            gestor.obRequisicao.CodigoRetorno = codigo;
            gestor.obRequisicao.MensagemRetorno = falha;
            gestor.obRequisicao.CodigoRetornoSEFAZ = codigo;
            gestor.obRequisicao.MensagemRetornoSEFAZ = "Falha na estrutura do XSD";
            gestor.log.Write("FALHA: [" + gestor.obRequisicao.CodigoRetorno + "][" + gestor.obRequisicao.MensagemRetorno + "]");
            string aux = "Código: " + gestor.obRequisicao.CodigoRetorno + "\r\nMensagem: " + gestor.obRequisicao.MensagemRetorno + "\r\n";
            // Overwritten after aux is built, so the log and dialog show the detailed falha while
            // the request keeps only the generic text.
            gestor.obRequisicao.MensagemRetorno = "Falha na estrutura do XSD";

            JanelaPrincipal.Executa(() => MessageBox.Show(aux, "Falha no Processamento da Operação",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning));
        }
    }
}
