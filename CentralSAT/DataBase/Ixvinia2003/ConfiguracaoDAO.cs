/*
 * Reads a company's configuration straight from the database. GetConfiguracao takes one of two
 * paths: the name "SAT" returns the stored Configuracao text from SATCONFIGURACOES, and any other
 * name builds the issuer record through GetConfiguracaoEmitenteSistema and returns it as JSON.
 * Both methods run their SQL through gestor.gerDB and write to gestor.log when no row is found.
 * Any exception is logged and then rethrown, so missing data gives an empty string or null while a
 * failed query gives an exception.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;
using System.Data;
using System.Text;

namespace CentralSAT.DataBase.Ixvinia2003
{
    public class ConfiguracaoDAO : ConfiguracaoFactory
    {
        /// <summary>
        /// Returns an empty string when the SAT row or the issuer is missing. The comparison is
        /// exact and case-sensitive, so "sat" takes the issuer path.
        /// </summary>
        public override string GetConfiguracao(int IdEmpresa, String nome, ObGestor gestor)
        {
            String retorno = "";
            try
            {
                if (nome.Equals("SAT"))
                {
                    string comandoSQL = String.Format("SELECT Configuracao FROM SATCONFIGURACOES WHERE Nome = '{0}' AND IdEmpresa = {1}", nome, IdEmpresa);
                    DataTable data = gestor.gerDB.ExecuteQuery1(comandoSQL);

                    if (data.Rows.Count > 0)
                    {
                        // Only the first column of the first row is read; any further matching
                        // rows are ignored.
                        retorno = data.Rows[0].Field<string>(0);
                    }
                    else
                    {
                        gestor.log.Write("NÃO EXISTEM CONFIGURAÇÔES");
                    }
                }
                else
                {
                    ObEmitenteSistema obEmi = GetConfiguracaoEmitenteSistema(IdEmpresa, gestor);
                    if (obEmi != null)
                        retorno = Funcoes.EncodeJSON(obEmi);
                    else
                        gestor.log.Write("EMITENTE NÃO ENCONTRADO");

                }
            }
            catch (Exception e)
            {
                gestor.log.Write("FALHA getConfiguracao", e);
                throw e;
            }

            return retorno;
        }

        /// <summary>
        /// Looks up the entity whose Codigo is M followed by the company id padded to six digits:
        /// IdEmpresa 42 gives 'M000042'. Returns null when no row exists.
        /// </summary>
        public override ObEmitenteSistema GetConfiguracaoEmitenteSistema(int IdEmpresa, ObGestor gestor)
        {
            ObEmitenteSistema retorno = null;

            try
            {
                StringBuilder sql = new StringBuilder();
                string cod = Convert.ToString(IdEmpresa).PadLeft(6, '0');

                // MSSQL joins strings with + and the other database types use ||, so the phone
                // text can be built inside the SQL. With DDD 11 and Telefone1 1234-5678 the result
                // is (11)-1234-5678, and with no DDD it is ()-1234-5678.
                string concat = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "+" : "||";

                // Each text column is wrapped in COALESCE with '' so the Field<string> reads below
                // get empty strings instead of nulls, and the Trim, Replace and PadLeft calls have
                // a value to work on.
                sql.AppendLine("SELECT COALESCE(RazaoSocial, '') RazaoSocial, COALESCE(NomeFantasia, '') NomeFantasia,");
                // CNPJ is cast to text so it can be padded: a stored value of 1234567000189 (13
                // digits) becomes 01234567000189 after PadLeft(14).
                sql.AppendLine(" COALESCE(cast(NumCNPJ as varchar(30)), '') NumCNPJ, COALESCE(NumInscricao, '') NumInscricao,");
                sql.AppendLine(" COALESCE(NumInscricaoMunicipal, '') NumInscricaoMunicipal,");
                sql.AppendLine(" ('(' "+concat+" COALESCE(cid.DDD, '') "+concat+" ')-' "+concat+" COALESCE(Telefone1, '')) Telefone1, ");
                sql.AppendLine(" COALESCE(cid.Nome, '') NomeCidade, COALESCE(Endereco, '') Endereco");

                sql.AppendLine(" FROM Entidades ent ");
                sql.AppendLine(" LEFT JOIN Cidades cid ON cid.Codigo = ent.CodCidade ");
                sql.AppendLine(" WHERE ent.Codigo = 'M" + cod + "'");

                DataTable data = gestor.gerDB.ExecuteQuery1(sql.ToString());
                if (data.Rows.Count > 0)
                {
                    // IE has its dots removed, so 123.456.789 becomes 123456789. IM, Telefone and
                    // Endereco are kept as stored, without Trim.
                    retorno = new ObEmitenteSistema()
                    {
                        CNPJ_CLI = data.Rows[0].Field<string>("NumCNPJ").PadLeft(14, '0'),
                        RazaoSocial = data.Rows[0].Field<string>("RazaoSocial").Trim(),
                        NomeFantasia = data.Rows[0].Field<string>("NomeFantasia").Trim(),
                        IE = data.Rows[0].Field<string>("NumInscricao").Replace(".", "").Trim(),
                        IM  = data.Rows[0].Field<string>("NumInscricaoMunicipal"),
                        Telefone  = data.Rows[0].Field<string>("Telefone1"),
                        Cidade  = data.Rows[0].Field<string>("NomeCidade").Trim(),
                        Endereco  = data.Rows[0].Field<string>("Endereco")
                    };
                    return retorno;
                }
                else
                    gestor.log.Write("NÃO ENCONTROU DADOS DA EMPRESA NO SISTEMA");

            }
            catch (Exception e)
            {
                gestor.log.Write("FALHA getConfiguracao", e);
                throw e;
            }

            return retorno;
        }
    }
}
