/*
 * Parses a pipe-delimited SAT response into public fields that the operations read after a send.
 * The raw split is kept in camposResp, so callers can index fields directly beyond what is decoded
 * here.
 */
using System;
using System.Windows.Forms;
using CentralSAT.Interface;
using CentralSAT.Suporte;


namespace CentralSAT.SAT
{
    public class RetornoSAT
    {
        public String NumeroSessao;
        public String CodigoRetornoOperacao;
        public String MensagemRetornoOperacao;
        public String CodigoAlerta;
        public String CodigoMensagemSEFAZ;
        public String MensagemSEFAZ;
        public String DadosComplementares;
        public String MensagemRetorno;

        /// <summary>
        /// Holds the raw split of the last decoded message, indexed from 0, where 0 is the session
        /// number and 1 is the return code.
        /// </summary>
        public String[] camposResp;
        public RetornoSAT()
        {
            Limpar();
        }

        /// <summary>
        /// Resets the decoded fields to empty strings, which keeps CodigoRetornoOperacao non-null
        /// for the Equals check in DecodificaRetorno.
        /// </summary>
        public void Limpar()
        {
            NumeroSessao = "";
            CodigoRetornoOperacao = "";
            MensagemRetornoOperacao = "";
            CodigoMensagemSEFAZ = "";
            MensagemSEFAZ = "";
            DadosComplementares = "";
        }

        /// <summary>
        /// Layout depends on field count. Six or more fields include an alert code at index 2,
        /// which shifts the message and SEFAZ fields to indexes 3–5, while exactly five fields omit
        /// it. For example, "1|2|3|4|5|6|7" gives the alert "3" and extra data "&lt;7&gt;". A null
        /// message throws inside the try and yields false.
        /// </summary>
        public virtual Boolean DecodificaRetorno(String mensagem, LogFile log)
        {
            try
            {
                this.MensagemRetorno = mensagem;
                log.Write("RESPOSTA XXX: " + mensagem);
                camposResp = mensagem.Split('|');
                // With a single field, the session number and code keep their previous values.
                if (camposResp.Length > 1)
                {
                    NumeroSessao = camposResp[0]; 
                    CodigoRetornoOperacao = camposResp[1];
                }

                if (camposResp.Length > 5)
                {
                    CodigoAlerta = camposResp[2];
                    MensagemRetornoOperacao = camposResp[3];
                    CodigoMensagemSEFAZ = camposResp[4];
                    MensagemSEFAZ = camposResp[5];
                }
                else if (camposResp.Length > 4)
                {
                    MensagemRetornoOperacao = camposResp[2];
                    CodigoMensagemSEFAZ = camposResp[3];
                    MensagemSEFAZ = camposResp[4];
                }

                // Data follows MensagemSEFAZ, from index 6, each field wrapped as a "<...>" item.
                if (camposResp.Length > 5)
                {
                    string dados = "";
                    for (Int32 i = 6; i < camposResp.Length; i++)
                    {
                        dados = dados + "<" + camposResp[i] + ">";
                    }
                    DadosComplementares = dados;
                }

                // Code 10001 shows a warning through JanelaPrincipal.Executa and reports failure,
                // although the fields stay filled.
                if (CodigoRetornoOperacao.Equals("10001"))
                {
                    JanelaPrincipal.Executa(() => MessageBox.Show("Código de ativação inválido, verifique as configurações", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning));
                    return false;
                }

                log.Write("RETORNO SUCESSO: " + CodigoRetornoOperacao);
                return true;
            }
            catch (Exception erro)
            {
                log.Write("FALHA [decodificaRetorno]", erro);
            }
            return false;
        }
    }
}
