/*
 * Supplies SAT print-user data from a source picked at runtime. GetInstancia returns an API-backed
 * or DAO-backed subclass based on gestor.IsWebApi. Subclasses list users, list print settings and
 * change one setting.
 */
using System.Collections.Generic;
using BrilaNex.Objetos.CupomFiscal;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;
using BrilaNex.Objetos;
using BrilaNex.SatFrame;

namespace BrilaNex.DataBase.CupomFiscal
{
    public abstract class UsuarioImpressaoFactory
    {
        protected ObGestor gestor;
        protected ObNotaFiscal obNotaFiscal;
        protected SatModel satModel;

        public abstract List<ObUsuario> AdquireUsuarios();

        /// <summary>
        /// Takes the setting to change and returns a list of settings.
        /// </summary>
        public abstract List<ObSatImpressao> AlteraUsuarioImpressao(ObSatImpressao obsi);

        public abstract List<ObSatImpressao> AdquireSatImpressao();

        public static UsuarioImpressaoFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new UsuarioImpressaoAPI(gestor);
            }
            else
            {
                return new UsuarioImpressaoDAO(gestor);
            }
        }

        public UsuarioImpressaoFactory(ObGestor gestor)
        {
            this.gestor = gestor;
        }
    }
}
