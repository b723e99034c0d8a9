/*
 * Sends a network configuration to the SAT device. The XML for that configuration is the request's
 * XmlRequisicao, passed through unchanged. Executar runs the status checks before ExecutarFP, and
 * turns exceptions into an internal-failure outcome. ExecutarFP maps the reply code to a
 * ProximaEtapa outcome, with 12000 as the only success code.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;

namespace CentralSAT.SAT.Operacoes
{
    public class OpConfiguraRede : Operacoes
    {
        public OpConfiguraRede(ObGestor gestor)
          : base(gestor)
        {
        }

        public override bool Executar()
        {
            try
            {
                new Cortes(this.gestor.obRequisicao.XmlRequisicao);
                if (this.VerificaStatus(0))
                {
                    this.gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                    if (this.VerificaStatusOperacional(0))
                    {
                        this.gestor.log.Write("CONFIGURA REDE");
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
        /// After four attempts, counted 0 to 3, the method stops with a try-again outcome.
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
            // The whole request XML goes to the device under a new session number. A failed call
            // goes to ExecNovaTentativa with limit 3.
            if (!this.gestor.fcomSAT.GetConfiguracaoRede(this.gestor.obRequisicao.NumeroSessao, this.gestor.obRequisicao.XmlRequisicao))
                return this.ExecNovaTentativa(3, tentativa);
            // Any code outside these cases returns false without an outcome. A non-numeric code
            // throws into Executar's catch.
            switch (Convert.ToInt32(this.gestor.fcomSAT.retornoSAT.CodigoRetornoOperacao))
            {
                // Reads response fields 1 to 4. A shorter reply throws IndexOutOfRangeException
                // and becomes an internal failure.
                case 12000:
                    this.gestor.log.Write("\r\n\r\nTAMANHO DA RESPOSTA: " + this.gestor.fcomSAT.retornoSAT.camposResp.Length);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.SUCESSO_EMISSAO_CUPOM, this.gestor);
                    this.gestor.obRequisicao.CodigoRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[1];
                    this.gestor.obRequisicao.MensagemRetorno = this.gestor.fcomSAT.retornoSAT.camposResp[2];
                    this.gestor.obRequisicao.CodigoRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[3];
                    this.gestor.obRequisicao.MensagemRetornoSEFAZ = this.gestor.fcomSAT.retornoSAT.camposResp[4];
                    return true;
                case 12001:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_CONFIGURACAO, this.gestor);
                    break;
                case 12002:
                case 12099:
                    this.DefineRetornoFalha();
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_VERIFIQUE_DADOS, this.gestor);
                    break;
                // Retried through ExecNovaTentativa in the same way as a failed call.
                case 12098:
                    return this.ExecNovaTentativa(3, tentativa);
            }
            return false;
        }
    }
}
