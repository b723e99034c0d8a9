/*
 * Asks the SAT device to associate a signature with the software house CNPJ and the client CNPJ.
 * Executar calls VerificaStatus and then VerificaStatusOperacional, and runs ExecutarFP only when
 * both return true. Any exception in that chain is logged and turned into an internal-failure
 * outcome. ExecutarFP sends the request under a new session number. It then maps the device's
 * reply code to a ProximaEtapa outcome and copies the reply fields onto the request.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using static CentralSAT.Suporte.Parametros;
using System;

namespace CentralSAT.SAT.Operacoes
{
    public class OpAssociarAssinaturaSAT : Operacoes
    {
        public OpAssociarAssinaturaSAT(ObGestor gestor)
          : base(gestor)
        {
        }

        /// <summary>
        /// Returns true only when ExecutarFP took its success path; every other route returns
        /// false.
        /// </summary>
        public override bool Executar()
        {
            try
            {
                if (this.VerificaStatus(0))
                {
                    this.gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (this.VerificaStatusOperacional(0))
                    {
                        this.gestor.log.Write("OpAssociarAssinaturaSAT");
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
            // Attempts are counted from 0. Counts 0 to 3 reach the device, while a count of 4 or
            // more stops with a try-again outcome before any call is made.
            if (tentativa >= 4)
            {
                this.gestor.log.Write(string.Format("Estou Tentativas no enviaCupom [TENTATIVAS: {0}]", tentativa));
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, this.gestor);
                return false;
            }
            // A new random session number is stored on the request before each call, so every
            // attempt goes out under its own number.
            this.gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            string CNPJ_SH = null;
            // A failure reading the software house CNPJ is logged, leaving the value null and
            // letting the device reject it through its reply code instead of aborting here.
            try
            {
                CNPJ_SH = ConfiguracaoSAT.CNPJ_SH;
            }
            catch (Exception ex)
            {
                this.gestor.log.Write("FALHA LENDO O CNPJ DA SOFTWARE HOUSE", ex);
            }
            string CNPJ_CLI = this.gestor.ConfiguracaoEmitente.CNPJ_CLI;
            // When the call itself reports failure, ExecNovaTentativa gets the limit 3 and the
            // current attempt count, and its result is returned.
            if (!this.gestor.fcomSAT.GetAssociarAssinatura(this.gestor.obRequisicao.NumeroSessao, CNPJ_SH, CNPJ_CLI))
                return this.ExecNovaTentativa(3, tentativa);
            // The reply code is a string, and Convert.ToInt32 throws on a non-numeric one, which
            // Executar's catch turns into an internal failure. Codes not listed here fall through
            // to return false without setting an outcome here.
            switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
            {
                case 13000:
                    this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                    // This path reads response fields 1 to 4. A reply with fewer than five fields
                    // throws IndexOutOfRangeException and ends as an internal failure.
                    this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                    this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[2];
                    this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                    this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                    return true;
                case 13001:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                    break;
                case 13002:
                case 13003:
                case 13004:
                case 13099:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    break;
                case 13098:
                    // This code is handed to ExecNovaTentativa the same way as a failed call,
                    // instead of setting a final outcome.
                    return this.ExecNovaTentativa(3, tentativa);
            }
            return false;
        }
    }
}
