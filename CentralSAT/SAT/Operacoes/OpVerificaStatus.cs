/*
 * Checks the device status and then its operational status, in that order, and returns true only
 * when both pass. somenteTeste picks between two modes. In the default test mode, true is passed
 * as a second argument to both checks, and exceptions are swallowed with no log and no outcome.
 * With the flag cleared, the run logs its progress, and an exception sets the internal-failure
 * outcome.
 */
using CentralSAT.Objetos;
using System;

namespace CentralSAT.SAT.Operacoes
{
    public class OpVerificaStatus : Operacoes
    {
        /// <summary>
        /// Public and true after construction, so callers must clear it before Executar for the
        /// logging mode.
        /// </summary>
        public bool somenteTeste;

        public OpVerificaStatus(ObGestor gestor)
          : base(gestor)
        {
            this.somenteTeste = true;
        }

        public override bool Executar()
        {
            try
            {
                if (!this.somenteTeste)
                {
                    this.gestor.log.Write("CONSULTANDO STATUS");
                    if (this.VerificaStatus(0))
                    {
                        this.gestor.log.Write("CONSULTANDO STATUS OPERACIONAL");
                        if (this.VerificaStatusOperacional(0))
                            return true;
                    }
                }
                else if (this.VerificaStatus(0, true) && this.VerificaStatusOperacional(0, true))
                    return true;
            }
            catch (Exception ex)
            {
                // In test mode an exception is ignored, and false is returned with no log entry or
                // outcome.
                if (!this.somenteTeste)
                {
                    this.gestor.log.Write("FALHA Executar", ex);
                    ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_INTERNA_CONTATE_SUPORTE, this.gestor);
                }
            }
            return false;
        }
    }
}
