/*
 * Manages the table that assigns a printer to each user and company, using gestor's query methods,
 * and lists users from fwUsuario for selection. AlteraUsuarioImpressao turns the Operacao flag
 * into an insert, update or delete, then returns the reloaded list from AdquireSatImpressao, whose
 * rows come back marked as existing. Each method catches its own errors, logs them, raises a
 * warning through gestor and returns what it has, so callers get a list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CentralSAT.Objetos;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos;
using BrilaNex.Objetos.CupomFiscal;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public class UsuarioImpressaoAPI : UsuarioImpressaoFactory
    {
        public UsuarioImpressaoAPI(ObGestor gestor) : base(gestor)
        {


        }


        public override List<ObUsuario> AdquireUsuarios()
        {
            List<ObUsuario> retorno = new List<ObUsuario>();
            try
            {

                // Users come back ordered by company.
                String query = "SELECT IdUsuario, Nome, Apelido, IdEmpresa FROM fwUsuario ORDER BY IdEmpresa";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                DataTable dt = gestor.ExecuteQuery(query, Parametros);
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        ObUsuario us = new ObUsuario();
                        us.IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
                        us.IdUsuario = Convert.ToInt32(dr["IdUsuario"]);
                        us.Nome = Convert.ToString(dr["Nome"]);
                        us.Apelido = Convert.ToString(dr["Apelido"]);
                        // Builds a fixed-width label. User 7 in company 3 gives "7-03", padded to
                        // 8 characters, then a space, then the nickname padded to 15, so entries
                        // line up in a list.
                        us.Descricao = (us.IdUsuario + "-" + Convert.ToString(us.IdEmpresa).PadLeft(2, '0')).PadRight(8) + " " + us.Apelido.PadRight(15);
                        retorno.Add(us);
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure the returned list holds only the users read before the error.
                gestor.log.Write("[AdquireUsuarios] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AdquireUsuarios] FALHA - Mensagem: " + ex.Message);

            }

            return retorno;
        }

        /// <summary>
        /// Operacao 0 means insert, 1 means update and 2 means delete. The existence check below
        /// can change it, and the caller's object keeps the changed value.
        /// </summary>
        public override List<ObSatImpressao> AlteraUsuarioImpressao(ObSatImpressao obsi)
        {
            try
            {
                string query = "";




                query = "SELECT TOP 1 1 FROM SatImpressao WHERE CodUsuario='" + obsi.CodUsuario + "' AND Empresa='" + obsi.IdEmpresa + "'";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                DataTable dt = gestor.ExecuteQuery(query, Parametros);
                if (dt.Rows.Count > 0)
                {
                    // An insert for a user and company that already have a row becomes an update,
                    // so adding the same pair twice does not create a second row.
                    if (obsi.Operacao == 0)
                        obsi.Operacao = 1;
                }
                else
                {
                    // Deleting a row that does not exist throws here. The catch turns this into a
                    // warning, and the method still returns the current list.
                    if (obsi.Operacao == 2)
                        throw new Exception("Não foi encontrado usuário para excluir");
                }

                if (obsi.Operacao == 0)
                {
                    // Doubling single quotes keeps a printer name that contains an apostrophe
                    // inside the SQL string literal.
                    query = "INSERT INTO SatImpressao (CodUsuario,Empresa,Impressora) VALUES ('" + obsi.CodUsuario + "', '" + obsi.IdEmpresa + "', '" + (obsi.Impressora ?? "").Replace("'", "''") + "')";
                    gestor.ExecuteComando(query, null);
                }
                else if (obsi.Operacao == 1)
                {
                    query = "UPDATE SatImpressao SET CodUsuario = '" + obsi.CodUsuario + "' , Empresa = '" + obsi.IdEmpresa + "' , Impressora = '" + (obsi.Impressora ?? "").Replace("'", "''") + "'  WHERE CodUsuario = '" + obsi.CodUsuario + "' AND Empresa = '" + obsi.IdEmpresa + "'";
                    gestor.ExecuteComando(query, null);
                }
                else if (obsi.Operacao == 2)
                {
                    query = "DELETE FROM SatImpressao  WHERE CodUsuario = '" + obsi.CodUsuario + "' AND Empresa = '" + obsi.IdEmpresa + "'";
                    gestor.ExecuteComando(query, null);
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AlteraUsuarioImpressao] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AlteraUsuarioImpressao] FALHA - Mensagem: " + ex.Message);
            }
            // Reloads from the table even after a failure, so the caller receives what is stored
            // rather than what it sent.
            return AdquireSatImpressao();
        }

        /// <summary>
        /// Lists every printer assignment with the user's nickname. The LEFT JOIN keeps assignments
        /// whose user is not in fwUsuario, and these get an empty NomeUsuario because
        /// Convert.ToString returns "" for DBNull.
        /// </summary>
        public override List<ObSatImpressao> AdquireSatImpressao()
        {
            List<ObSatImpressao> retorno = new List<ObSatImpressao>();
            try
            {

                String query = "SELECT CodUsuario, si.Empresa, Impressora, usr.Apelido FROM SatImpressao as si LEFT JOIN fwUsuario usr ON usr.IdUsuario = si.CodUsuario";

                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                DataTable dt = gestor.ExecuteQuery(query, Parametros);

                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        ObSatImpressao si = new ObSatImpressao();
                        si.CodUsuario = Convert.ToInt32(dr["CodUsuario"]);
                        si.IdEmpresa = Convert.ToInt32(dr["Empresa"]);
                        si.Impressora = Convert.ToString(dr["Impressora"]);
                        si.NomeUsuario = Convert.ToString(dr["Apelido"]);
                        // Marking each row as 1 means that saving it again unchanged goes through
                        // the update path.
                        si.Operacao = 1;
                        retorno.Add(si);
                    }

                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AdquireSatImpressao] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AdquireSatImpressao] FALHA - Mensagem: " + ex.Message);

            }

            return retorno;
        }
    }
}
