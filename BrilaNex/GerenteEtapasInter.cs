/*
 * Loops forever: each pass, unless Parametros.FalhaConexaoWebApi is set, opens an ObGestor session
 * tagged "INTER", sets its issuer configuration, hands it to CupomFiscalFactory to start a query
 * for Parametros.IdEmpresa, and then closes it. Any exception is shown in an error box through
 * JanelaPrincipal.Executa and logged through a second session.
 */
using System;
using CentralSAT.Interface;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal;

namespace BrilaNex
{
    public class GerenteEtapasInter
    {
        private readonly int Id;

        public GerenteEtapasInter(int id)
        {
            Id = id;
        }

        public void Iniciar()
        {
            // Never returns, so it holds the calling thread for good; the sleep runs on every
            // pass, including passes skipped because of a connection failure.
            while (true)
            {
                if (!Parametros.FalhaConexaoWebApi) AguardaTimer();

                System.Threading.Thread.Sleep(Parametros.TEMPO_PROXIMA_ETAPA);
            }
        }

        public void AguardaTimer()
        {
            try
            {
                var objGestor = new ObGestor();
                objGestor.Inicializar("INTER");
                objGestor.DefineConfiguracaoEmitente();

                var factory = CupomFiscalFactory.GetInstancia(objGestor);
                factory.Iniciaconsulta(Parametros.IdEmpresa);

                objGestor.Finalizar();

            }
            catch (Exception exc)
            {
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show(exc.Message, "Atenção", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error));

                var objGestor = new ObGestor();
                objGestor.Inicializar("INTER");
                objGestor.log.Write("FALHA GerenteEtapasInter", exc);
                objGestor.Finalizar();
            }
        }
    }
}
