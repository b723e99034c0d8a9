/*
 * Provides the same printer-assignment management as the API variant, but reads the local Usuarios
 * table and writes through gestor.gerDB.UpdateReturnAffecteds. The existence check uses TOP or
 * FIRST depending on the configured database type. AlteraUsuarioImpressao maps Operacao to an
 * insert, update or delete and returns the reloaded assignments. Each method logs and warns on
 * failure instead of throwing, and returns what it has so far.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal.IxviniaWeb;
using BrilaNex.Objetos;
using BrilaNex.Objetos.CupomFiscal;
using System;
using System.Collections.Generic;
using System.Data;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public class UsuarioImpressaoDAO : UsuarioImpressaoFactory
    {
        public UsuarioImpressaoDAO(ObGestor gestor) : base(gestor)
        {


        }

        public override List<ObUsuario> AdquireUsuarios()
        {
            List<ObUsuario> retorno = new List<ObUsuario>();
            try
            {

                // Ordered by user code here, not by company as in the API variant.
                String query = "SELECT Codigo, Empresa, Nome, Apelido FROM Usuarios ORDER BY Codigo";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                DataTable dt = gestor.ExecuteQuery(query, Parametros);
                // An empty ObUsuario goes first, so a selection list offers a blank choice. It is
                // added only after the query succeeds, so if the query throws, the returned list
                // is empty.
                retorno.Add(new ObUsuario());
                if (dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {
                        ObUsuario us = new ObUsuario();
                        us.IdEmpresa = Convert.ToInt32(dr["Empresa"]);
                        us.IdUsuario = Convert.ToInt32(dr["Codigo"]);
                        us.Nome = Convert.ToString(dr["Nome"]);
                        us.Apelido = Convert.ToString(dr["Apelido"]);
                        // User 12 in company 5 gives "12-05", padded to 8 characters, then a
                        // space, then the nickname padded to 15.
                        us.Descricao = (us.IdUsuario + "-" + Convert.ToString(us.IdEmpresa).PadLeft(2, '0')).PadRight(8) + " " + us.Apelido.PadRight(15);
                        retorno.Add(us);
                    }

                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AdquireUsuarios] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AdquireUsuarios] FALHA - Mensagem: " + ex.Message);

            }

            return retorno;
        }

        /// <summary>
        /// Operacao 0 inserts, 1 updates and 2 deletes. The check below can change this value on
        /// the caller's object.
        /// </summary>
        public override List<ObSatImpressao> AlteraUsuarioImpressao(ObSatImpressao obsi)
        {
            try
            {
                string query = "";


              

                // SQL Server gets TOP 1 and any other configured type gets FIRST 1, the Firebird
                // form. The query only tests whether a row exists for this user and company.
                query = "SELECT " + (CentralSAT.Suporte.Parametros.TipoBanco == (int)CentralSAT.Suporte.Parametros.EnumTipoBanco.MSSQL ? "TOP" : "FIRST") + " 1 1 FROM SatImpressao WHERE CodUsuario='" + obsi.CodUsuario + "' AND Empresa='" + obsi.IdEmpresa + "'";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                DataTable dt = gestor.ExecuteQuery(query, Parametros);
                if (dt.Rows.Count > 0)
                {
                    // An existing row plus an insert request becomes an update, which keeps one
                    // row per user and company.
                    if (obsi.Operacao == 0)
                        obsi.Operacao = 1;
                }
                else
                {
                    // A missing row plus a delete request throws. The catch reports it as a
                    // warning, and the current list is still returned.
                    if (obsi.Operacao == 2)
                        throw new Exception("Não foi encontrado usuário para excluir");
                }

                if (obsi.Operacao == 0)
                {
                    // Single quotes in the printer name are doubled so the name stays inside the
                    // SQL string literal.
                    query = "INSERT INTO SatImpressao (CodUsuario,Empresa,Impressora) VALUES ('" + obsi.CodUsuario + "', '" + obsi.IdEmpresa + "', '" + (obsi.Impressora ?? "").Replace("'", "''") + "')";
                    Int32 numero = gestor.gerDB.UpdateReturnAffecteds(query);
                }
                else if (obsi.Operacao == 1)
                {
                    query = "UPDATE SatImpressao SET CodUsuario = '" + obsi.CodUsuario + "' , Empresa = '" + obsi.IdEmpresa + "' , Impressora = '" + (obsi.Impressora ?? "").Replace("'", "''") + "'  WHERE CodUsuario = '" + obsi.CodUsuario + "' AND Empresa = '" + obsi.IdEmpresa + "'";
                    Int32 numero = gestor.gerDB.UpdateReturnAffecteds(query);
                }
                else if (obsi.Operacao == 2)
                {
                    query = "DELETE FROM SatImpressao  WHERE CodUsuario = '" + obsi.CodUsuario + "' AND Empresa = '" + obsi.IdEmpresa + "'";
                    Int32 numero = gestor.gerDB.UpdateReturnAffecteds(query);
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AlteraUsuarioImpressao] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AlteraUsuarioImpressao] FALHA - Mensagem: " + ex.Message);
            }
            // Returns the table's state after the attempt, whether or not the write succeeded.
            return AdquireSatImpressao();
        }

        public override List<ObSatImpressao> AdquireSatImpressao()
        {
            List<ObSatImpressao> retorno = new List<ObSatImpressao>();
            try
            {

                // The LEFT JOIN to USUARIOS by Codigo keeps assignments whose user no longer
                // exists; these get an empty nickname.
                String query = "SELECT CodUsuario, si.Empresa, Impressora, usr.Apelido FROM SatImpressao as si LEFT JOIN USUARIOS usr ON usr.Codigo = si.CodUsuario";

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
                        // Marked as existing, so saving the row again updates it rather than
                        // inserting it.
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
