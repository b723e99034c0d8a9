/*
 * Loads the issuer and recipient records of a fiscal note from tbEntidade and tbCidade through SQL
 * queries and copies them into satModel's issuer, recipient and delivery sections, logging each
 * result table as XML. The three overrides share state through fields and must run in order.
 * GetDadosEmitente sets UfEmitente, which the recipient query embeds. GetDadosDestinatario builds
 * EnderecoEntrega, which GetDadosEntrega reads. Each method catches its own exceptions and reports
 * failure through its bool result rather than throwing.
 */
using System;
using System.IO;
using System.Data;
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;

namespace BrilaNex.DataBase.CupomFiscal.IxviniaWeb
{
    /// <summary>
    /// Overrides three hooks of the base factory, and each hook fills one section of satModel from
    /// the obnf note.
    /// </summary>
    public class IdeEmitDestXmlAPI : IdeEmitDestXmlFactory
    {
        /// <summary>
        /// Holds the issuer query result; only its first row is read, and the table is kept so it
        /// can be serialized to the log.
        /// </summary>
        DataTable dtEmitente;
        DataTable dtDestinatario;
        /// <summary>
        /// Holds an anonymous object, so members such as Logradouro are bound at run time; it stays
        /// null until GetDadosDestinatario finds a recipient row.
        /// </summary>
        dynamic EnderecoEntrega;

        /// <summary>
        /// The base constructor already receives gestor; the body assigns the same instance to the
        /// inherited field.
        /// </summary>
        public IdeEmitDestXmlAPI(ObGestor gestor) : base(gestor)
        {
            this.gestor = gestor;
        }

        /// <summary>
        /// Doubles single quotes so a value stays one SQL string literal, e.g. O'Brien becomes
        /// O''Brien; a null value gives an empty string through Convert.ToString(object).
        /// </summary>
        private static string TextoSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when the EmpresaMestre row exists and the issuer section was built;
        /// otherwise it returns false and leaves satModel untouched.
        /// </summary>
        protected override bool GetDadosEmitente()
        {
            bool ok = false;
            try
            {
                System.Text.StringBuilder sql = new System.Text.StringBuilder();
                sql.Clear();
                sql.AppendLine("Select");
                sql.AppendLine("  Ent.IdEntidade,");
                sql.AppendLine("  Ent.NumCNPJ,");
                sql.AppendLine("  Ent.RazaoSocial,");
                sql.AppendLine("  Ent.NumInscricaoEstadual as IE,");
                sql.AppendLine("  Ent.NomeFantasia,");
                sql.AppendLine("  Ent.NumInscricaoMunicipal as IM,");
                sql.AppendLine("  Ent.Logradouro as Endereco,");
                sql.AppendLine("  Ent.Numero,");
                sql.AppendLine("  Ent.Complemento,");
                sql.AppendLine("  Ent.Bairro,");
                sql.AppendLine("  Ent.CEP,");
                sql.AppendLine("  Ent.TelefoneCom1, ");
                // ISNULL gives empty or zero defaults when the left join finds no city, so the UF
                // and city columns are never DBNull.
                sql.AppendLine("  ISNULL(Cid.IdEstado, '') as UF,");
                sql.AppendLine("  ISNULL(Cid.CodigoIBGE, 0) as CodMunicipioIBGE,");
                sql.AppendLine("  ISNULL(Cid.Nome, '') as NomeCidade");
                sql.AppendLine("  From tbEntidade Ent");
                sql.AppendLine("  Left Join tbCidade Cid on Ent.IdCidade = Cid.IdCidade");
                sql.AppendLine("  Left Join tbEntidade EntDestinatario on EntDestinatario.IdEntidade = '" + TextoSql(obnf.CodEntidade) + "'");
                sql.AppendLine("  Left Join tbCidade CidDestinatario on CidDestinatario.IdCidade = EntDestinatario.IdCidade");
                sql.AppendLine("  WHERE Ent.IdEntidade='" + TextoSql(obnf.EmpresaMestre) + "'");
                this.dtEmitente = gestor.ExecuteQuery1(sql.ToString());
                // An empty result skips all model updates, and the method returns false.
                if (this.dtEmitente.Rows.Count > 0)
                {
                    // DataTable.WriteXml throws when TableName is empty, so the name must be set
                    // before the log dump below.
                    dtEmitente.TableName = "emit";
                    DataRow linhaTabelaEmp = this.dtEmitente.Rows[0];
                    // The CEP is stripped of its hyphen and parsed as an integer, so "01310-100"
                    // becomes 1310100 and the leading zero is dropped.
                    satModel.InfoEmitente = new SatFrame.InfoEmitente
                    {
                        NumCpfCnpj = Funcoes.GetValueString(linhaTabelaEmp["NumCNPJ"]),
                        RazaoSocial = Funcoes.GetValueString(linhaTabelaEmp["RazaoSocial"]),
                        NumInscricaoEstadual = Funcoes.GetValueString(linhaTabelaEmp["IE"]),
                        NomeFantasia = Funcoes.GetValueString(linhaTabelaEmp["NomeFantasia"]),
                        NumInscricaoMunicipal = Funcoes.GetValueString(linhaTabelaEmp["IM"]),
                        NomeMunicipio = Funcoes.GetValueString(linhaTabelaEmp["NomeCidade"]),
                        Logradouro = Funcoes.GetValueString(linhaTabelaEmp["Endereco"]),
                        Numero = Funcoes.GetValueString(linhaTabelaEmp["Numero"]),
                        Complemento = Funcoes.GetValueString(linhaTabelaEmp["Complemento"]),
                        Bairro = Funcoes.GetValueString(linhaTabelaEmp["Bairro"]),
                        Cep = Funcoes.GetValueInt(Convert.ToString(linhaTabelaEmp["CEP"]).Replace("-", ""))
                    };
                    // UfEmitente is stored for GetDadosDestinatario, which embeds it in its
                    // tbEstado join, so this method must run first.
                    this.UfEmitente = Funcoes.GetValueString(linhaTabelaEmp["UF"]);
                    gestor.log.Write("UF EMITENTE: " + this.UfEmitente);
                    satModel.InfoEmitente.UF = this.UfEmitente;
                    // The ISSQN discount-split flag and the tax regime code are fixed values here,
                    // not read from the database.
                    satModel.InfoEmitente.RateioDescontoIssqn = "N";
                    satModel.InfoEmitente.CodigoRegimeTributario = "3";
                    // CNPJ, IE and IM from the query are replaced by the values in the emitter
                    // configuration, so the configuration wins over tbEntidade.
                    satModel.InfoEmitente.NumCpfCnpj = gestor.ConfiguracaoEmitente.CNPJ_CLI;
                    satModel.InfoEmitente.NumInscricaoEstadual = gestor.ConfiguracaoEmitente.IE;
                    satModel.InfoEmitente.NumInscricaoMunicipal = gestor.ConfiguracaoEmitente.IM;
                    using (StringWriter sw = new StringWriter())
                    {
                        dtEmitente.WriteXml(sw);
                        gestor.log.Write("EMITENTE: " + sw.ToString());
                    }
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; ok is still false, so the caller sees a failure.
                gestor.log.Write("FALHA getDadosEmitente", ex);
            }
            return ok;
        }

        /// <summary>
        /// Fills the recipient section and captures the delivery address for GetDadosEntrega;
        /// returns true only when the CodEntidade row exists.
        /// </summary>
        protected override bool GetDadosDestinatario()
        {
            bool ok = false;
            try
            {
                System.Text.StringBuilder sql = new System.Text.StringBuilder();
                sql.Clear();
                sql.AppendLine("Select ");
                sql.AppendLine("Ent.IdEntidade as Codigo, ");
                sql.AppendLine("Ent.NumCNPJ, ");
                sql.AppendLine("Ent.RazaoSocial,  ");
                sql.AppendLine("Ent.NumInscricaoEstadual as IE, ");
                sql.AppendLine("Ent.Logradouro as Endereco, ");
                sql.AppendLine(" ");
                sql.AppendLine("Ent.TipoPessoa as TipoPessoa, ");
                sql.AppendLine("Ent.Endereco as EnderecoPrincipal, ");
                sql.AppendLine("Ent.Numero as NumeroEndereco, ");
                sql.AppendLine("Ent.Complemento, ");
                sql.AppendLine("Ent.Bairro, ");
                sql.AppendLine("Ent.CEP, ");
                sql.AppendLine("Ent.TelefoneCom1 as Telefone1, ");
                sql.AppendLine("Ent.TipoIndicadorIE, ");
                sql.AppendLine("ISNULL(Cid.IdEstado, '') as UF, ");
                sql.AppendLine("ISNULL(Cid.CodigoIBGE, 0) as CodMunicipioIBGE, ");
                sql.AppendLine("ISNULL(Cid.Nome, '') as NomeCidade, ");
                sql.AppendLine(" ");
                sql.AppendLine("EntEntrega.Endereco as EntEndEntrega, ");
                sql.AppendLine("EntEntrega.Bairro as EntBairroEntrega, ");
                sql.AppendLine("EntEntrega.Complemento EntComplementoEntrega, ");
                sql.AppendLine("CidEntrega.Nome as NomeCidadeEntrega, ");
                sql.AppendLine("CidEntrega.IdEstado as EstadoEntrega, ");
                sql.AppendLine(" ");
                sql.AppendLine("EntCobranca.Endereco as EnderecoCobranca, ");
                sql.AppendLine("EntCobranca.Bairro   as BairroCobranca, ");
                sql.AppendLine("Ent.Complemento, ");
                sql.AppendLine("CidCobranca.Nome as NomeCidadeCobranca, ");
                sql.AppendLine(" ");
                sql.AppendLine("EntCobranca.Cep as CepCobranca, ");
                sql.AppendLine("CidCobranca.IdEstado as EstadoCobranca, ");
                sql.AppendLine(" ");
                sql.AppendLine("ISNULL(Ent.NumSuframa, '') as NumeroSUFRAMA ");
                sql.AppendLine("From tbEntidade Ent ");
                sql.AppendLine("Left Join tbCidade Cid on Ent.IdCidade = Cid.IdCidade ");
                //------- Pega endereco de cobranca ---------------------------- 
                sql.AppendLine("Left Join tbEnderecoEntidade as EntCobranca ON EntCobranca.IdEntidade=Ent.IdEntidade AND EntCobranca.IdTipoEndereco=1 ");
                //-------- pega o endereco de entrega -------------------------- 
                sql.AppendLine("Left Join tbEnderecoEntidade as EntEntrega ON EntEntrega.IdEntidade=Ent.IdEntidade AND EntEntrega.IdTipoEndereco=2 ");
                sql.AppendLine("   ");
                sql.AppendLine("Left Join tbCidade CidCobranca on EntCobranca.IdCidade = CidCobranca.IdCidade ");
                sql.AppendLine("Left Join tbCidade CidEntrega on EntEntrega.IdCidade = CidEntrega.IdCidade ");
                // The tbEstado join matches only when the city's state equals the issuer's UF, so
                // it depends on UfEmitente being set earlier.
                sql.AppendLine("Left Join tbEstado Est on Est.IdEstado = '" + TextoSql(this.UfEmitente) + "' ");
                sql.AppendLine("and Est.IdEstado = Cid.IdEstado ");
                sql.AppendLine("Where ");
                sql.AppendLine("Ent.IdEntidade =  '" + TextoSql(obnf.CodEntidade) + "' ");
                this.dtDestinatario = gestor.ExecuteQuery1(sql.ToString());

                if (this.dtDestinatario.Rows.Count > 0)
                {
                    DataRow linha = this.dtDestinatario.Rows[0];
                    satModel.InfoDestinatario = new SatFrame.InfoDestinatario();
                    satModel.InfoDestinatario.NumCpfCnpj = Funcoes.GetValueString(linha["NumCNPJ"]);
                    satModel.InfoDestinatario.RazaoSocial = Funcoes.GetValueString(linha["RazaoSocial"]);
                    // Logradouro is blanked when the delivery street has zero or one character, so
                    // GetDadosEntrega's empty check also skips such values. Municipio and UF come
                    // from the recipient's main city, not from the delivery city columns.
                    this.EnderecoEntrega = new
                    {
                        Municipio = Funcoes.GetValueString(linha["NomeCidade"]),
                        Logradouro = Funcoes.GetValueString(linha["EntEndEntrega"]).Length <= 1 ? "" : Funcoes.GetValueString(linha["EntEndEntrega"]),
                        Bairro = Funcoes.GetValueString(linha["EntBairroEntrega"]),
                        UF = Funcoes.GetValueString(linha["UF"]),
                        Logradouro_posterior = Funcoes.GetValueString(linha["EntEndEntrega"]),
                        Complemento = Funcoes.GetValueString(linha["EntComplementoEntrega"])
                    };
                    gestor.log.Write("CPF/CNPJ DEST BASE >: " + satModel.InfoDestinatario.NumCpfCnpj);
                    // A non-empty note observation takes precedence over the stored number:
                    // "CNPJ/CPF: 123.456.789-09" becomes "12345678909", and the company name is
                    // cleared.
                    if (obnf != null && obnf.Observacao != null && obnf.Observacao.Length > 0)
                    {
                        gestor.log.Write("GERANDO CNPJ/CPF da Observacao: " + obnf.Observacao);
                        satModel.InfoDestinatario.NumCpfCnpj = obnf.Observacao.Replace("CNPJ/CPF:", "").Trim().Replace(".", "").Replace("-", "").Replace("/", "");
                        satModel.InfoDestinatario.RazaoSocial = null;
                    }

                    else if (satModel.InfoDestinatario.NumCpfCnpj.Length == 0 || Convert.ToInt64(satModel.InfoDestinatario.NumCpfCnpj) == 0)
                    {
                        // Reached when the stored number is empty or all zeros, e.g.
                        // "00000000000". The recipient is then sent with no document or name.
                        // Convert.ToInt64 throws on non-digit text, which ends in the catch and
                        // returns false.
                        satModel.InfoDestinatario.NumCpfCnpj = "";

                        satModel.InfoDestinatario.RazaoSocial = null;
                    }
                    // More than 11 characters is treated as a company (CNPJ has 14 digits).
                    // Anything shorter, including the empty string, becomes a person.
                    if (satModel.InfoDestinatario.NumCpfCnpj.Length > 11)
                        satModel.InfoDestinatario.TipoPessoa = "J";
                    else
                        satModel.InfoDestinatario.TipoPessoa = "F";
                    // Naming the table lets WriteXml serialize it for the log.
                    this.dtDestinatario.TableName = "dest";
                    using (StringWriter sw = new StringWriter())
                    {
                        dtDestinatario.WriteXml(sw);
                        gestor.log.Write("DESTINATARIO: " + sw.ToString());
                    }
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and returns false through ok.
                gestor.log.Write("FALHA getDadosEmitente", ex);
            }
            return ok;
        }

        /// <summary>
        /// Relies on EnderecoEntrega from GetDadosDestinatario. When that is null or its street is
        /// empty, no delivery section is created.
        /// </summary>
        protected override bool GetDadosEntrega()
        {
            bool ok = false;
            try
            {
                // The member accesses are dynamic, so a differently shaped object would fail only
                // at run time and land in the catch.
                if (EnderecoEntrega != null && !string.IsNullOrEmpty(EnderecoEntrega.Logradouro))
                {
                    // A fresh InfoEntrega is created, and each field is filled from the captured
                    // address only where it is blank.
                    satModel.InfoEntrega = new SatFrame.InfoEntrega();
                    if (satModel.InfoEntrega.Logradouro.Trim().Length == 0)
                        satModel.InfoEntrega.Logradouro = EnderecoEntrega.Logradouro;
                    if (satModel.InfoEntrega.Bairro.Trim().Length == 0)
                        satModel.InfoEntrega.Bairro = EnderecoEntrega.Bairro;
                    if (satModel.InfoEntrega.NomeMunicipio.Trim().Length == 0)
                        satModel.InfoEntrega.NomeMunicipio = EnderecoEntrega.Municipio;
                    if (satModel.InfoEntrega.UF.Trim().Length == 0)
                        satModel.InfoEntrega.UF = EnderecoEntrega.UF;

                    satModel.InfoEntrega.Complemento = EnderecoEntrega.Complemento;
                    // The street number is always set to "1", whatever the stored address holds.
                    satModel.InfoEntrega.Numero = "1";
                }
                gestor.log.Write("NAO POSSUE ENTREGA");
                // Returns true whether or not a delivery section was built, so only an exception
                // reports failure.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including dynamic binding errors, is logged and returns false.
                gestor.log.Write("FALHA getDadosEmitente", ex);
                return ok;
            }
        }
    }
}
