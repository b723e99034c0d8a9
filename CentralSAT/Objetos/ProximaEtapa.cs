/*
 * Turns a next-step code into the text and status stored on the gestor's current request. GetHash
 * pairs each S/F code with its message, and DefineRetorno picks the status from the code's first
 * letter and the request's operation. It then writes code, message and status together.
 */
using System;
using System.Collections;

namespace CentralSAT.Objetos
{
    public class ProximaEtapa
    {
        public static readonly String SUCESSO_EMISSAO_CUPOM = "S000";
        public static readonly String FALHA_TENTE_NOVAMENTE = "F000";
        public static readonly String FALHA_VERIFIQUE_DADOS = "F001";
        public static readonly String FALHA_VERIFIQUE_CONFIGURACAO = "F002";
        public static readonly String FALHA_CUPOM_GRANDE = "F003";
        public static readonly String FALHA_CUPOM_EXPIRADO_CANCELAMENTO = "F004";
        public static readonly String FALHA_AQUISICAO_DADOS_NOTA = "F005";
        public static readonly String FALHA_INTERNA_CONTATE_SUPORTE = "F999";

        /// <summary>
        /// Built anew on every call; a code added to the constants needs its own entry here or it
        /// is reported as F999.
        /// </summary>
        private static Hashtable GetHash()
        {
            Hashtable hash = new Hashtable()
            {
                {SUCESSO_EMISSAO_CUPOM, "CUPOM EMITIDO - NÃO EXISTE PRÓXIMO PASSO"},
                {FALHA_TENTE_NOVAMENTE, "ESTOURO NO NÚMERO DE TENTATIVAS - TENTE NOVAMENTE"},
                {FALHA_VERIFIQUE_DADOS, "FALHA NOS DADOS DE ENVIO - VERIFIQUE OS DADOS"},
                {FALHA_VERIFIQUE_CONFIGURACAO, "FALHA NOS DADOS DE CONFIGURAÇÃO - VERIFIQUE CONFIGURAÇÔES E ATIVAÇÃO"},
                {FALHA_CUPOM_GRANDE, "FALHA DE CUPOM MUITO GRANDE - DIVIDA EM DOIS OU MAIS ARQUIVOS"},
                {FALHA_CUPOM_EXPIRADO_CANCELAMENTO, "FALHA NO CANCELAMENTO, CUPOM EMITIDO A MAIS DE 30 MINUTOS"},
                {FALHA_AQUISICAO_DADOS_NOTA, "FALHA NA AQUISICAO DOS DADOS DA NOTA, VERIFIQUE E TENTE NOVAMENTE"},
                {FALHA_INTERNA_CONTATE_SUPORTE, "FALHA INTERNA DO SISTEMA - CONTACTE O SUPORTE"}
            };
            return hash;
        }

        public static void DefineRetorno(String codigo, ObGestor gestor)
        {
            try
            {
                Hashtable hash = GetHash();
                // Status by prefix: S with operation "1" gives "4" (issued, not yet recorded in
                // the ERP), other S gives "2", F gives "3", and any other prefix keeps "0".
                String statusFinal = "0";
                if (codigo.StartsWith("S"))
                {
                    if (gestor.obRequisicao.Operacao == "1") statusFinal = "4";
                    else statusFinal = "2";
                }
                else if (codigo.StartsWith("F")) statusFinal = "3";

                if (hash.ContainsKey(codigo))
                {
                    gestor.obRequisicao.CodigoProximaEtapa = codigo;
                    gestor.obRequisicao.MensagemProximaEtapa = ((String)hash[codigo]);
                    gestor.obRequisicao.Status = statusFinal;
                }
                else
                {
                    // An unknown code is replaced by F999, but the status still follows its
                    // prefix: an unlisted "S123" on operation "1" ends with F999 and status "4".
                    gestor.obRequisicao.CodigoProximaEtapa = FALHA_INTERNA_CONTATE_SUPORTE;
                    gestor.obRequisicao.MensagemProximaEtapa = "FALHA INTERNA DO SISTEMA - CONTACTE O SUPORTE";
                    gestor.obRequisicao.Status = statusFinal;
                }
            }
            catch (Exception ex)
            {
                // A null code makes StartsWith throw and lands here; status "-1" marks this
                // failure apart from the ordinary F codes.
                gestor.log.Write("FALHA ObRetorno", ex);
                gestor.obRequisicao.CodigoProximaEtapa = FALHA_INTERNA_CONTATE_SUPORTE;
                gestor.obRequisicao.MensagemProximaEtapa = "FALHA INTERNA DO SISTEMA - CONTACTE O SUPORTE";
                gestor.obRequisicao.Status = "-1";
            }
        }
    }
}
