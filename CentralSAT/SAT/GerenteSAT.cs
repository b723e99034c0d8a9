/*
 * Routes one request held in a shared ObGestor to the operation class that matches its numeric
 * code. The constructor first attaches a communicator to the gestor. Every operation is then built
 * on that same gestor: it reaches the device through gestor.fcomSAT and writes its results back
 * into gestor.obRequisicao. Each case raises an alert and logs the operation's name before running
 * it, and the operation's Executar result becomes the return value. Unknown codes and exceptions
 * both end with false and an internal-failure next step. A static method runs the status operation
 * on any gestor and fetches a communicator for it.
 */
using System;
using CentralSAT.SAT.Comunicadores;
using CentralSAT.Objetos;
using static CentralSAT.Suporte.Parametros;
using CentralSAT.Suporte;
using CentralSAT.SAT.Operacoes;


namespace CentralSAT.SAT
{
    public class GerenteSAT
    {
        /// <summary>
        /// Holds the shared state for the request being handled. It stays null until the
        /// constructor runs, and every operation created in TrataOperacao receives this same
        /// instance.
        /// </summary>
        ObGestor gestor = null;

        /// <summary>
        /// The communicator is chosen once here, from the configured system, and stored on the
        /// gestor that every operation below shares.
        /// </summary>
        public GerenteSAT(ObGestor gestor)
        {
            this.gestor = gestor;
            // This is set before any operation exists because each one talks to the device through
            // gestor.fcomSAT. The status case below also reads gestor.fcomSAT.retornoSAT directly
            // after Executar returns.
            this.gestor.fcomSAT = FactoryComSAT.GetInstancia(ConfiguracaoSAT.SistemaComunicador, gestor.log);
        }

        /// <summary>
        /// Dispatches the request to one operation by its numeric code and returns that operation's
        /// result; only the receipt, session, and test operations also write a transaction log
        /// entry.
        /// </summary>
        public Boolean TrataOperacao()
        {
            // Starts false so that the default case and the exception path both return false
            // without assigning it.
            Boolean retorno = false;
            try {
                // Convert.ToInt32 throws on a non-numeric Operacao, which lands in the catch below
                // and is reported as an internal failure.
                switch (Convert.ToInt32(gestor.obRequisicao.Operacao))
                {
                    // Each case follows the same order. It raises an alert with the value 5 and
                    // false, writes a log line, optionally writes a transaction entry, and then
                    // builds a new operation on the shared gestor. That operation's Executar
                    // result becomes the return value.
                    case (Int32)Operacoes.Operacoes.CodOp.ENVIO_CUPOM:
                        gestor.SetMensagemAlert("OPERACAO: ENVIO CUPOM", 5, false);
                        gestor.log.Write("OPERACAO: ENVIO CUPOM");
                        // The transaction entry is written before the operation runs, so it is
                        // recorded even when Executar fails or throws.
                        gestor.RegistraLogTransacao("[EnvioCupom]");
                        OpEnvioCupom oEnvioCupom = new OpEnvioCupom(gestor);
                        retorno = oEnvioCupom.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.CANCELA_CUPOM:
                        gestor.SetMensagemAlert("OPERACAO: CANCELA CUPOM", 5, false);
                        gestor.log.Write("OPERACAO: CANCELA CUPOM");
                        gestor.RegistraLogTransacao("[CancelaCupom]");
                        OpCancelaCupom oCancelaCupom = new OpCancelaCupom(gestor);
                        retorno = oCancelaCupom.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.VERIFICA_STATUS:
                        gestor.SetMensagemAlert("OPERACAO: VERIFICA STATUS", 5, false);
                        gestor.log.Write("OPERACAO: VERIFICA STATUS");
                        OpVerificaStatus oVerificaStatus = new OpVerificaStatus(gestor);
                        retorno = oVerificaStatus.Executar();
                        // Only this case copies the operation code from the communicator's parsed
                        // reply into the request after Executar returns.
                        gestor.obRequisicao.CodigoRetorno = gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao;
                        // Only this case picks the next step from the boolean result: true gives
                        // SUCESSO_EMISSAO_CUPOM and false gives FALHA_TENTE_NOVAMENTE, whatever
                        // code the device returned.
                        ProximaEtapa.DefineRetorno(retorno ? ProximaEtapa.SUCESSO_EMISSAO_CUPOM : ProximaEtapa.FALHA_TENTE_NOVAMENTE, gestor);
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.CONFIGURA_REDE:
                      
                        gestor.SetMensagemAlert("OPERACAO: CONFIGURA REDE", 5, false);
                        gestor.log.Write("OPERACAO: CONFIGURA REDE");
                        OpConfiguraRede oConfiguraRede = new OpConfiguraRede(gestor);
                        retorno = oConfiguraRede.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.ATIVA_SAT:
                        gestor.SetMensagemAlert("OPERACAO: ATIVA SAT", 5, false);
                        gestor.log.Write("OPERACAO: ATIVA SAT");
                        OpAtivaSAT oAtivaSAT = new OpAtivaSAT(gestor);
                        retorno = oAtivaSAT.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.ASSOCIAR_ASSINATURA:
                        gestor.SetMensagemAlert("OPERACAO: ASSOCIAR ASSINATURA", 5, false);
                        gestor.log.Write("OPERACAO: ASSOCIAR ASSINATURA");
                        OpAssociarAssinaturaSAT oAssociarAssinaturaSAT = new OpAssociarAssinaturaSAT(gestor);
                        retorno = oAssociarAssinaturaSAT.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.CONSULTAR_NUMERO_SESSAO:
                        gestor.SetMensagemAlert("OPERACAO: CONSULTAR NUMERO SESSAO", 5, false);
                        gestor.log.Write("OPERACAO: CONSULTAR NUMERO SESSAO");
                        // This label is written without the square brackets used by the other
                        // three transaction entries.
                        gestor.RegistraLogTransacao("CONSULTAR NUMERO SESSAO");
                        OpConsultarNumeroSessao oConsultarNumeroSessao = new OpConsultarNumeroSessao(gestor);
                        retorno = oConsultarNumeroSessao.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.BLOQUEAR_SAT:
                        gestor.SetMensagemAlert("OPERACAO: BLOQUEAR SAT", 5, false);
                        gestor.log.Write("OPERACAO: BLOQUEAR SAT");
                        OpBloquearSAT oBloquearSAT = new OpBloquearSAT(gestor);
                        retorno = oBloquearSAT.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.DESBLOQUEAR_SAT:
                        gestor.SetMensagemAlert("OPERACAO: DESBLOQUEAR SAT", 5, false);
                        gestor.log.Write("OPERACAO: DESBLOQUEAR SAT");
                        OpDesbloquearSAT oDesbloquearSAT = new OpDesbloquearSAT(gestor);
                        retorno = oDesbloquearSAT.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.ATUALIZAR_SOFTWARE_SAT:
                        gestor.SetMensagemAlert("OPERACAO: ATUALIZAR SOFTWARE SAT", 5, false);
                        gestor.log.Write("OPERACAO: ATUALIZAR SOFTWARE SAT");
                        OpAtualizarSoftwareSAT oAtualizarSoftwareSAT = new OpAtualizarSoftwareSAT(gestor);
                        retorno = oAtualizarSoftwareSAT.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.EXTRAIR_LOG:
                        gestor.SetMensagemAlert("OPERACAO: EXTRAIR LOG", 5, false);
                        gestor.log.Write("OPERACAO: EXTRAIR LOG");
                        OpExtrairLogs oExtrairLogs = new OpExtrairLogs(gestor);
                        retorno = oExtrairLogs.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.TROCAR_CODIGO_ATIVACAO:
                        gestor.SetMensagemAlert("OPERACAO: TROCAR CODIGO ATIVACAO", 5, false);
                        gestor.log.Write("OPERACAO: TROCAR CODIGO ATIVACAO");
                        OpTrocarCodigoDeAtivacao oTrocarCodigoDeAtivacao = new OpTrocarCodigoDeAtivacao(gestor);
                        retorno = oTrocarCodigoDeAtivacao.Executar();
                        break;
                    case (Int32)Operacoes.Operacoes.CodOp.TESTE_FIM_A_FIM:
                        gestor.SetMensagemAlert("OPERACAO: TESTE FIM A FIM", 5, false);
                        gestor.log.Write("OPERACAO: TESTE FIM A FIM");
                        gestor.RegistraLogTransacao("[RealizaTesteFimAFim]");
                        OpTesteFimAFim oTesteFimAFim = new OpTesteFimAFim(gestor);
                        retorno = oTesteFimAFim.Executar();
                        break;
                    // An unknown code returns false with an internal-failure next step, the same
                    // outcome as an exception.
                    default:
                        // The default case writes no log line, only the alert and a transaction
                        // entry.
                        gestor.SetMensagemAlert("OPERACAO: DESCONHECIDO", 5, false);
                        gestor.RegistraLogTransacao("OPERACAO DESCONHECIDA");
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, gestor);
                        break;
                }
            
            } catch(Exception e){
                // Any exception from an operation or from the code conversion ends here. It is
                // logged with the method's label and given an internal-failure next step.
                gestor.log.Write("FALHA [TrataOperacao]", e);
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, gestor);
            }
            return retorno;

        }

        /// <summary>
        /// Static status check usable without a GerenteSAT; it fetches the communicator again
        /// because the gestor passed in may not have one yet.
        /// </summary>
        public static Boolean VerificaStatusSAT(ObGestor gestor)
        {
            try
            {
                Boolean retorno = false;
                // The communicator is fetched again on each call and stored on the gestor passed
                // in, replacing any it already had.
                gestor.fcomSAT = FactoryComSAT.GetInstancia(ConfiguracaoSAT.SistemaComunicador, gestor.log);
                // somenteTeste is set to false so the check runs as a real status query.
                OpVerificaStatus oVerificaStatus = new OpVerificaStatus(gestor) { somenteTeste = false };
                retorno = oVerificaStatus.Executar();
                return retorno;
            }
            catch (Exception erro)
            {
                // Unlike TrataOperacao, this method turns no error into a next step; any exception
                // reaches the caller.
                throw erro;
            }
            
        }
    }
}
