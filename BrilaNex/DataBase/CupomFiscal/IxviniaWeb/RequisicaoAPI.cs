/*
 * Records a successful SAT receipt in the web database. ExecutaProcedureSucesso reads the note's
 * TipoNotaCupom into obnf.TipoProcessamento. AtualizaDadosNotaFiscalSucesso uses that value to
 * decide whether to rewrite fiNotaFiscal. It then updates fiCupomFiscal in every case, with the
 * receipt number, SAT serial, key and a fixed message. Both methods log, raise a warning through
 * gestor and rethrow on failure.
 */
using CentralSAT.Objetos;
using BrilaNex.DataBase.CupomFiscal;
using BrilaNex.Objetos.CupomFiscal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Policy;

namespace BrilaNex.DataBase.CupomFiscal.IxviniaWeb
{
    public class RequisicaoAPI : RequisicaoFactory
    {
        public RequisicaoAPI(ObGestor gestor) : base(gestor)
        {
        }

        /// <summary>
        /// ATUALIZA O STATUS DA NOTA CASO TENHA SUCESSO NO PROCESSAMENTO DO SAT
        /// </summary>
        /// <param name="obr"></param>
        /// <param name="obnf"></param>
        /// <param name="gestor"></param>
        /// <returns></returns>
        public override bool AtualizaDadosNotaFiscalSucesso(ObRequisicao obr, ObNotaFiscal obnf, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                string query = "";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                // TipoProcessamento decides whether fiNotaFiscal is touched. 2 rewrites the
                // invoice as a SAT receipt (model 59, status 4). 1 leaves it unchanged. Any other
                // value leaves retorno false, but fiCupomFiscal below is still updated.
                if (obnf.TipoProcessamento == 2)
                {
                    // The note is matched by IdEmpresa and IdNotaFiscal, with CodControle used as
                    // the note id.
                    query = "UPDATE fiNotaFiscal SET NFeCampoChave=@CampoChaveSat, NFeChaveAcesso=@ChaveAcessoSat, Especie='SAT', Modelo=@Modelo, NFeStatusNota=@StatusNota, NumeroDocumento=@NumeroDocumento WHERE IdEmpresa=@IdEmpresa AND IdNotaFiscal=@CodControle";

                    Parametros.Add("CampoChaveSat", obr.CampoChaveNFe);
                    // Removes the "CFe" prefix so only the key itself is stored. The same is done
                    // for fiCupomFiscal below.
                    Parametros.Add("ChaveAcessoSat", obr.ChaveAcessoNFe.Replace("CFe", ""));
                    Parametros.Add("IdEmpresa", obnf.IdEmpresa);
                    Parametros.Add("CodControle", obnf.CodControle);
                    Parametros.Add("Modelo", "59");
                    Parametros.Add("StatusNota", "4");
                    Parametros.Add("NumeroDocumento", obr.nCFe);
                    gestor.log.Write("QUERY ATUALIZACAO: " + query);
                    gestor.ExecuteQuery(query, Parametros);
                    // Clearing is required because the second update reuses this dictionary and
                    // adds CodControle and Modelo again. Dictionary.Add would throw on those
                    // duplicate keys.
                    Parametros.Clear();
                    retorno = true;
                }
                else if (obnf.TipoProcessamento == 1)
                {
                    gestor.log.Write("PROCESSAMENTO Nota Fiscal + Cupom Fiscal - NAO ATUALIZA TABELA fiNotaFiscal");
                    retorno = true;
                }
                // GETDATE() takes the emission time from the database server's clock.
                // StatusImpCupom is set to 1, and the row is matched only by IdNotaFiscal, not by
                // company.
                query = "UPDATE fiCupomFiscal SET NumCupom=@NumCupom, NumEquipamento=@NumEquipamento, DataHoraEmissao=GETDATE(), StatusImpCupom=1, Modelo=@Modelo, Especie='SAT', ChaveAcesso=@ChaveAcesso,  CampoChave=@CampoChave, Mensagem=@Mensagem WHERE IdNotaFiscal=@CodControle";

                Parametros.Add("NumCupom", obr.nCFe);
                Parametros.Add("NumEquipamento", obr.nserieSAT);
                Parametros.Add("CodControle", obnf.CodControle);
                Parametros.Add("CampoChave", obr.CampoChaveNFe);
                Parametros.Add("ChaveAcesso", obr.ChaveAcessoNFe.Replace("CFe", ""));
                Parametros.Add("Modelo", "59");
                Parametros.Add("Mensagem", "Cupom Fiscal emitido através do SAT");
                gestor.log.Write("QUERY ATUALIZACAO 2: " + query);
                gestor.ExecuteQuery(query, Parametros);
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AtualizaDadosNotaFiscalSucesso] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AtualizaDadosNotaFiscalSucesso] FALHA CodControle[" + obnf.CodControle + "] - Mensagem: " + ex.Message);
                throw ex;
            }
            return retorno;

        }

        /// <summary>
        /// Runs a single select that copies TipoNotaCupom from the note into
        /// obnf.TipoProcessamento, the value AtualizaDadosNotaFiscalSucesso branches on. Returns
        /// false and leaves TipoProcessamento unchanged when the note is not found. A NULL column
        /// makes Convert.ToInt32 throw, and that exception is rethrown after the warning.
        /// </summary>
        public override bool ExecutaProcedureSucesso(ObNotaFiscal obnf, ObRequisicao obr, ObGestor gestor)
        {
            bool retorno = false;
            try
            {
                string query = "Select TipoNotaCupom FROM fiNotaFiscal WHERE IdEmpresa=@IdEmpresa AND IdNotaFiscal=@IdNotaFiscal";
                Dictionary<string, object> Parametros = new Dictionary<string, object>();
                Parametros.Add("IdEmpresa", obnf.IdEmpresa);
                Parametros.Add("IdNotaFiscal", obnf.CodControle);
                DataTable dt = gestor.ExecuteQuery(query, Parametros);
                if (dt.Rows.Count > 0)
                {
                    obnf.TipoProcessamento = Convert.ToInt32(dt.Rows[0]["TipoNotaCupom"]);
                    retorno = true;
                }


            }
            catch (Exception ex)
            {
                gestor.log.Write("[ExecutaProcedureSucesso] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[ExecutaProcedureSucesso] FALHA Controle[" + obnf.CodControle + "] - Mensagem: " + ex.Message);
                throw ex;
            }
            return retorno;
        }
    }
}
