/*
 * Reads the item lines of one fiscal document from the database and fills satModel.ItensSat with
 * one InfoItem per line. The document is chosen by company, control type and control code from
 * obnf. A single SQL query joins the movement, tax, classification, product and company tables,
 * and the tax regime and database type decide some of its columns. Each row is converted into
 * codes, taxes and fiscal notes, and its discount or expenses are adjusted so that the rounded
 * unit price times the quantity matches the stored line total. ValorTotalItens and
 * obnf.ValorSeguroDespesas accumulate across the rows. Any text found in ErrosValidacaoItens when
 * the work ends stops the process with a warning and an exception.
 */
using CentralSAT.Suporte;
using BrilaNex.SatFrame;
using System;
using System.Data;
using System.IO;
using System.Text;
using CentralSAT.Objetos;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    /// <summary>
    /// Fills only the item part of the document model; satModel, obnf, dtItens, ValorTotalItens and
    /// ErrosValidacaoItens are reached through the DetXmlFactory base and are shared with the rest
    /// of the document build.
    /// </summary>
    public class DetXmlDAO : DetXmlFactory
    {

        public DetXmlDAO(ObGestor gestor) : base(gestor)
        {

        }

        /// <summary>
        /// Returns true only when at least one row came back and every row was converted without an
        /// exception. Returns false when nothing was found or something failed and was logged. It
        /// throws when validation errors were gathered, whichever of those happened.
        /// </summary>
        public override bool GetDadosItem()
        {
            bool retorno = false;
            try
            {
                StringBuilder SQL = new StringBuilder();
                SQL.Clear();
                SQL.AppendLine("Select Mov.NumLancamento, Mov.CodProduto, Mov.Descricao, Mov.NumCFOP,");
                // Rows with that product code always report the unit 'UN', whatever unit the
                // movement stored.
                SQL.AppendLine(" Case Mov.CodProduto When 8888888 Then 'UN' Else Mov.Unidade End as Unidade,");
                SQL.AppendLine(" Mov.QuantAtendida, Mov.ValorUnitario, Mov.ValorTotal,");
                // The approximate tax rates (percent) applied to the item's total give its amount.
                SQL.AppendLine(" (COALESCE(MovImp.AliqAproxFederal, 0) + COALESCE(MovImp.AliqAproxEstadual,0)");
                SQL.AppendLine(" + COALESCE(MovImp.AliqAproxMunicipal,0) ) * Mov.ValorTotal / 100.00 as ValorAproxTributos,");
                SQL.AppendLine(" Pro.Origem, Cla.NumClassificacao, MovImp.ValorDesconto,");
                SQL.AppendLine(" (MovImp.ValorSeguro + MovImp.ValorDespesas) as ValorDespesas, ");
                // The alias chosen here must match the column read in the loop (NumCSOSN or
                // NumCST_ICM). Otherwise the DataRow indexer fails because the column does not
                // exist.
                if (satModel.InfoEmitente.CodigoRegimeTributario.Equals("1"))
                    SQL.AppendLine(" MovImp.NumCsosn as NumCSOSN, ");
                else
                    SQL.AppendLine(" MovImp.NumCstICM as NumCST_ICM, ");
                // Applies the base reduction to the ICMS rate, for example rate 18 with a 50
                // percent reduction gives 18*(100-50)/100 = 9.
                SQL.AppendLine(" Mov.AliqICM*(100- MovImp.PerReducaoICM)/100.00 as AliqICM , ");
                // Both branches produce the ICMS value with two decimals; Firebird gets a CAST to
                // decimal(12,2), other databases use Round.
                if (CentralSAT.Suporte.Parametros.TipoBanco == (int)CentralSAT.Suporte.Parametros.EnumTipoBanco.FIREBIRD)
                    SQL.AppendLine("CAST((Mov.ValorBaseICM * Mov.AliqICM  / 100.00) as decimal(12,2)) as ValorICM, ");
                else
                    SQL.AppendLine(" Round(Mov.ValorBaseICM * Mov.AliqICM  / 100.00,2) as ValorICM, ");
                SQL.AppendLine(" MovImp.ValorBasePisCofins as ValorBasePisCofins,");
                SQL.AppendLine(" MovImp.NumCstPISCOFINS, ");
                // Rates are stored as percentages and sent as fractions, so 1.65 becomes 0.0165;
                // the same applies to COFINS on the next line.
                SQL.AppendLine(" (MovImp.AliqPIS/100.00) as AliqPis, MovImp.ValorPIS, ");
                SQL.AppendLine(" (MovImp.AliqCOFINS/100.00) as AliqCOFINS, MovImp.ValorCOFINS, ");
                SQL.AppendLine(" COALESCE(Pro.NumFabricante, '') as NumFabricante, MovImp.ValorIPI as ValorIPI, ");
                SQL.AppendLine(" COALESCE(Cla.CEST, '') CEST, Emp.ID as EmpresaID, ");
                SQL.AppendLine(" COALESCE(Pro.CodProdutoANP, 0) as CodigoANP ");
                SQL.AppendLine("From MovEstoque Mov ");
                // Left joins keep a movement line even when it has no tax, classification or
                // product row; the missing columns then come back null or take their COALESCE
                // defaults.
                SQL.AppendLine("left join MovEstoqueImposto MovImp on MovImp.Empresa = Mov.Empresa");
                SQL.AppendLine("                                  and MovImp.NumLancamento = Mov.NumLancamento");
                SQL.AppendLine("Left Join ClassFiscais Cla on Cla.Codigo = Mov.CodClassFiscal");
                SQL.AppendLine("Left Join Produtos Pro on Pro.Codigo = Mov.CodProduto ");
                //Relatar dados da empresa(loja) que esta emitindo o cupom
                SQL.AppendLine("Left Join Empresas Emp on Emp.Codigo = " + obnf.IdEmpresa + " ");
                SQL.AppendLine("Where Mov.Empresa = " + obnf.IdEmpresa + "");
                SQL.AppendLine("  and Mov.Tipocontrole = " + obnf.TipoControle);
                SQL.AppendLine("  and Mov.Codcontrole = " + obnf.CodControle);
                // Lines with nothing delivered are left out, so they never become items.
                SQL.AppendLine("   and Mov.QuantAtendida > 0 ");
                SQL.AppendLine("ORDER BY Mov.NumLancamento");

                dtItens = gestor.gerDB.ExecuteQuery1(SQL.ToString());
                if (dtItens.Rows.Count > 0)
                {
                    satModel.ItensSat = new System.Collections.Generic.List<InfoItem>();

                    // The table name becomes the element name in WriteXml, so the logged dump
                    // shows each row as a det element.
                    dtItens.TableName = "det";

                    using (StringWriter strwr = new StringWriter())
                    {
                        dtItens.WriteXml(strwr);

                        gestor.log.Write("DET: " + strwr.ToString());
                    }

                    gestor.log.Write("Verificando RATEIO");
                    if (obnf.ValorSeguroDespesas > 0)
                        gestor.log.Write("VALOR SEGURO|DESPESAS: [" + obnf.ValorSeguroDespesas + "]");
                    else
                        gestor.log.Write("NAO EXISTE VALOR DE SEGURO|DESPESAS");

                    if (obnf.ValorTotalFrete > 0)
                    {
                        // A new Total is created only when there is freight, and it holds the
                        // freight as the subtotal increase.
                        satModel.Total = new Total { vAcresSubtot = obnf.ValorTotalFrete };
                        gestor.log.Write("VALOR DO FRETE: [" + obnf.ValorTotalFrete + "]");
                    }
                    else
                        gestor.log.Write("NAO EXISTE VALOR DE FRETE");

                    foreach (DataRow ritem in dtItens.Rows)
                    {
                        string codfabricante = Funcoes.GetValueString(ritem["NumFabricante"]);
                        // A manufacturer number is put in front of the description with a hyphen,
                        // for example A12 and Parafuso give A12-Parafuso; without one the
                        // description is used alone.
                        string descprod = (codfabricante.Length > 0 ? codfabricante + "-" : "") + Funcoes.GetValueString(ritem["Descricao"]);

                        string lojaId = Funcoes.GetValueString(ritem["EmpresaID"]);

                        InfoItem item = new InfoItem
                        {
                            CodProduto = Funcoes.GetValueString(ritem["CodProduto"]),
                            Descricao = descprod,
                            Cfop = Funcoes.GetValueString(ritem["NumCFOP"]).Replace(".", ""),
                            UnidadeVenda = Funcoes.GetValueString(ritem["Unidade"]),
                            QuantAtendida = Funcoes.GetValueDecimal(ritem["QuantAtendida"]),
                            ValorLiquido = decimal.Round(Funcoes.GetValueDecimal(ritem["ValorUnitario"]), 2, MidpointRounding.ToEven)
                        };

                        //Util quando for calcular o total e adiciona-lo nas despesas, soma no total do cupom
                        //os valores de IPI
                        decimal difvalor = 0;
                        // With this switch on, the row's IPI amount is held in difvalor. It is
                        // then added both to the item's expenses and to the recalculated item
                        // total.
                        if (Parametros.ForcaAdicaoIPI)
                        {
                            gestor.log.Write(item.CodProduto + " VALOR IPI: " + Funcoes.GetValueDecimal(ritem["ValorIPI"]) +
                                " - " + Funcoes.GetValueDecimal(ritem["ValorIPI"]) / item.QuantAtendida + " - " +
                                decimal.Round(Funcoes.GetValueDecimal(ritem["ValorIPI"]) / item.QuantAtendida, 2, System.MidpointRounding.ToEven));
                            difvalor = Funcoes.GetValueDecimal(ritem["ValorIPI"]);
                        }
                        gestor.log.Write("VALOR ARRENDODADO: " + item.ValorLiquido);
                        // Dots and spaces are stripped from the classification number, so
                        // 8471.30.12 becomes 84713012.
                        item.Ncm = Funcoes.GetValueString(ritem["NumClassificacao"]).Replace(".", "")
                            .Replace(" ", "");
                        //Regra Calculo = A -> Substitutos = Grupos multiprod Regra Calculo = S
                        item.RegraCalculo = "A";
                        item.ValorTotal = Funcoes.GetValueDecimal(ritem["ValorTotal"]);
                        item.ValorDesconto = Funcoes.GetValueDecimal(ritem["ValorDesconto"]);
                        item.ValorDespesas = Funcoes.GetValueDecimal(ritem["ValorDespesas"]);
                        //IPI
                        if (difvalor > 0)
                            item.ValorDespesas += difvalor;
                        gestor.log.Write("VALOR DESCONTO: " + item.ValorDesconto);

                        // The total is rebuilt from the rounded price, for example 2.34 * 3 =
                        // 7.02. Minus a 0.50 discount that gives 6.52, plus any IPI in difvalor.
                        decimal valorTotItemCalculado = decimal.Round(item.ValorLiquido * item.QuantAtendida, 2, MidpointRounding.ToEven);
                        valorTotItemCalculado = decimal.Round(valorTotItemCalculado - item.ValorDesconto, 2, MidpointRounding.ToEven) + difvalor;

                        // The running sum of all recalculated item totals, kept across rows.
                        ValorTotalItens += valorTotItemCalculado;

                        gestor.log.Write("VALOR ARRENDODADO: " + decimal.Round(item.ValorLiquido, 2, MidpointRounding.ToEven));

                        item.ValorAproximadoTributos = Funcoes.GetValueDecimal(ritem["ValorAproxTributos"]);

                        ValidaItens(item.CodProduto, Funcoes.GetValueString(ritem["Origem"]),
                            "ORIGEM");

                        item.TipoOrigemFiscal = Funcoes.GetValueInt(ritem["Origem"]);

                        // For this one combination of company ID and company code, origin 1 is
                        // reported as 2; other origins and companies are left as read.
                        if (lojaId.ToUpper().Equals("JUMORI") && obnf.IdEmpresa.Equals("11"))
                        {
                            if (item.TipoOrigemFiscal == 1)
                                item.TipoOrigemFiscal = 2;
                        }

                        if (satModel.InfoEmitente.CodigoRegimeTributario.Equals("1"))
                        {
                            string CSOSN = Funcoes.GetValueString(ritem["NumCSOSN"]);
                            ValidaItens(item.CodProduto, CSOSN, "ICMSCSOSN");
                            gestor.log.Write("NumCSOSN: " + CSOSN);
                            item.Csosn = Funcoes.GetValueString(ritem["NumCSOSN"]);
                        }
                        else
                        {
                            string NumCST_ICM = Funcoes.GetValueString(ritem["NumCST_ICM"]);
                            ValidaItens(item.CodProduto, NumCST_ICM, "ICMSCST");
                            gestor.log.Write("NumCST_ICM: " + NumCST_ICM);

                            //verifica se o campo que traz o cst tem 2 char acrescenta zero a esquerda
                            if (NumCST_ICM != null)
                            {
                                // Pads the CST on the left to at least three characters and keeps
                                // the second and third. For example 40 becomes 040 and yields 40,
                                // and 0 becomes 000 and yields 00.
                                while (NumCST_ICM.Length < 3)
                                    NumCST_ICM = "0" + NumCST_ICM;

                                item.CstICMS = NumCST_ICM.Length > 0 ? NumCST_ICM.Substring(1, 2) : "0";
                            }
                        }

                        item.AliqICMS = Funcoes.GetValueDecimal(ritem["AliqICM"]);

                        item.ValorICMS = Funcoes.GetValueDecimal(ritem["ValorICM"]);

                        // PIS and COFINS share one CST column and one base column, so both taxes
                        // always get the same CST and base.
                        item.CstPIS = Funcoes.GetValueString(ritem["NumCstPISCOFINS"]);

                        item.ValorBasePis = Funcoes.GetValueDecimal(ritem["ValorBasePisCofins"]);

                        item.AliqPIS = Funcoes.GetValueDecimal(ritem["AliqPIS"]);

                        item.ValorPIS = Funcoes.GetValueDecimal(ritem["ValorPIS"]);

                        item.CstCOFINS = Funcoes.GetValueString(ritem["NumCstPISCOFINS"]);

                        item.ValorBaseCOFINS = Funcoes.GetValueDecimal(ritem["ValorBasePisCofins"]);

                        item.AliqCOFINS = Funcoes.GetValueDecimal(ritem["AliqCOFINS"]);

                        item.ValorCOFINS = Funcoes.GetValueDecimal(ritem["ValorCOFINS"]);

                        //Campo do xml
                        var cest = Funcoes.GetValueString(ritem["CEST"]);
                        // The CEST note creates a new list. The ANP block below reuses that list
                        // when it exists, so one item can carry both notes.
                        if (!string.IsNullOrEmpty(cest))
                        {
                            item.ObservacoesFisco = new System.Collections.Generic.List<InfoFisco>();
                            InfoFisco infoFisco = new InfoFisco
                            {
                                Campo = "Cod. CEST",
                                ConteudoCampo = cest
                            };
                            item.ObservacoesFisco.Add(infoFisco);
                        }

                        //Registrar portaria ANP caso de combustivel
                        long numAnpProduto = Funcoes.GetValueLong(ritem["CodigoANP"]);
                        // CFOP has already had its dots removed, so a stored 5.656 matches 5656
                        // here.
                        if (numAnpProduto > 0 && (
                            item.Cfop.Trim().Equals("5656") || item.Cfop.Trim().Equals("6656")))
                        {
                            if (item.ObservacoesFisco == null)
                                item.ObservacoesFisco = new System.Collections.Generic.List<InfoFisco>();
                            InfoFisco infoFisco = new InfoFisco
                            {
                                Campo = "Cod. Produto ANP",
                                ConteudoCampo = numAnpProduto.ToString()
                            };
                            item.ObservacoesFisco.Add(infoFisco);
                        }

                        gestor.log.Write("VALOR TOTAL ITEM CALCULADO : " + valorTotItemCalculado);
                        gestor.log.Write("VALOR TOTAL : " + item.ValorTotal +
                            " = (Com Desconto) " + (item.ValorTotal - item.ValorDesconto));

                        // Makes the item's values agree with the recalculated total. For example,
                        // stored 7.00 minus a 0.50 discount gives 6.50, and a recalculated 6.52
                        // raises the discount by 0.02 to 0.52. Because the recalculated total
                        // includes difvalor and this value does not, IPI added here also ends up
                        // in the discount.
                        var totItemComDesc = item.ValorTotal - item.ValorDesconto;
                        if (valorTotItemCalculado > totItemComDesc)
                        {
                            item.ValorDesconto += valorTotItemCalculado - totItemComDesc;
                            gestor.log.Write(string.Format("CALCULANDO DESCONTO: {0}", item.ValorDesconto));
                        }
                        else if (valorTotItemCalculado < totItemComDesc)
                        {
                            // The difference is added to the item's stored expenses and IPI.
                            decimal diferenca = decimal.Round(totItemComDesc - valorTotItemCalculado, 2, MidpointRounding.ToEven);
                            item.ValorDespesas += diferenca;
                            gestor.log.Write(string.Format("VT: {0} VD: {1} VTIC: {2}", item.ValorTotal, item.ValorDesconto, valorTotItemCalculado));
                            gestor.log.Write(string.Format("CALCULANDO DESPESAS: {0}", item.ValorDespesas));
                            obnf.ValorSeguroDespesas += diferenca;
                        }

                        gestor.log.Write("================\r\n");

                        satModel.ItensSat.Add(item);
                    }

                    retorno = true;
                }
                else
                {
                    gestor.log.Write("NAO ACHOU ITENS");
                }
            }
            catch (Exception E)
            {
                // The failure is only logged, so retorno stays false and the validation check
                // below still runs.
                gestor.log.Write("FALHA GetDadosItem", E);
            }

            // Any text in ErrosValidacaoItens, from this run or before it, blocks the document
            // even if the items loaded. The caller first gets a warning and then an exception
            // instead of a return value.
            if (ErrosValidacaoItens.Length > 0)
            {

                ErrosValidacaoItens = "O Cupom não poderá ser processado\r\n" +
                    "Foram encontrados os seguintes erros:\r\n" + ErrosValidacaoItens;

                gestor.DisparaWarning(ErrosValidacaoItens);
                throw new Exception(ErrosValidacaoItens);
            }

            return retorno;
        }
    }
}
