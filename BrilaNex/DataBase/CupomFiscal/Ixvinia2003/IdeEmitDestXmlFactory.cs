/*
 * Base class that fills the SAT model with a note's issuer, recipient and delivery data.
 * GetInstancia picks the API or database subclass according to gestor.IsWebApi. GetDados stores
 * the note and model in fields before calling the three subclass steps.
 */
using CentralSAT.Objetos;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos.CupomFiscal;
using BrilaNex.SatFrame;
using System;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public abstract class IdeEmitDestXmlFactory
    {
        protected ObGestor gestor;
        protected ObNotaFiscal obnf;
        protected string UfEmitente;
        protected SatModel satModel;
        protected object cj;

        protected abstract Boolean GetDadosEmitente();

        protected abstract Boolean GetDadosDestinatario();

        protected abstract Boolean GetDadosEntrega();

        public static IdeEmitDestXmlFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new IdeEmitDestXmlAPI(gestor);
            }
            else
            {
                return new IdeEmitDestXmlDAO(gestor);
            }
        }

        public IdeEmitDestXmlFactory(ObGestor gestor)
        {
            this.gestor = gestor;
        }

        /// <summary>
        /// Runs the emitter, recipient and delivery steps in that order and stops at the first one
        /// that returns false, so no later step runs after a failure. Returns true only when all
        /// three succeed.
        /// </summary>
        public Boolean GetDados(ObNotaFiscal obnf, SatModel satModel)
        {
            Boolean retorno = false;

            this.obnf = obnf;
            this.satModel = satModel;
            if (GetDadosEmitente())
            {
                if (GetDadosDestinatario())
                {
                    if (GetDadosEntrega())
                    {
                        retorno = true;
                    }
                }
            }
            return retorno;
        }
    }
}
