/*
 * Gets a company's SAT configuration in two ways. GetConfiguracao sends the company id, the
 * configuration name and the access token to a remote API through gestor.gerAPI, and returns the
 * configuration XML from the response. GetConfiguracaoEmitenteSistema reads the issuing company's
 * registration data straight from the database with a SQL query. Both log failures through
 * gestor.log instead of throwing, so callers must check for an empty string or a null result.
 */
using System;
using System.Text;
using System.Data;
using System.Net.Http;
using System.Net.Http.Formatting;
using CentralSAT.Objetos;

namespace CentralSAT.DataBase.IxviniaWeb
{
    public class ConfiguracaoAPI : Ixvinia2003.ConfiguracaoFactory
    {
        public override string GetConfiguracao(int IdEmpresa, string nome, ObGestor gestor)
        {
            // Stays empty when the API reports failure or the call throws, so the caller receives
            // "" rather than an exception.
            string Xml = "";
            try
            {
                ConfiguracaoSatBO conEmitente = new ConfiguracaoSatBO()
                {
                    IdEmpresa = IdEmpresa,
                    Nome = nome,
                    Token = Suporte.Parametros.TokenAcessoSAT
                };
                // The request object is replaced by the API's response, and Retorno.Sucesso in
                // that response decides whether XmlConfiguracao is used.
                conEmitente = gestor.gerAPI.ExecutaConsulta<ConfiguracaoSatBO>("GetConfiguracao", conEmitente);

                if (conEmitente.Retorno.Sucesso)
                {
                    Xml = conEmitente.XmlConfiguracao;
                }
                else gestor.log.Write(conEmitente.Retorno.Mensagem);
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA getConfiguracao", ex);
            }

            return Xml;
        }

        /// <summary>
        /// Rotina que obtém as informações da empresa emissora
        /// </summary>
        /// <param name="gestor"></param>
        /// <returns></returns>
        public override ObEmitenteSistema GetConfiguracaoEmitenteSistema(int IdEmpresa, ObGestor gestor)
        {
            // Stays null when no row matches or the query throws.
            ObEmitenteSistema ret = null;

            try
            {
                StringBuilder query = new StringBuilder();
                // The id is padded to six digits and prefixed with 'M' in the WHERE clause; for
                // example 42 becomes "000042" and matches IdEntidade 'M000042'.
                string sIdEmpresa = System.Convert.ToString(IdEmpresa).PadLeft(6, '0');

                // ISNULL turns NULL columns into '', so Field<string> below yields empty strings
                // rather than null for these columns.
                query.AppendLine("SELECT ISNULL(RazaoSocial, '') RazaoSocial, ISNULL(NomeFantasia, '') NomeFantasia,");
                query.AppendLine(" ISNULL(NumCNPJ, '') NumCNPJ, ISNULL(NumInscricaoEstadual, '') NumInscricao,");
                query.AppendLine(" ISNULL(NumInscricaoMunicipal, '') NumInscricaoMunicipal, ");
                query.AppendLine(" ISNULL(TelefoneRes, '') Telefone1,");
                query.AppendLine(" ISNULL(cid.Nome, '') NomeCidade, ISNULL(Endereco, '') Endereco ");
                query.AppendLine("FROM tbEntidade ent ");
                // The LEFT JOIN keeps the company row when its city is missing; NomeCidade then
                // comes back as ''.
                query.AppendLine("LEFT JOIN tbCidade cid ON cid.IdCidade = ent.IdCidade ");
                query.AppendLine("WHERE ent.IdEntidade = 'M" + sIdEmpresa + "'");

                DataTable dtEntEmpresa = gestor.ExecuteQuery(query.ToString(), null);
                // Only the first row is read, even if more than one row matches.
                if (dtEntEmpresa.Rows.Count > 0)
                {
                    ret = new ObEmitenteSistema
                    {
                        CNPJ_CLI = dtEntEmpresa.Rows[0].Field<string>("NumCNPJ"),
                        RazaoSocial = dtEntEmpresa.Rows[0].Field<string>("RazaoSocial"),
                        NomeFantasia = dtEntEmpresa.Rows[0].Field<string>("NomeFantasia"),
                        IE = dtEntEmpresa.Rows[0].Field<string>("NumInscricao"),
                        IM = dtEntEmpresa.Rows[0].Field<string>("NumInscricaoMunicipal"),
                        Telefone = dtEntEmpresa.Rows[0].Field<string>("Telefone1"),
                        Cidade = dtEntEmpresa.Rows[0].Field<string>("NomeCidade"),
                        Endereco = dtEntEmpresa.Rows[0].Field<string>("Endereco")
                    };
                    return ret;
                }
                else gestor.log.Write("NÃO ENCONTROU DADOS DA EMPRESA NO SISTEMA");
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA getConfiguracao", ex);
            }
            return ret;
        }
    }
}
