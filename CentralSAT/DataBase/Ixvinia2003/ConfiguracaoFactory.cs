/*
 * Abstract source of configuration. GetInstancia returns the web API implementation when
 * gestor.IsWebApi is set and the database one otherwise. The two shortcut methods call the chosen
 * GetConfiguracao with the fixed names "SAT" and "EMITENTE".
 */
using System;
using System.Windows.Forms;
using CentralSAT.Objetos;
using CentralSAT.Suporte;

namespace CentralSAT.DataBase.Ixvinia2003
{
    public abstract class ConfiguracaoFactory
    {
        public abstract string GetConfiguracao(int IdEmpresa, String nome, ObGestor gestor);
        public abstract ObEmitenteSistema GetConfiguracaoEmitenteSistema(int IdEmpresa, ObGestor gestor);

        public static ConfiguracaoFactory GetInstancia(ObGestor gestor)
        {
            if (gestor.IsWebApi)
            {
                return new DataBase.IxviniaWeb.ConfiguracaoAPI();
            }
            else
            {
                return new ConfiguracaoDAO();
            }
        }

        public string GetConfiguracaoGeral(int IdEmpresa, ObGestor gestor)
        {
            return GetConfiguracao(IdEmpresa, "SAT", gestor);
        }

        public string GetConfiguracaoEmitente(int IdEmpresa, ObGestor gestor)
        {
            return GetConfiguracao(IdEmpresa, "EMITENTE", gestor);
        }

        public static void AtualizaConfiguracaoEmitente(string confEmitente, ObGestor gestor)
        {
            // Single quotes are doubled so the JSON text stays inside the SQL literal, and a null
            // text is stored as ''. Only the existing row for Parametros.IdEmpresa is updated; no
            // row is inserted.
            string sql = "UPDATE SatConfiguracoes SET Configuracao = '" + (confEmitente ?? "").Replace("'", "''") + "' WHERE Nome = 'EMITENTE' AND IdEmpresa = " + Parametros.IdEmpresa;
            gestor.ExecuteQuery1(sql);
        }


    }
}
