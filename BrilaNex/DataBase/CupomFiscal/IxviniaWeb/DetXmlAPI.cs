/*
 * Reads the items of the note held in obnf and turns each one into an InfoItem on
 * satModel.ItensSat, with the prices, tax codes, rates and values the SAT sale carries. The
 * query's columns depend on the issuer's tax regime (CSOSN for regime "1", ICMS CST otherwise) and
 * on the database type, which decides how the ICMS value is rounded. Freight becomes the subtotal
 * increase on satModel.Total, while insurance and expenses are only logged. Each item's net value
 * times its quantity is added to ValorTotalItens, and after the loop any text in
 * ErrosValidacaoItens aborts the coupon with an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CentralSAT.Objetos;
using CentralSAT.Suporte;
using BrilaNex.DataBase.CupomFiscal.Ixvinia2003;
using BrilaNex.SatFrame;
using System.IO;

namespace BrilaNex.DataBase.CupomFiscal.IxviniaWeb
{

  public class DetXmlAPI : DetXmlFactory
  {
    public DetXmlAPI(ObGestor gestor)
      : base(gestor) { }    

    /// <summary>
    /// Returns true when at least one item with a positive served quantity is loaded. Query and
    /// conversion errors are only logged and lead to false, but validation text still ends in a
    /// thrown exception, even after such an error.
    /// </summary>
    public override bool GetDadosItem()
    {
      bool retorno = false;

      try
      {
        StringBuilder strSQL = new StringBuilder();

        // Buscando informações da Nota
        strSQL.Clear();

        strSQL.AppendLine("Select FNI.IdProduto, FNI.Descricao, FNIImp.IdCFOP,");
        // Product 8888888 always gets the unit 'UN' instead of the product's sales unit.
        strSQL.AppendLine(" Case FNI.IdProduto When 8888888 Then 'UN' Else Pro.IdUnidadeVenda End as Unidade,");
        strSQL.AppendLine(" FNI.QuantAtendida, FNI.ValorLiquido, FNI.ValorTotal,");
        // The approximate tax rates (percent) applied to the item's total give its amount.
        strSQL.AppendLine(" (isnull(FNIImp.AliqImpConsFederal, 0) + isnull(FNIImp.AliqImpConsEstadual,0)");
        strSQL.AppendLine(" + isnull(FNIImp.AliqImpConsMunicipal,0) ) * FNI.ValorTotal / 100 as ValorAproxTributos,");
        strSQL.AppendLine(" Pro.TipoOrigemFiscal, Cla.CodigoNCM, FNI.ValorDescProdutoRateado, FNI.ValorDespesas,");
        if (satModel.InfoEmitente.CodigoRegimeTributario.Equals("1"))
          strSQL.AppendLine(" FNIImp.CstCSOSN as NumCSOSN,");
        else
          strSQL.AppendLine(" FNIImp.CstICMS as NumCST_ICM,");
        // This is the effective ICMS rate after the base reduction: 18 with a 50% reduction gives
        // 18 × (100 − 50) / 100 = 9.
        strSQL.AppendLine(" FNIImp.AliqICMS*(100- FNIImp.PercReducaoBaseICMS) /100 as 'AliqICM',");
        // The ICMS value is base × rate / 100 kept to two decimals, for example base 100.00 at 18
        // gives 18.00. Firebird gets a CAST to decimal(12,2) and other databases get Round(…, 2).
        if (Parametros.TipoBanco != (int)Parametros.EnumTipoBanco.FIREBIRD)
          strSQL.AppendLine(" Round(FNIImp.ValorBaseICMS * FNIImp.AliqICMS / 100,2) as ValorICM,");
        else
          strSQL.AppendLine(" CAST((FNIImp.ValorBaseICMS * FNIImp.AliqICMS / 100) as decimal(12,2)) as ValorICM,");

        strSQL.AppendLine(" FNIImp.ValorBasePIS as ValorBasePis, FNIImp.ValorBaseCOFINS as ValorBaseCOFINS,");
        strSQL.AppendLine(" FNIImp.CstPIS, FNIImp.CstCOFINS,");
        // PIS and COFINS rates are divided by 100, so a stored 1.65 reaches the item as 0.0165.
        strSQL.AppendLine(" (FNIImp.AliqPIS/100) as AliqPis, FNIImp.ValorPIS,");
        strSQL.AppendLine(" (FNIImp.AliqCOFINS/100) as AliqCOFINS, FNIImp.ValorCOFINS,");
        strSQL.AppendLine(" ISNULL(Pro.NumFabricante, '') as 'NumFabricante', ISNULL(FNIImp.ValorIPI, 0) as ValorIPI,");
        strSQL.AppendLine(" tbce.CEST 'CEST' ");
        strSQL.AppendLine("From fiNotaFiscalItem FNI ");
        strSQL.AppendLine("left join fiNotaFiscalItemImposto FNIImp on FNIImp.IdNotaFiscalItemImposto = FNI.IdNotaFiscalItem ");
        strSQL.AppendLine("Left Join prClassificacaoNCM Cla on Cla.IdClassificacao = FNI.IdClassificacao ");
        strSQL.AppendLine("Left Join prProduto Pro on Pro.IdProduto = FNI.IdProduto ");
        strSQL.AppendLine("Left Join tbCEST tbce on tbce.IdCEST = Cla.IdCEST ");
        strSQL.AppendLine("Where FNI.IdEmpresa = @IdEmpresa ");
        strSQL.AppendLine("  and FNI.IdNotaFiscal = @CodControle ");
        // Items with zero served quantity are excluded, which also keeps the per-unit IPI division
        // below from dividing by zero.
        strSQL.AppendLine("  and FNI.QuantAtendida > 0 ");

        Dictionary<string, object> parametrosItens = new Dictionary<string, object>
        {
          { "IdEmpresa", obnf.IdEmpresa },
          { "CodControle", obnf.CodControle }
        };

        dtItens = gestor.ExecuteQuery(strSQL.ToString(), parametrosItens);

        if (dtItens.Rows.Count > 0)
        {
          // The item list is replaced only when rows exist. With no rows, satModel.ItensSat keeps
          // whatever it held before.
          satModel.ItensSat = new List<InfoItem>();

          // DataTable.WriteXml needs a table name to serialize, and 'det' becomes the row element
          // name in the logged XML.
          dtItens.TableName = "det";

          using (StringWriter writer = new StringWriter())
          {
            dtItens.WriteXml(writer);
            gestor.log.Write("DET: " + writer.ToString());
          }

          gestor.log.Write("Verificando RATEIO");

          #region avisos de rateio
          if (obnf.ValorSeguroDespesas > 0)
          {
            gestor.log.Write("VALOR SEGURO|DESPESAS: [" + obnf.ValorSeguroDespesas + "]");
          }
          else
          {
            gestor.log.Write("NAO EXISTE VALOR DE SEGURO|DESPESAS");
          }

          if (obnf.ValorTotalFrete > 0)
          {
            // Freight replaces satModel.Total with a new Total that carries it as the subtotal
            // increase. Without freight, Total is not touched here.
            satModel.Total = new Total { vAcresSubtot = obnf.ValorTotalFrete };
            gestor.log.Write("VALOR DO FRETE: [" + obnf.ValorTotalFrete + "]");
          }
          else
          {
            gestor.log.Write("NAO EXISTE VALOR DE FRETE");
          }
          #endregion

          foreach (System.Data.DataRow linha in dtItens.Rows)
          {
            string codfabricante = Funcoes.GetValueString(linha["NumFabricante"]);
            // A manufacturer number, when present, prefixes the description: 'A12' and 'Parafuso'
            // give 'A12-Parafuso'.
            string descprod = (codfabricante.Length > 0 ? codfabricante + "-" : "") + Funcoes.GetValueString(linha["Descricao"]);

            InfoItem item = new InfoItem
            {
              CodProduto = Funcoes.GetValueString(linha["IdProduto"]),
              Descricao = descprod
            };

            // Dots are stripped from the CFOP, so 5.102 becomes 5102. The NCM below also loses its
            // spaces.
            item.Cfop = Funcoes.GetValueString(linha["IdCFOP"]).Replace(".", "");
            item.UnidadeVenda = Funcoes.GetValueString(linha["Unidade"]);

            item.QuantAtendida = Funcoes.GetValueDecimal(linha["QuantAtendida"]);            

            // ValorLiquido is a unit value, and ValorTotalItens multiplies it by QuantAtendida.
            // With ForcaAdicaoIPI, an IPI of 10.00 over 3 units adds 3.33 per unit, because 3.333…
            // is rounded half-to-even to two places.
            item.ValorLiquido = Funcoes.GetValueDecimal(linha["ValorLiquido"]);

            // adiciona item a item adicionando o IPI de cada item
            if (Parametros.ForcaAdicaoIPI)
            {
              // With ForcaAdicaoIPI the item's IPI, spread over its quantity, is added to the
              // unit net value, so it also enters ValorTotalItens below.
              item.ValorLiquido += decimal.Round(Funcoes.GetValueDecimal(linha["ValorIPI"]) / item.QuantAtendida, 2, MidpointRounding.ToEven);
            }

            item.Ncm = Funcoes.GetValueString(linha["CodigoNCM"]).Replace(".", "").Replace(" ", "");
            item.RegraCalculo = "A";
            item.ValorTotal = Funcoes.GetValueDecimal(linha["ValorTotal"]);
            item.ValorDesconto = Funcoes.GetValueDecimal(linha["ValorDescProdutoRateado"]);
            item.ValorDespesas = Funcoes.GetValueDecimal(linha["ValorDespesas"]);

            // This method adds to ValorTotalItens without resetting it first.
            this.ValorTotalItens += item.ValorLiquido * item.QuantAtendida;

            item.ValorAproximadoTributos = Funcoes.GetValueDecimal(linha["ValorAproxTributos"]);

            ValidaItens(item.CodProduto, Funcoes.GetValueString(linha["TipoOrigemFiscal"]), "ORIGEM");
            item.TipoOrigemFiscal = Funcoes.GetValueInt(linha["TipoOrigemFiscal"]);

            if (satModel.InfoEmitente.CodigoRegimeTributario.Equals("1"))
            {
              string tempCSOSN = Funcoes.GetValueString(linha["NumCSOSN"]);
              ValidaItens(item.CodProduto, tempCSOSN, "ICMSCSOSN");
              gestor.log.Write("NumCSOSN: " + tempCSOSN);
              item.Csosn = Funcoes.GetValueString(linha["NumCSOSN"]);
            }
            else
            {
              // The CST is left-padded with zeros to three characters and its last two are kept:
              // '40' becomes '040' and then '40', '0' becomes '000' and then '00', and '101' gives
              // '01'.
              string tempCST = Funcoes.GetValueString(linha["NumCST_ICM"]);
              if(tempCST != null)
              {
                while (tempCST.Length < 3)
                {
                  tempCST = "0" + tempCST;
                }
                item.CstICMS = tempCST.Length > 0 ? tempCST.Substring(1, 2) : "0";
              }
            }

            item.AliqICMS = Funcoes.GetValueDecimal(linha["AliqICM"]);
            item.ValorICMS = Funcoes.GetValueDecimal(linha["ValorICM"]);
            item.CstPIS = Funcoes.GetValueString(linha["CstPIS"]);
            item.ValorBasePis = Funcoes.GetValueDecimal(linha["ValorBasePis"]);
            item.AliqPIS = Funcoes.GetValueDecimal(linha["AliqPIS"]);
            item.ValorPIS = Funcoes.GetValueDecimal(linha["ValorPIS"]);
            item.CstCOFINS = Funcoes.GetValueString(linha["CstCOFINS"]);
            item.ValorBaseCOFINS = Funcoes.GetValueDecimal(linha["ValorBaseCOFINS"]);
            item.AliqCOFINS = Funcoes.GetValueDecimal(linha["AliqCOFINS"]);
            item.ValorCOFINS = Funcoes.GetValueDecimal(linha["ValorCOFINS"]);
            string CEST = Funcoes.GetValueString(linha["CEST"]);

            // A non-empty CEST is sent as an item observation named 'Cod. CEST'. Items without a
            // CEST get no ObservacoesFisco list here.
            if (!string.IsNullOrEmpty(CEST))
            {
              item.ObservacoesFisco = new List<InfoFisco>();
              InfoFisco infFisco = new InfoFisco
              {
                Campo = "Cod. CEST",
                ConteudoCampo = CEST
              };

              item.ObservacoesFisco.Add(infFisco);
            }

            satModel.ItensSat.Add(item);
          }

          retorno = true;
        }
        else
        {
          gestor.log.Write("NAO ACHOU ITENS");
        }
      }
      catch (Exception ex)
      {
        // The exception is not rethrown, so items added before the failure stay in ItensSat and
        // the method returns false, unless the validation check below throws.
        gestor.log.Write("FALHA GetDadosItem", ex);
      }

      // Any validation text stops the coupon: the header is prepended, a warning is shown and an
      // exception is thrown, whatever retorno holds.
      if (this.ErrosValidacaoItens.Length > 0)
      {
        this.ErrosValidacaoItens = "O Cupom não poderá ser processado\r\nForam encontrados os seguintes erros:\r\n" + this.ErrosValidacaoItens;
        gestor.DisparaWarning(this.ErrosValidacaoItens);
        throw new Exception(this.ErrosValidacaoItens);
      }
      
      return retorno;
    }

  }
}
