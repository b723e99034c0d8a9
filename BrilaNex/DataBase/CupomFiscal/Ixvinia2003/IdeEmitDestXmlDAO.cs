/*
 * Loads the issuer, the customer and the delivery address for a receipt from the database and
 * copies them into satModel's InfoEmitente, InfoDestinatario and InfoEntrega. Each of the three
 * overrides builds SQL as text, runs it through gestor.gerDB, maps the first row and logs the
 * table as XML. Any caught exception makes a method return false. The order of calls matters:
 * GetDadosEmitente sets UfEmitente, which GetDadosDestinatario puts into a join, and
 * GetDadosDestinatario fills enderecoEntregaDestinatario, which GetDadosEntrega reads as its
 * fallback. Fields of obnf choose the rows, and non-blank values in gestor.ConfiguracaoEmitente
 * take precedence over the issuer's database values.
 */
using System;
using System.Linq;
using System.Text;
using CentralSAT.Objetos;
using System.Data;
using CentralSAT.Suporte;
using BrilaNex.SatFrame;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    /// <summary>
    /// Supplies the data-loading steps that the IdeEmitDestXmlFactory base class declares as
    /// abstract or virtual, filling shared state such as satModel, obnf and UfEmitente.
    /// </summary>
    public class IdeEmitDestXmlDAO : IdeEmitDestXmlFactory
    {

        /// <summary>
        /// Raw query results are kept in fields, and each is renamed ("emit", "dest", "entrega")
        /// before being serialized to the log.
        /// </summary>
        private System.Data.DataTable dtEmitente;
        private System.Data.DataTable dtDestinatario;
        private System.Data.DataTable dtEntrega;
        /// <summary>
        /// Anonymous object built by GetDadosDestinatario and read by GetDadosEntrega through
        /// dynamic binding. It stays null until GetDadosDestinatario finds a customer row, so
        /// GetDadosEntrega then fails at its first fallback access.
        /// </summary>
        private dynamic enderecoEntregaDestinatario;

        public IdeEmitDestXmlDAO(ObGestor gestor)
            : base(gestor)
        {
            // Also stores gestor in the inherited field, after the base constructor has received
            // it.
            this.gestor = gestor;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien. A null value converts to an empty string.
        /// </summary>
        private static string EscaparSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }

        /// <summary>
        /// Reads the issuer entity (obnf.EmpresaMestre) and returns true only when a row is found
        /// and mapped.
        /// </summary>
        protected override bool GetDadosEmitente()
        {
            bool ok = false;
            try
            {
                StringBuilder query = new StringBuilder();
                query.Clear();
                query.AppendLine("Select");
                query.AppendLine("  Ent.Codigo,");
                query.AppendLine("  Ent.NumCNPJ,");
                query.AppendLine("  Ent.RazaoSocial,");
                query.AppendLine("  Ent.NumInscricao as IE,");
                query.AppendLine("  Ent.NomeFantasia,");
                query.AppendLine("  Ent.NumInscricaoMunicipal as IM,");
                // CodDescricaoProduto comes from the customer entity joined below, not from the
                // issuer.
                query.AppendLine("  EntDestinatario.CodDescricaoProduto as CodDescricaoProduto,");
                query.AppendLine("  Ent.Logradouro as Endereco,");
                query.AppendLine("  Ent.NumeroEndereco,");
                query.AppendLine("  Ent.Complemento,");
                query.AppendLine("  Ent.Bairro,");
                query.AppendLine("  Ent.CEP,");
                query.AppendLine("  Ent.Telefone1,");
                query.AppendLine("  COALESCE(Cid.DDD, '0') as DDD,");
                query.AppendLine("  COALESCE(Cid.CodEstado, '') as UF,");
                query.AppendLine("  COALESCE(Cid.CodIBGE, 0) as CodMunicipioIBGE,");
                query.AppendLine("  COALESCE(Cid.Nome, '') as NomeCidade");

                /* lógica para inscricao estadual 2 venda para o estado */
                query.AppendLine("  ,(Case When COALESCE((Select Est.NumInscricaoSub");
                query.AppendLine("                          From Estados Est");
                query.AppendLine("                         Where Est.CodDestino = CidDestinatario.CodEstado");
                query.AppendLine("                           and Est.CodOrigem = Cid.CodEstado),'') <> '' then");
                query.AppendLine("     (Select Est.NumInscricaoSub From Estados Est Where");
                query.AppendLine("             Est.CodDestino = CidDestinatario.CodEstado");
                query.AppendLine("         and Est.CodOrigem = Cid.CodEstado)");
                query.AppendLine("   Else");
                query.AppendLine("      Case When COALESCE((Select EE.NumInscricaoSub");
                query.AppendLine("                           From EstadosEmpresa EE ");
                query.AppendLine("                          Where CodDestino = CidDestinatario.CodEstado");
                query.AppendLine("                            and EE.Empresa = " + obnf.IdEmpresa + "), '') <> '' then");
                query.AppendLine("                     (Select EE.NumInscricaoSub");
                query.AppendLine("                        From EstadosEmpresa EE");
                query.AppendLine("                        Where EE.CodDestino = CidDestinatario.CodEstado");
                query.AppendLine("                         and EE.Empresa = " + obnf.IdEmpresa + ")");
                query.AppendLine("     End");
                query.AppendLine("   End) as IEST, ");
                // The regime is read per company from ParamControle and turned into a code at the
                // mapping below.
                query.AppendLine("(select TipoRegimeTributario From ParamControle ");
                query.AppendLine(" Where Empresa = " + obnf.IdEmpresa + ") as TipoRegimeTributario ");

                query.AppendLine("From Entidades Ent");
                query.AppendLine("  Left Join Cidades Cid on Ent.CodCidade = Cid.Codigo");
                // This join does not depend on Ent. It attaches the single customer row
                // (obnf.CodEntidade) so that the IEST subqueries can use the customer's state.
                query.AppendLine("  Left Join Entidades EntDestinatario on EntDestinatario.Codigo = '" + EscaparSql(obnf.CodEntidade) + "'");
                query.AppendLine("  Left Join Cidades CidDestinatario on CidDestinatario.Codigo = EntDestinatario.CodCidade");
                query.AppendLine("Where");
                query.AppendLine("  Ent.Codigo = '" + EscaparSql(obnf.EmpresaMestre) + "'");

                dtEmitente = gestor.gerDB.ExecuteQuery1(query.ToString());

                // When there are zero rows, ok stays false and satModel.InfoEmitente is not
                // replaced.
                if (dtEmitente.Rows.Count > 0)
                {
                    gestor.log.Write("UF EMITENTE: " + UfEmitente);
                    dtEmitente.TableName = "emit";

                    DataRow drEmitente = dtEmitente.Rows[0];
                    satModel.InfoEmitente = new InfoEmitente
                    {
                        NumCpfCnpj = Funcoes.GetValueString(drEmitente["NumCNPJ"]),
                        RazaoSocial = Funcoes.GetValueString(drEmitente["RazaoSocial"]),
                        NumInscricaoEstadual = Funcoes.GetValueString(drEmitente["IE"]),
                        NomeFantasia = Funcoes.GetValueString(drEmitente["NomeFantasia"]),
                        NumInscricaoMunicipal = Funcoes.GetValueString(drEmitente["IM"]),
                        NomeMunicipio = Funcoes.GetValueString(drEmitente["NomeCidade"]),
                        Logradouro = Funcoes.GetValueString(drEmitente["Endereco"]),
                        Numero = Funcoes.GetValueString(drEmitente["NumeroEndereco"]),
                        Complemento = Funcoes.GetValueString(drEmitente["Complemento"]),
                        Bairro = Funcoes.GetValueString(drEmitente["Bairro"]),
                        Cep = Funcoes.GetValueInt(drEmitente["CEP"])
                    };
                    int regimeTributario = Funcoes.GetValueInt(drEmitente["TipoRegimeTributario"]);
                    // UfEmitente is set here from the issuer's city state. GetDadosDestinatario
                    // uses it afterwards in its join on Estados.
                    UfEmitente = Funcoes.GetValueString(drEmitente["UF"]);
                    satModel.InfoEmitente.UF = UfEmitente;
                    satModel.InfoEmitente.RateioDescontoIssqn = "N";
                    // A stored regime of 0 yields code "3", and any other value, e.g. 1 or 2,
                    // yields "1".
                    satModel.InfoEmitente.CodigoRegimeTributario = regimeTributario == 0 ? "3" : "1";

                    // Accents are removed only from these three text fields, after the raw values
                    // have been copied.
                    satModel.InfoEmitente.RazaoSocial = Funcoes.RemoveAcentos(satModel.InfoEmitente.RazaoSocial);
                    satModel.InfoEmitente.NomeFantasia = Funcoes.RemoveAcentos(satModel.InfoEmitente.NomeFantasia);
                    satModel.InfoEmitente.NomeMunicipio = Funcoes.RemoveAcentos(satModel.InfoEmitente.NomeMunicipio);

                    // Non-blank configured CNPJ, IE and IM replace the values read from the
                    // entity. Each is tested after Trim but assigned untrimmed.
                    if (!string.IsNullOrEmpty(gestor.ConfiguracaoEmitente.CNPJ_CLI.Trim()))
                        satModel.InfoEmitente.NumCpfCnpj = gestor.ConfiguracaoEmitente.CNPJ_CLI;

                    if (!string.IsNullOrEmpty(gestor.ConfiguracaoEmitente.IE.Trim()))
                        satModel.InfoEmitente.NumInscricaoEstadual = gestor.ConfiguracaoEmitente.IE;

                    if (!string.IsNullOrEmpty(gestor.ConfiguracaoEmitente.IM.Trim()))
                        satModel.InfoEmitente.NumInscricaoMunicipal = gestor.ConfiguracaoEmitente.IM;

                    using (System.IO.StringWriter dts = new System.IO.StringWriter())
                    {
                        dtEmitente.WriteXml(dts);
                        gestor.log.Write("EMITENTE: " + dts.ToString());
                    }
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the query or the mapping is logged and leads to a false return.
                gestor.log.Write("FALHA getDadosEmitente", ex);
            }
            return ok;
        }

        /// <summary>
        /// Reads the customer entity (obnf.CodEntidade), then lets the receipt's observation fields
        /// override the document number and the name.
        /// </summary>
        protected override bool GetDadosDestinatario()
        {
            bool ok = false;
            try
            {
                StringBuilder query = new StringBuilder();
                query.Clear();
                query.AppendLine("Select");
                query.AppendLine("  Ent.Codigo,");
                query.AppendLine("  Ent.NumCNPJ,");
                query.AppendLine("  Ent.RazaoSocial,");
                query.AppendLine("  Ent.NumInscricao as IE,");
                query.AppendLine("  Ent.Logradouro as Endereco,");
                query.AppendLine("  Ent.TipoPessoa as TipoPessoa,");
                query.AppendLine("  Ent.Endereco as EnderecoPrincipal,");
                query.AppendLine("  Ent.NumeroEndereco,");
                query.AppendLine("  Ent.Complemento,");
                query.AppendLine("  Ent.Bairro,");
                query.AppendLine("  Ent.CEP,");
                query.AppendLine("  Ent.Telefone1,");
                query.AppendLine("  Ent.TipoIndicadorIE,");
                query.AppendLine("  COALESCE(Cid.DDD, 0) as DDD,");
                query.AppendLine("  COALESCE(Cid.CodEstado, '') as UF,");
                query.AppendLine("  COALESCE(Cid.CodIBGE, 0) as CodMunicipioIBGE,");
                query.AppendLine("  COALESCE(Cid.Nome, '') as NomeCidade,");
                query.AppendLine("  COALESCE(Cid.CodPais, 0) as CodPais,");
                query.AppendLine("  Ent.EnderecoEntrega as EntEndEntrega,");
                query.AppendLine("  Ent.BairroEntrega as EntBairroEntrega,");
                query.AppendLine("  Ent.ComplementoEntrega EntComplementoEntrega,");
                query.AppendLine("  CidEntrega.Nome as NomeCidadeEntrega,");
                query.AppendLine("  CidEntrega.CodEstado as EstadoEntrega,");
                query.AppendLine("  Ent.EnderecoCob as EnderecoCobranca,");
                query.AppendLine("  Ent.BairroCob   as BairroCobranca,");
                query.AppendLine("  Ent.ComplementoCobranca,");
                query.AppendLine("  CidCobranca.Nome as NomeCidadeCobranca,");
                query.AppendLine("  Ent.CepCob as CepCobranca,");
                query.AppendLine("  CidCobranca.CodEstado as EstadoCobranca,");
                query.AppendLine("  COALESCE(Ent.NumSuframa, '') as NumeroSUFRAMA");
                query.AppendLine("From Entidades Ent");
                query.AppendLine("  Left Join Cidades Cid on Ent.CodCidade = Cid.Codigo");
                query.AppendLine("  Left Join Cidades CidEntrega on Ent.CodCidadeEntrega = CidEntrega.Codigo");
                // Relies on UfEmitente, which is empty unless GetDadosEmitente ran first and found
                // a row.
                query.AppendLine("  Left Join Estados Est on Est.CodOrigem = '" + EscaparSql(UfEmitente) + "'");
                query.AppendLine("    and Est.CodDestino = Cid.CodEstado");
                query.AppendLine("  Left Join Cidades CidCobranca on Ent.CodCidadeCob = CidCobranca.Codigo");
                query.AppendLine("Where");
                query.AppendLine("  Ent.Codigo = '" + EscaparSql(obnf.CodEntidade) + "'");

                dtDestinatario = gestor.gerDB.ExecuteQuery1(query.ToString());

                // As with the issuer, no row leaves ok false and satModel.InfoDestinatario
                // untouched.
                if (dtDestinatario.Rows.Count > 0)
                {
                    DataRow drDestinatario = dtDestinatario.Rows[0];


                    satModel.InfoDestinatario = new InfoDestinatario
                    {
                        NumCpfCnpj = Funcoes.GetValueString(drDestinatario["NumCNPJ"]),
                        RazaoSocial = Funcoes.GetValueString(drDestinatario["RazaoSocial"]),
                    };

                    // Only the cedilla is handled here. Other accents are removed near the end of
                    // the method.
                    satModel.InfoDestinatario.RazaoSocial = satModel.InfoDestinatario.RazaoSocial.Replace("ç", "c").Replace("Ç", "C");

                    // Endereco drops values of length 0 or 1, but Logradouro keeps the raw
                    // delivery street. Municipio and UF come from the customer's main city, not
                    // from the delivery city.
                    enderecoEntregaDestinatario = new
                    {
                        Municipio = Funcoes.GetValueString(drDestinatario["NomeCidade"]),
                        Endereco = Funcoes.GetValueString(drDestinatario["EntEndEntrega"]).Length <= 1 ? "" : Funcoes.GetValueString(drDestinatario["EntEndEntrega"]),
                        Bairro = Funcoes.GetValueString(drDestinatario["EntBairroEntrega"]),
                        UF = Funcoes.GetValueString(drDestinatario["UF"]),
                        Logradouro = Funcoes.GetValueString(drDestinatario["EntEndEntrega"]),
                        Complemento = Funcoes.GetValueString(drDestinatario["EntComplementoEntrega"])
                    };

                    gestor.log.Write("CPF/CNPJ DEST BASE >: " + satModel.InfoDestinatario.NumCpfCnpj);

                    // A non-empty observation takes precedence over the stored document, and the
                    // name is cleared so only the number is sent.
                    if (obnf != null && obnf.Observacao != null && obnf.Observacao.Length > 0)
                    {
                        gestor.log.Write("GERANDO CNPJ/CPF da Observacao: " + obnf.Observacao);

                        // An observation containing this run of zeros is emptied, which leaves the
                        // document number empty.
                        if (obnf.Observacao.Contains("0000000000000000000000"))
                            obnf.Observacao = "";

                        // Strips the label and punctuation, e.g. "CNPJ/CPF: 123.456.789-01"
                        // becomes "12345678901".
                        satModel.InfoDestinatario.NumCpfCnpj = obnf.Observacao.Replace("CNPJ/CPF:", "").Trim().Replace(".", "").Replace("-", "").Replace("/", "");
                        satModel.InfoDestinatario.RazaoSocial = null;
                    }
                    else if (satModel.InfoDestinatario.NumCpfCnpj.Length == 0 || Convert.ToInt64(satModel.InfoDestinatario.NumCpfCnpj) == 0)
                    {
                        satModel.InfoDestinatario.NumCpfCnpj = "";
                        satModel.InfoDestinatario.RazaoSocial = null;
                    }

                    gestor.log.Write("GERANDO ENTIDADE da Observacao 0: " + obnf.ObservacaoEntidade);

                    // An entity observation replaces the name again, even after it was nulled
                    // above. Only the "Cliente:" label is removed, and the result is not trimmed.
                    if (obnf != null && obnf.ObservacaoEntidade != null && obnf.ObservacaoEntidade.Length > 0)
                    {
                        gestor.log.Write("GERANDO ENTIDADE da Observacao: " + obnf.ObservacaoEntidade);
                        satModel.InfoDestinatario.RazaoSocial = obnf.ObservacaoEntidade.Replace("Cliente:", "");
                        satModel.InfoDestinatario.RazaoSocial = satModel.InfoDestinatario.RazaoSocial.Replace("ç", "c").Replace("Ç", "C");
                    }

                    // More than 11 digits (a 14-digit CNPJ) gives "J". An 11-digit CPF or an empty
                    // number gives "F".
                    if (satModel.InfoDestinatario.NumCpfCnpj.Length > 11)
                        satModel.InfoDestinatario.TipoPessoa = "J";
                    else
                        satModel.InfoDestinatario.TipoPessoa = "F";

                    dtDestinatario.TableName = "dest";
                    using (System.IO.StringWriter dts = new System.IO.StringWriter())
                    {
                        dtDestinatario.WriteXml(dts);
                        gestor.log.Write("DESTINATARIO: " + dts.ToString());
                    }

                    satModel.InfoDestinatario.RazaoSocial = Funcoes.RemoveAcentos(satModel.InfoDestinatario.RazaoSocial);
                    // Runs last, so a zero NumCnpjNota clears the document even when it came from
                    // the observation.
                    if (obnf.NumCnpjNota == 0)
                        satModel.InfoDestinatario.NumCpfCnpj = string.Empty;

                    ok = true;
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("FALHA getDadosEmitente", ex);
            }
            return ok;
        }

        /// <summary>
        /// Reads the order's delivery address and fills any blank part from the customer data that
        /// GetDadosDestinatario saved.
        /// </summary>
        protected override bool GetDadosEntrega()
        {
            bool ok = false;
            try
            {
                // tratamento para verificar o banco.
                string topOrFirst = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "top" : "first";
                string len = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "LEN" : "CHAR_LENGTH";

                StringBuilder query = new StringBuilder();
                query.Clear();
                query.AppendLine("select " + topOrFirst + " 1");
                query.AppendLine("  p.EnderecoEntrega,");
                query.AppendLine("  p.BairroEntrega,");
                query.AppendLine("  c.Nome as CidadeEntrega,");
                query.AppendLine("  c.CodEstado as EstadoEntrega,");
                query.AppendLine("  " + len + "(p.EnderecoEntrega)");
                query.AppendLine("from Pedidos p");
                query.AppendLine("left join Cidades c on c.Codigo = p.CodCidadeEntrega");
                // These numeric values from obnf are appended without quotes. The length filter
                // keeps only orders that have some delivery street text.
                query.AppendLine("where p.CodControle = " + obnf.CodControle);
                query.AppendLine("  and p.TipoControle = " + obnf.TipoControle);
                query.AppendLine("  and p.Empresa = " + obnf.IdEmpresa);
                query.AppendLine("  and " + len + "(p.EnderecoEntrega)>0");

                dtEntrega = gestor.gerDB.ExecuteQuery1(query.ToString());

                if (dtEntrega.Rows.Count > 0)
                {
                    DataRow drEntrega = dtEntrega.Rows[0];

                    // Starts from an empty object, and every field is set below.
                    satModel.InfoEntrega = new InfoEntrega
                    {
                    };

                    // A one-character value gets "..." appended, so "A" becomes "A...". An empty
                    // value stays empty, so the fallbacks below take the customer's data.
                    satModel.InfoEntrega.Logradouro = Funcoes.GetValueString(drEntrega["EnderecoEntrega"]).Length == 1 ? Funcoes.GetValueString(drEntrega["EnderecoEntrega"]) + "..." : Funcoes.GetValueString(drEntrega["EnderecoEntrega"]);
                    satModel.InfoEntrega.Bairro = Funcoes.GetValueString(drEntrega["BairroEntrega"]).Length == 1 ? Funcoes.GetValueString(drEntrega["BairroEntrega"]) + "..." : Funcoes.GetValueString(drEntrega["BairroEntrega"]);
                    satModel.InfoEntrega.NomeMunicipio = Funcoes.GetValueString(drEntrega["CidadeEntrega"]).Length == 1 ? Funcoes.GetValueString(drEntrega["CidadeEntrega"]) + "..." : Funcoes.GetValueString(drEntrega["CidadeEntrega"]);
                    satModel.InfoEntrega.UF = Funcoes.GetValueString(drEntrega["EstadoEntrega"]).Length == 1 ? Funcoes.GetValueString(drEntrega["EstadoEntrega"]) + "..." : Funcoes.GetValueString(drEntrega["EstadoEntrega"]);
                    satModel.InfoEntrega.Complemento = " ";
                    satModel.InfoEntrega.Numero = " ";

                    // The query already requires a non-empty street, so this fallback applies only
                    // when the street is made of whitespace.
                    if (satModel.InfoEntrega.Logradouro.Trim().Length == 0)
                    {
                        // These casts read members of the anonymous object at run time. If
                        // GetDadosDestinatario did not set it, the access throws and the method
                        // returns false.
                        satModel.InfoEntrega.Logradouro = (string)enderecoEntregaDestinatario.Logradouro;
                    }

                    if (satModel.InfoEntrega.Bairro.Trim().Length == 0)
                    {
                        satModel.InfoEntrega.Bairro = (string)enderecoEntregaDestinatario.Bairro;
                    }

                    if (satModel.InfoEntrega.NomeMunicipio.Trim().Length == 0)
                    {
                        satModel.InfoEntrega.NomeMunicipio = (string)enderecoEntregaDestinatario.Municipio;
                    }

                    if (satModel.InfoEntrega.UF.Trim().Length == 0)
                    {
                        satModel.InfoEntrega.UF = (string)enderecoEntregaDestinatario.UF;
                    }

                    // Complemento always comes from the customer record, overwriting the
                    // placeholder set above.
                    satModel.InfoEntrega.Complemento = (string)enderecoEntregaDestinatario.Complemento;

                    // The number is always sent as "1", because the query reads no street number.
                    satModel.InfoEntrega.Numero = "1";

                    dtEntrega.TableName = "entrega";
                    using (System.IO.StringWriter dts = new System.IO.StringWriter())
                    {
                        dtEntrega.WriteXml(dts);
                        gestor.log.Write("ENTREGA: " + dts.ToString());
                    }

                    ok = true;
                }
                else
                {
                    // An order without a delivery address is not a failure. InfoEntrega is left as
                    // it was and the method still returns true.
                    gestor.log.Write("NAO POSSUE ENTREGA");
                    ok = true;
                }
            }
            catch (Exception ex)
            {
                // Query, mapping and dynamic-access failures all end here and make the method
                // return false.
                gestor.log.Write("FALHA getDadosEmitente", ex);
            }

            return ok;
        }
    }
}
