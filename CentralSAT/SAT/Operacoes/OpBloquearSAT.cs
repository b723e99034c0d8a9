/*
 * Blocks the SAT device through a call that carries only a fresh session number. Executar requires
 * both status checks to pass before ExecutarFP runs, and logs any exception as an internal
 * failure. ExecutarFP sends one call per attempt and maps the reply code to a ProximaEtapa
 * outcome.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;

namespace CentralSAT.SAT.Operacoes
{
    public class OpBloquearSAT : Operacoes
    {
        public OpBloquearSAT(ObGestor gestor)
          : base(gestor)
        {
        }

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
            if (tentativa >= 4)
            {
                this.gestor.log.Write(string.Format("Estou Tentativas no enviaCupom [TENTATIVAS: {0}]", tentativa));
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, this.gestor);
                return false;
            }
            this.gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            // No other input is sent. When the call fails, ExecNovaTentativa receives the limit 3
            // and the current attempt count.
            if (!this.gestor.fcomSAT.GetBloquearSAT(this.gestor.obRequisicao.NumeroSessao))
                return this.ExecNovaTentativa(3, tentativa);
            // Codes missing from this switch return false with no outcome set. A non-numeric code
            // throws and becomes an internal failure in Executar.
            switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
            {
                // Two codes are treated as success, and both read response fields 1 to 4.
                case 16000:
                case 16002:
                    this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                    this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                    this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[2];
                    this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                    this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                    return true;
                case 16001:
                case 16004:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                    break;
                case 16099:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    break;
                // Only this code, besides a failed call, is handed to ExecNovaTentativa.
                case 16098:
                    return this.ExecNovaTentativa(3, tentativa);
            }
            return false;
        }
    }
}
