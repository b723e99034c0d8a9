/*
 * Activates the SAT device, sending the software house CNPJ and the state code from
 * ConfiguracaoSAT. It runs the same two status checks as the other operations before the device
 * call, and turns exceptions into an internal-failure outcome. ExecutarFP groups the reply codes
 * so that several different codes can lead to success, to a configuration or data failure, or to
 * another attempt.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using static CentralSAT.Suporte.Parametros;
using System;

namespace CentralSAT.SAT.Operacoes
{
    public class OpAtivaSAT : Operacoes
    {
        public OpAtivaSAT(ObGestor gestor)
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
                        this.gestor.log.Write("ATIVANDO SAT");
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

        /// <summary>
        /// Called first with attempt 0. An attempt count of 4 or more ends here with a try-again
        /// outcome.
        /// </summary>
        protected override bool ExecutarFP(int tentativa)
        {
            if (tentativa >= 4)
            {
                this.gestor.log.Write(string.Format("Estou Tentativas no enviaCupom [TENTATIVAS: {0}]", tentativa));
                ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_TENTE_NOVAMENTE, this.gestor);
                return false;
            }
            this.gestor.obRequisicao.NumeroSessao = Funcoes.RandomNumber();
            string CNPJ_SH = null;
            // An exception reading the software house CNPJ is logged and null is sent, so the
            // device's reply decides the outcome.
            try
            {
                CNPJ_SH = ConfiguracaoSAT.CNPJ_SH;
            }
            catch (Exception ex)
            {
                this.gestor.log.Write("FALHA LENDO O CNPJ DA SOFTWARE HOUSE", ex);
            }
            // The literal 1 is passed unchanged as the second argument to GetAtivaSAT. UF is read
            // without a try block, so an exception from it propagates to Executar's catch.
            if (!this.gestor.fcomSAT.GetAtivaSAT(this.gestor.obRequisicao.NumeroSessao, 1, CNPJ_SH, ConfiguracaoSAT.UF))
                return this.ExecNovaTentativa(3, tentativa);
            // An unparseable code throws into Executar's catch, and a code outside these cases
            // returns false with no outcome set here.
            switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
            {
                // Three codes share the success path, and each of them reads fields 1 to 4 of the
                // response.
                case 4000:
                case 4003:
                case 4006:
                    this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                    this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                    this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[2];
                    this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                    this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                    return true;
                case 4004:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                    break;
                case 4002:
                case 4007:
                case 4099:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    break;
                // These three codes do not set a final outcome; they go to ExecNovaTentativa with
                // limit 3, just like a call that returns false.
                case 4001:
                case 4005:
                case 4098:
                    return this.ExecNovaTentativa(3, tentativa);
            }
            return false;
        }
    }
}
