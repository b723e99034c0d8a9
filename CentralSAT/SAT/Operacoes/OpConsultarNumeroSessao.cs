/*
 * Runs the two status checks, then queries the device with ExecutarFP. That method maps the reply
 * code to a ProximaEtapa outcome and copies fields 1 to 4 of the response onto the request. Unlike
 * the other operations, ExecutarFP leaves the request's NumeroSessao unchanged.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;

namespace CentralSAT.SAT.Operacoes
{
    /// <summary>
    /// Asks the device about the request's session number, each attempt under a new session
    /// number of its own.
    /// </summary>
    public class OpConsultarNumeroSessao : Operacoes
    {
        public OpConsultarNumeroSessao(ObGestor gestor)
          : base(gestor)
        {
        }

        /// <summary>
        /// Any exception from the status checks or from ExecutarFP is logged, and the outcome is
        /// set to internal failure.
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
                        this.gestor.log.Write("BLOQUEAR SAT");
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
            // With attempt counts 0 to 3 allowed, up to four queries are sent.
            if (tentativa >= 4)
            {
                this.gestor.log.Write(string.Format("Estou Tentativas no enviaCupom [TENTATIVAS: {0}]", tentativa));
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, this.gestor);
                return false;
            }
            // The request's NumeroSessao is the session asked about; each attempt is sent under a
            // new session number of its own. A failed call counts as a retry rather than a final
            // failure.
            if (!this.gestor.fcomSAT.GetConsultarNumeroSessao(Funcoes.RandomNumber(), this.gestor.obRequisicao.NumeroSessao))
                return this.ExecNovaTentativa(3, tentativa);
            // A code not listed here returns false with no outcome set by this method.
            switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
            {
                // Success fills the request's return fields from response fields 1 to 4.
                case 11000:
                    this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                    this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                    this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[2];
                    this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                    this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                    return true;
                case 11001:
                case 11002:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                    break;
                case 11003:
                case 11099:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    break;
                // This code and a failed call both go to ExecNovaTentativa, with the limit 3 and
                // the current attempt count.
                case 11098:
                    return this.ExecNovaTentativa(3, tentativa);
            }
            return false;
        }
    }
}
