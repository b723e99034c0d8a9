/*
 * Records the result of a successful SAT emission in the Ixvinia2003 database, through one of two
 * routes the caller picks. AtualizaDadosNotaFiscalSucesso updates the NotasFiscais row directly
 * with a parameterized query. ExecutaProcedureSucesso instead calls the AtualizarCupomFiscal
 * procedure with values concatenated into the command text. Both pick their SQL dialect from
 * Parametros.TipoBanco and log through the shared ObGestor. On failure, both raise a warning
 * through the gestor and rethrow the exception.
 */
using CentralSAT.Objetos;
using BrilaNex.Objetos.CupomFiscal;
using System;
using System.Collections.Generic;
using System.Text;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    public class RequisicaoDAO : RequisicaoFactory
    {
        public RequisicaoDAO(ObGestor gestor) : base(gestor)
        {
        }



        public override bool AtualizaDadosNotaFiscalSucesso(ObRequisicao obr, ObNotaFiscal obnf, ObGestor gestor)
        {
            bool ret = false;
            try
            {   
                StringBuilder queryUp = new StringBuilder();
                string para_sqlTimestamp = string.Empty;

                // The timestamp is an SQL expression the server evaluates, so it is concatenated
                // into the query text rather than bound as a parameter. MSSQL gets a convert with
                // style 126; any other TipoBanco value gets the Sonumeros select over
                // Current_Timestamp.
                if (CentralSAT.Suporte.Parametros.TipoBanco == (int)CentralSAT.Suporte.Parametros.EnumTipoBanco.MSSQL) //SQL
                    para_sqlTimestamp = "cast(dbo.sonumeros(convert(varchar, getdate(), 126)) as varchar(20))";
                else
                    para_sqlTimestamp = "(Select Numero From Sonumeros(Cast(Current_Timestamp as Varchar(100))))";

                queryUp.AppendLine("Update NotasFiscais");
                queryUp.AppendLine("  SET StatusImpCupom = @StatusImpCupom");
                queryUp.AppendLine("     ,CampoChaveSat = @CampoChaveSat");
                queryUp.AppendLine("     ,ChaveAcessoSat = @ChaveAcessoSat");
                queryUp.AppendLine("     ,Especie = 'SAT'");
                queryUp.AppendLine("     ,Numcupom = @NumCupom");
                queryUp.AppendLine("     ,Modelo = @Modelo");
                queryUp.AppendLine("     ,NumEquipamentoCF = @NumEquipamentoCF ");
                queryUp.AppendLine("     ,StatusTransacao = 1");
                queryUp.AppendLine("     ,sqltimestamp = " + para_sqlTimestamp);
                queryUp.AppendLine("WHERE Empresa = @IdEmpresa");
                // Only rows with TipoControle 2 are matched, whatever TipoControle obnf carries.
                queryUp.AppendLine("  AND TipoControle = 2");
                queryUp.AppendLine("  AND CodControle = @CodControle");

                // Replace removes every "CFe" in the key, so "CFe123" becomes "123". A null
                // ChaveAcessoNFe throws here and ends up in the catch block below.
                Dictionary<string, object> parametros = new Dictionary<string, object>()
                {
                    { "StatusImpCupom", "1" },
                    { "CampoChaveSat", obr.CampoChaveNFe },
                    { "ChaveAcessoSat", obr.ChaveAcessoNFe.Replace("CFe", "") },
                    { "IdEmpresa", obnf.IdEmpresa },
                    { "CodControle", obnf.CodControle },
                    { "NumCupom", obr.nCFe },
                    { "Modelo", "59" },
                    { "NumEquipamentoCF", obr.nserieSAT }
                };

                gestor.log.Write("QUERY ATUALIZACAO: " + queryUp.ToString());
                // The affected-row count decides the outcome. Exactly 1 returns true. Zero returns
                // false with a warning, and so does more than one, even though those rows were
                // already written.
                int regs = gestor.gerDB.UpdateReturnAffecteds(queryUp.ToString(), parametros);


                if (regs == 1)
                {
                    gestor.log.Write("[AtualizaDadosNotaFiscalSucesso] UPDATE REALIZADO COM SUCESSO");
                    ret = true;
                }
                else if (regs < 1)
                {
                    gestor.log.Write("[AtualizaDadosNotaFiscalSucesso] FALHA NA REALIZACAO DO UPDATE - NAO ATUALIZOU NADA");
                    gestor.log.Write("==> StatusImpCupom: 1");
                    gestor.log.Write("==> CampoChaveNFe: " + obr.CampoChaveNFe);
                    gestor.log.Write("==> ChaveAcessoNFe: " + obr.ChaveAcessoNFe.Replace("CFe", ""));
                    gestor.log.Write("==> IdEmpresa: " + obnf.IdEmpresa);
                    gestor.log.Write("==> CodControle: " + obnf.CodControle);
                    gestor.log.Write("==> NumCupom: " + obr.nCFe);
                    gestor.log.Write("==> Modelo: 59");
                    gestor.log.Write("==> NumEquipamentoCF: " + obr.nserieSAT);

                    gestor.DisparaWarning("Emissão realizada com sucesso, porem não foi possivel atualizar o controle[" + obnf.CodControle + "] no IXVINIA");
                }
                else
                {
                    gestor.log.Write("[AtualizaDadosNotaFiscalSucesso] FALHA NA REALIZACAO DO UPDATE - ATUALIZOU MAIS QUE UM ITEM");
                    gestor.log.Write("==> StatusImpCupom: 1");
                    gestor.log.Write("==> CampoChaveNFe: " + obr.CampoChaveNFe);
                    gestor.log.Write("==> ChaveAcessoNFe: " + obr.ChaveAcessoNFe.Replace("CFe", ""));
                    gestor.log.Write("==> IdEmpresa: " + obnf.IdEmpresa);
                    gestor.log.Write("==> CodControle: " + obnf.CodControle);
                    gestor.log.Write("==> NumCupom: " + obr.nCFe);
                    gestor.log.Write("==> Modelo: 59");
                    gestor.log.Write("==> NumEquipamentoCF: " + obr.nserieSAT);

                    gestor.DisparaWarning("Emissão realizada com sucesso, porem houve mais de um registro atualizado para o controle[" + obnf.CodControle + "] no IXVINIA");
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AtualizaDadosNotaFiscalSucesso] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AtualizaDadosNotaFiscalSucesso] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + ex.Message);
                // After logging and warning, the exception reaches the caller, so a false return
                // only ever means a row count other than 1.
                throw ex;
            }

            return ret;
        }


        /// <summary>
        /// The parameter order is obnf, obr, the reverse of AtualizaDadosNotaFiscalSucesso. The
        /// procedure receives IdEmpresa, TipoControle and CodControle unquoted, followed by nCFe
        /// and nserieSAT as quoted literals.
        /// </summary>
        public override bool ExecutaProcedureSucesso(ObNotaFiscal obnf, ObRequisicao obr, ObGestor gestor)
        {
            bool ret = false;

            try
            {
                // MSSQL calls procedures with "exec"; every other database type uses "execute
                // procedure".
                string exec_query = CentralSAT.Suporte.Parametros.TipoBanco == (int)CentralSAT.Suporte.Parametros.EnumTipoBanco.MSSQL ? "exec" : "execute procedure";
                gestor.log.Write("NUMERO SERIE: "+ obr.nserieSAT);
                // The logged text shows nCFe and nserieSAT unescaped. A serial like 12'3 is logged
                // as '12'3' but sent as '12''3'.
                gestor.log.Write("QUERY ATUALIZACAO PROC: " + exec_query + " AtualizarCupomFiscal " + obnf.IdEmpresa + ", " + obnf.TipoControle + ", "
                     + obnf.CodControle + ", '" + obr.nCFe + "', '" + obr.nserieSAT + "'");

                gestor.gerDB.ExecuteQuery2(exec_query + " AtualizarCupomFiscal " + obnf.IdEmpresa + ", " + obnf.TipoControle + ", "
                     + obnf.CodControle + ", '" + EscapaTexto(obr.nCFe) + "', '" + EscapaTexto(obr.nserieSAT) + "'");

                // Success means only that ExecuteQuery2 returned without throwing; no row count is
                // checked.
                ret = true;
            }
            catch (Exception ex)
            {
                gestor.log.Write("[ExecutaProcedureSucesso] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[ExecutaProcedureSucesso] FALHA Controle[" + obnf.CodControle + "] - Mensagem: " + ex.Message);
                throw ex;
            }


            return ret;
        }

        /// <summary>
        /// Doubles each apostrophe so the value stays inside its quoted literal, for example O'K
        /// becomes O''K. A null object converts to an empty string and is sent as ''.
        /// </summary>
        private static string EscapaTexto(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }
    }
}
