/*
 * ProcessarXmlSat builds the whole CFe tree from the SatModel in one expression and leaves dest,
 * entrega and each det, with its ICMS and PIS/COFINS groups, to private helpers. An optional tag
 * is left out by returning null, which XElement ignores as content, whereas a null value inside a
 * required tag gives an empty tag. The finished tree is kept in cfe. GetXML builds it only while
 * cfe is null, so a later change to the model reaches the text only after ProcessarXmlSat is
 * called again.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace BrilaNex.SatFrame
{
    /// <summary>
    /// Writes the CF-e sale XML that the SAT receives (EnviarDadosVenda) from a SatModel, in the
    /// layout of its version (versaoDadosEnt 0.07 or 0.08). Values use a dot as decimal separator.
    /// </summary>
    public class SatXML
    {
        private readonly SatModel satModel;
        /// <summary>
        /// Null until the first build; reused by GetXML afterwards.
        /// </summary>
        private XElement cfe;

        public SatXML(SatModel satModel)
        {
            this.satModel = satModel;
        }

        /// <summary>
        /// Rounds half away from zero before formatting, so 2.345 gives "2.35" and -2.345 gives
        /// "-2.35"; with casas 4, 1.5 gives "1.5000".
        /// </summary>
        private static string Valor(decimal valor, int casas = 2)
        {
            return decimal.Round(valor, casas, MidpointRounding.AwayFromZero).ToString("F" + casas, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null or blank value gives no tag at all; otherwise the value is trimmed, so " 123 "
        /// becomes &lt;IM&gt;123&lt;/IM&gt;.
        /// </summary>
        private static XElement Opcional(string nome, string valor)
        {
            return String.IsNullOrWhiteSpace(valor) ? null : new XElement(nome, valor.Trim());
        }

        public XElement ProcessarXmlSat()
        {
            var ide = satModel.IdentificacaoEValoresSat;
            var emit = satModel.InfoEmitente;
            // Any code other than "1", "3" and null included, takes the CST path for every item.
            bool simples = emit.CodigoRegimeTributario == "1";
            // Any VersaoSat other than Versao007 is written as 0.08. Items are numbered from 1 in
            // list order. A missing Total or a surcharge of zero or less leaves an empty total
            // tag, a null payment list gives an empty pgto, and blank InformacoesAdicionais gives
            // no infAdic.
            cfe = new XElement("CFe",
                new XElement("infCFe", new XAttribute("versaoDadosEnt", satModel.VersaoSat == EnumVersaoSat.Versao007 ? "0.07" : "0.08"),
                    new XElement("ide",
                        new XElement("CNPJ", ide.CnpjEmpresaDesenvolvedora),
                        new XElement("signAC", ide.AssinaturaAplicativoComercial),
                        new XElement("numeroCaixa", ide.NumeroCaixa)),
                    new XElement("emit",
                        new XElement("CNPJ", emit.NumCpfCnpj),
                        new XElement("IE", emit.NumInscricaoEstadual),
                        Opcional("IM", emit.NumInscricaoMunicipal),
                        new XElement("indRatISSQN", emit.RateioDescontoIssqn)),
                    Destinatario(),
                    Entrega(),
                    satModel.ItensSat.Select((item, i) => Item(item, i + 1, simples)),
                    new XElement("total",
                        satModel.Total != null && satModel.Total.vAcresSubtot > 0
                            ? new XElement("DescAcrEntr", new XElement("vAcresSubtot", Valor(satModel.Total.vAcresSubtot)))
                            : null),
                    new XElement("pgto", (satModel.PagamentosSat ?? Enumerable.Empty<PagamentosSat>()).Select(p =>
                        new XElement("MP", new XElement("cMP", p.CodMeioPagto), new XElement("vMP", Valor(p.Valor))))),
                    String.IsNullOrWhiteSpace(satModel.InformacoesAdicionais) ? null
                        : new XElement("infAdic", new XElement("infCpl", satModel.InformacoesAdicionais.Trim()))));
            return cfe;
        }

        /// <summary>
        /// dest is always written, and it is an empty tag when there is no recipient or its
        /// document is blank. Any TipoPessoa other than "J", null included, writes the number as
        /// CPF.
        /// </summary>
        private XElement Destinatario()
        {
            var dest = satModel.InfoDestinatario;
            if (dest == null || String.IsNullOrWhiteSpace(dest.NumCpfCnpj))
                return new XElement("dest");
            return new XElement("dest",
                new XElement(dest.TipoPessoa == "J" ? "CNPJ" : "CPF", dest.NumCpfCnpj.Trim()),
                Opcional("xNome", dest.RazaoSocial));
        }

        /// <summary>
        /// Returns null, which leaves out entrega, when Logradouro is blank. A blank Numero is sent
        /// as "S/N", and a null Bairro, NomeMunicipio or UF gives an empty tag.
        /// </summary>
        private XElement Entrega()
        {
            var ent = satModel.InfoEntrega;
            if (ent == null || String.IsNullOrWhiteSpace(ent.Logradouro))
                return null;
            return new XElement("entrega",
                new XElement("xLgr", ent.Logradouro.Trim()),
                new XElement("nro", String.IsNullOrWhiteSpace(ent.Numero) ? "S/N" : ent.Numero.Trim()),
                Opcional("xCpl", ent.Complemento),
                new XElement("xBairro", (ent.Bairro ?? "").Trim()),
                new XElement("xMun", (ent.NomeMunicipio ?? "").Trim()),
                new XElement("UF", (ent.UF ?? "").Trim()));
        }

        /// <summary>
        /// Quantity uses four decimals, so 2.5 becomes "2.5000". vDesc, vOutro and vItem12741
        /// appear only for amounts above zero, and a null ObservacoesFisco writes no obsFiscoDet.
        /// </summary>
        private static XElement Item(InfoItem item, int numero, bool simples)
        {
            return new XElement("det", new XAttribute("nItem", numero),
                new XElement("prod",
                    new XElement("cProd", item.CodProduto),
                    new XElement("xProd", item.Descricao),
                    Opcional("NCM", item.Ncm),
                    new XElement("CFOP", item.Cfop),
                    new XElement("uCom", item.UnidadeVenda),
                    new XElement("qCom", Valor(item.QuantAtendida, 4)),
                    new XElement("vUnCom", Valor(item.ValorLiquido)),
                    new XElement("indRegra", item.RegraCalculo),
                    item.ValorDesconto > 0 ? new XElement("vDesc", Valor(item.ValorDesconto)) : null,
                    item.ValorDespesas > 0 ? new XElement("vOutro", Valor(item.ValorDespesas)) : null,
                    item.ObservacoesFisco?.Select(o => new XElement("obsFiscoDet", new XAttribute("xCampoDet", o.Campo),
                        new XElement("xTextoDet", o.ConteudoCampo)))),
                new XElement("imposto",
                    item.ValorAproximadoTributos > 0 ? new XElement("vItem12741", Valor(item.ValorAproximadoTributos)) : null,
                    new XElement("ICMS", simples ? IcmsSimples(item) : Icms(item)),
                    PisCofins("PIS", item.CstPIS, item.ValorBasePis, item.AliqPIS),
                    PisCofins("COFINS", item.CstCOFINS, item.ValorBaseCOFINS, item.AliqCOFINS)));
        }

        /// <summary>
        /// CSOSN 900 gets ICMSSN900 with the rate; every other code, null included, goes into
        /// ICMSSN102 with the CSOSN as given.
        /// </summary>
        private static XElement IcmsSimples(InfoItem item)
        {
            if (item.Csosn == "900")
                return new XElement("ICMSSN900", new XElement("Orig", item.TipoOrigemFiscal), new XElement("CSOSN", item.Csosn),
                    new XElement("pICMS", Valor(item.AliqICMS)));
            return new XElement("ICMSSN102", new XElement("Orig", item.TipoOrigemFiscal), new XElement("CSOSN", item.Csosn));
        }

        /// <summary>
        /// CST 00, 20 and 90 get the ICMS00 group with pICMS; any other CST, null included, goes
        /// into ICMS40 without a rate.
        /// </summary>
        private static XElement Icms(InfoItem item)
        {
            if (item.CstICMS == "00" || item.CstICMS == "20" || item.CstICMS == "90")
                return new XElement("ICMS00", new XElement("Orig", item.TipoOrigemFiscal), new XElement("CST", item.CstICMS),
                    new XElement("pICMS", Valor(item.AliqICMS)));
            return new XElement("ICMS40", new XElement("Orig", item.TipoOrigemFiscal), new XElement("CST", item.CstICMS));
        }

        /// <summary>
        /// The PIS and COFINS groups share their layout: a rate group for CST 01, 02 and 05, a
        /// not-taxed group for 04 and 06 to 09, the Simples group for 49 and "other" for the rest.
        /// </summary>
        private static XElement PisCofins(string tributo, string cst, decimal baseCalculo, decimal aliquota)
        {
            XElement grupo;
            // With tributo "PIS", CST "01", base 100 and rate 0.0165, this gives PIS > PISAliq
            // with CST 01, vBC 100.00 and pPIS 0.0165. A null CST matches no case and falls into
            // the Outr group with an empty CST tag.
            switch (cst)
            {
                case "01": case "02": case "05":
                    grupo = new XElement(tributo + "Aliq", new XElement("CST", cst), new XElement("vBC", Valor(baseCalculo)),
                        new XElement("p" + tributo, Valor(aliquota, 4)));
                    break;
                case "04": case "06": case "07": case "08": case "09":
                    grupo = new XElement(tributo + "NT", new XElement("CST", cst));
                    break;
                case "49":
                    grupo = new XElement(tributo + "SN", new XElement("CST", cst));
                    break;
                default:
                    grupo = new XElement(tributo + "Outr", new XElement("CST", cst), new XElement("vBC", Valor(baseCalculo)),
                        new XElement("p" + tributo, Valor(aliquota, 4)));
                    break;
            }
            return new XElement(tributo, grupo);
        }

        public string GetXML()
        {
            // DisableFormatting writes the tree on one line without indentation.
            return (cfe ?? ProcessarXmlSat()).ToString(SaveOptions.DisableFormatting);
        }
    }
}
