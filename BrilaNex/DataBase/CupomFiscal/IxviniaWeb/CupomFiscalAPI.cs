/*
 * Finds the next fiscal coupon to send through the SAT for one company and writes the result back
 * to the coupon and note tables. GetDadosNotaFiscal picks the newest sale note whose coupon is
 * still pending (status 0 or 5) and fills the shared obNotaFiscal object. It then calls
 * GetDadosItensNotaFiscal for the buyer observation and the equipment serial.
 * GetDadosNotaFiscalCancelamento picks the newest coupon in status 3 instead. The later methods
 * read the CodControle, IdEmpresa and TipoProcessamento stored in obNotaFiscal, so one of the two
 * selection methods must run first; AtualizaStatusNotaFiscal then moves the coupon, and for
 * TipoProcessamento 2 also the note, to its new status.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CentralSAT.Objetos;

namespace BrilaNex.DataBase.CupomFiscal.IxviniaWeb
{
  /// <summary>
  /// Ixvinia Web implementation of the fiscal coupon factory: selects pending sales and cancellations
  /// and writes coupon and invoice status back.
  /// </summary>
  public class CupomFiscalAPI : CupomFiscalFactory
  {
    public CupomFiscalAPI(ObGestor gestor)
      : base(gestor)
    { }

    /// <summary>
    /// Returns true, because the try block does no work, so with this implementation the check
    /// always passes.
    /// </summary>
    public override bool VerificaCamposSatNotaFiscal()
    {
      bool verificado = true;

      try
      {
      }
      catch (Exception ex)
      {
        gestor.log.Write("[GetDadosNotaFiscal] FALHA-EXCECAO: ", ex);
        gestor.DisparaWarning("[GetDadosNotaFiscal] FALHA - Mensagem: " + ex.Message);
        throw ex;
      }

      return verificado;
    }

    /// <summary>
    /// Loads the newest pending sale into obNotaFiscal and returns true only when
    /// GetDadosItensNotaFiscal also succeeds. It returns false when no coupon is pending, when a
    /// SAT emission is already recorded for the note, or when the follow-up query finds nothing.
    /// </summary>
    protected override bool GetDadosNotaFiscal(int idEmpresa)
    {
      bool retorno = false;

      try
      {
        // 1 - Saída / 2 - Venda
        obNotaFiscal.TipoControle = "2";

        StringBuilder strSQL = new StringBuilder();

        // TOP 1 with DataMovimento descending takes the most recent pending note, so each call
        // handles at most one coupon. ISNULL gives NumE -1 when the coupon has no equipment and
        // freight 0, and ValorOutros adds insurance to expenses with 0 for either missing part.
        strSQL.AppendLine("Select Top 1 NF.IdEmpresa, NF.IdNotaFiscal, CP.NumCupom, NF.IdEntidade, ");
        strSQL.AppendLine(" ISNULL(CP.NumEquipamento, -1) as NumE, ISNULL(NF.ValorFrete, 0) as ValorFrete, ");
        strSQL.AppendLine(" (ISNULL(NF.ValorSeguro, 0) + ISNULL(NF.ValorDespesas, 0)) as ValorOutros, ");
        strSQL.AppendLine(" NF.TipoNotaCupom as tnc, ISNULL(sat.Identificador, 0) as satIdentificador, ");
        strSQL.AppendLine(" ISNULL(sat.DataHoraResposta, getDate()) as satDataEmissao ");
        strSQL.AppendLine("From fiNotaFiscal as NF ");
        strSQL.AppendLine("join fiCupomFiscal as CP on CP.IdNotaFiscal = NF.IdNotaFiscal ");
        // The left join looks for an earlier SAT transaction for this note with Operacao 1 and
        // Status 2. With none, satIdentificador comes back 0 and the emission date falls back to
        // the current server time.
        strSQL.AppendLine("left join SATTransacoes as sat on sat.CodControle = NF.IdNotaFiscal ");
        strSQL.AppendLine("                              and sat.IdEmpresa = NF.Idempresa ");
        strSQL.AppendLine("                              and sat.Operacao = 1 ");
        strSQL.AppendLine("                              and sat.Status = 2 ");
        strSQL.AppendLine("Where NF.IdEmpresa = @IdEmpresa ");              // Empresa
        strSQL.AppendLine("  and NF.TipoMovimento = @TipoControle ");
        // Status 5 is what AtualizaStatusNotaFiscal(7) writes after a failed cancellation, so
        // those coupons are picked up here again for emission.
        strSQL.AppendLine("  and CP.StatusImpCupom in (0, 5) ");                // Cupom NAO emitido Ainda
        strSQL.AppendLine("order by NF.DataMovimento Desc");

        Dictionary<string, object> parametrosNF = new Dictionary<string, object>
        {
          { "IdEmpresa", idEmpresa },
          { "TipoControle", obNotaFiscal.TipoControle }
        };

        System.Data.DataTable dtNF = gestor.ExecuteQuery(strSQL.ToString(), parametrosNF);

        if (dtNF.Rows.Count > 0)
        {
          obNotaFiscal.IdEmpresa = Convert.ToString(dtNF.Rows[0]["IdEmpresa"]);
          obNotaFiscal.CodControle = Convert.ToString(dtNF.Rows[0]["IdNotaFiscal"]);
          obNotaFiscal.NumDocumento = Convert.ToString(dtNF.Rows[0]["NumCupom"]);
          obNotaFiscal.CodEntidade = Convert.ToString(dtNF.Rows[0]["IdEntidade"]);
          obNotaFiscal.NumEquipamentoCF = Convert.ToString(dtNF.Rows[0]["NumE"]);
          obNotaFiscal.ValorTotalFrete = Convert.ToDecimal(dtNF.Rows[0]["ValorFrete"]);
          obNotaFiscal.ValorSeguroDespesas = Convert.ToDecimal(dtNF.Rows[0]["ValorOutros"]);
          obNotaFiscal.TipoProcessamento = Convert.ToInt32(dtNF.Rows[0]["tnc"]);
          // IdEmpresa is a string, so the width of 6 only right-aligns it with spaces, and those
          // spaces become zeros: "12" gives "    12", then "000012", then "M000012".
          obNotaFiscal.EmpresaMestre = "M" + string.Format("{0,6:d}", obNotaFiscal.IdEmpresa).Replace(" ", "0");

          int satIdentificador = Convert.ToInt32(dtNF.Rows[0]["satIdentificador"]);
          DateTime dtSATEmissao = Convert.ToDateTime(dtNF.Rows[0]["satDataEmissao"]);

          // Cuidado ao testar!!!
          // Existe caso onde o Ixvinia pode ficar preso com o status 2, ou seja, o cupom foi processado pelo SAT mas por falha de comunição ele mantém o status em 2.
          // temos que ter uma maneira de corrigir, nem sempre a retaguarda atua corretamente....
          if (satIdentificador > 0)
          {
            // A positive identifier means the SAT already answered for this note, so instead of
            // issuing a new coupon the stored emission is reported and written back to the note.
            StringBuilder msgRetorno = new StringBuilder();

            msgRetorno.Append("Foi encontrado um Cupom Fiscal para processamento já emitido anteriormente em ").Append(dtSATEmissao.ToShortDateString()).Append(" às ").Append(dtSATEmissao.ToLongTimeString());
            msgRetorno.Append(" referente ao controle ").Append(obNotaFiscal.CodControle).AppendLine(". ").AppendLine("");
            msgRetorno.Append("Por segurança o sistema irá atualizar os dados do Controle ").Append(obNotaFiscal.CodControle).Append(" ");
            msgRetorno.Append(" com as informações desta emissão [").Append(satIdentificador).Append("].");

            gestor.DisparaWarning(msgRetorno.ToString());
            gestor.log.Write("[GetDadosNotaFiscal] " + msgRetorno.ToString());

            // The request carries operation "1", status "1" and the stored SAT identifier, and it
            // is passed with obNotaFiscal to AtualizaDadosNotaFiscalCupomEmitidoAnteriormente.
            ObRequisicao requisicao = new ObRequisicao()
            {
              Operacao = "1",
              CodControle = obNotaFiscal.CodControle,
              Status = "1",
              Identificador = Convert.ToString(satIdentificador)
            };

            AtualizaDadosNotaFiscalCupomEmitidoAnteriormente(obNotaFiscal, requisicao);

            // deixa a NF como não encontrada pelo SAT, pois não existem informações de impostos para compor o XML
            return false;
          }

          gestor.log.Write("NOTA: " + obNotaFiscal.GetDados());

          // Pegando itens da Nota Fiscal
          if (GetDadosItensNotaFiscal())
          {
            retorno = true;
          }
        }
      }
      catch (Exception ex)
      {
        // The error is logged and shown as a warning, then rethrown so the caller still stops.
        // Each method in this class handles failures this way.
        gestor.log.Write("[GetDadosNotaFiscal] FALHA-EXCECAO: ", ex);
        gestor.DisparaWarning("[GetDadosNotaFiscal] FALHA - Mensagem: " + ex.Message);
        throw ex;
      }

      return retorno;
    }

    /// <summary>
    /// Cancellation counterpart: it loads the newest coupon in status 3 into obNotaFiscal and
    /// returns true, or returns false when none is waiting. Only the identity fields, EmpresaMestre
    /// and TipoProcessamento are filled, which is what AtualizaStatusNotaFiscal reads; freight,
    /// equipment and observation fields keep whatever values they already had.
    /// </summary>
    protected override bool GetDadosNotaFiscalCancelamento(int idEmpresa)
    {
      bool retorno = false;

      try
      {
        // 1 - Saída / 2 - Venda
        obNotaFiscal.TipoControle = "2";

        string strSQL =
                      "SELECT TOP 1 NF.IdEmpresa, NF.IdNotaFiscal, CP.NumCupom, NF.IdEntidade, NF.TipoNotaCupom as tnc " +
                      "FROM fiNotaFiscal as NF " +
                      "JOIN fiCupomFiscal as CP ON CP.IdNotaFiscal=NF.IdNotaFiscal " +
                      "Where NF.IdEmpresa = @IdEmpresa " +
                      "AND NF.TipoMovimento = @TipoControle " +
                      "AND CP.STATUSIMPCUPOM = 3 " +
                      "ORDER BY NF.DataMovimento Desc";

        Dictionary<string, object> parametrosNF = new Dictionary<string, object>
        {
          { "IdEmpresa", idEmpresa },
          { "TipoControle", obNotaFiscal.TipoControle }
        };

        System.Data.DataTable dtNF = gestor.ExecuteQuery(strSQL, parametrosNF);

        if (dtNF.Rows.Count > 0)
        {
          obNotaFiscal.IdEmpresa = Convert.ToString(dtNF.Rows[0]["IdEmpresa"]);
          obNotaFiscal.CodControle = Convert.ToString(dtNF.Rows[0]["IdNotaFiscal"]);
          obNotaFiscal.NumDocumento = Convert.ToString(dtNF.Rows[0]["NumCupom"]);
          obNotaFiscal.CodEntidade = Convert.ToString(dtNF.Rows[0]["IdEntidade"]);
          obNotaFiscal.TipoProcessamento = Convert.ToInt32(dtNF.Rows[0]["tnc"]);
          obNotaFiscal.EmpresaMestre = "M" + string.Format("{0,6:d}", obNotaFiscal.IdEmpresa).Replace(" ", "0");

          retorno = true;
        }
        else
        {
        }
      }
      catch (Exception ex)
      {
        gestor.log.Write("[GetDadosNotaFiscalCancelamento] FALHA-EXCECAO: ", ex);
        gestor.DisparaWarning("[GetDadosNotaFiscalCancelamento] FALHA - Mensagem: " + ex.Message);
        throw ex;
      }

      return retorno;
    }

    /// <summary>
    /// Reads no item rows. It confirms that the note chosen by GetDadosNotaFiscal still matches its
    /// company, type and id, and fetches the note's buyer observation and equipment serial. It
    /// depends on CodControle, IdEmpresa and NumEquipamentoCF being set first.
    /// </summary>
    protected override bool GetDadosItensNotaFiscal()
    {
      bool retorno = false;

      try
      {
        // 1 - Saída / 2 - Venda
        obNotaFiscal.TipoControle = "2";

        // Both joins are left joins, so a row comes back whenever the note itself matches. obs is
        // '' when no type 2 observation starts with 'CNPJ/CPF', and NSerie is -1 when the company
        // has no equipment with the serial taken from the coupon.
        string strSQL = "SELECT TOP 1 ISNULL(ONF.Observacao, '') as obs, ISNULL(EqECF.NumSerie, -1) as NSerie " +
                        "FROM fiNotaFiscal as NF " +
                        "LEFT JOIN fiNotaFiscalObservacao ONF ON ONF.IdNotaFiscal=NF.IdNotaFiscal " +
                        "AND ONF.IdTipoObs = 2 " +
                        "AND ONF.Observacao LIKE 'CNPJ/CPF%' " +
                        "LEFT JOIN fiEquipamentoCF as EqECF ON eqECF.Empresa = NF.IdEmpresa And " +
                        "eqECF.NumSerie=@NumEquipamentoECF " +
                        "Where NF.IdEmpresa = @IdEmpresa " +
                        "AND NF.TipoMovimento = @TipoControle " +
                        "AND NF.IdNotaFiscal=@CodControle";

        Dictionary<string, object> parametrosNF = new Dictionary<string, object>
        {
          { "CodControle", obNotaFiscal.CodControle },
          { "NumEquipamentoECF", obNotaFiscal.NumEquipamentoCF },
          { "IdEmpresa", obNotaFiscal.IdEmpresa },
          { "TipoControle", obNotaFiscal.TipoControle }
        };

        System.Data.DataTable dtNF = gestor.ExecuteQuery(strSQL, parametrosNF);

        if (dtNF.Rows.Count > 0)
        {
          obNotaFiscal.Observacao = Convert.ToString(dtNF.Rows[0]["obs"]);
          // NumEquipamentoCF is overwritten with the serial found, and it becomes -1 when the
          // equipment join matched nothing.
          obNotaFiscal.NumEquipamentoCF = Convert.ToString(dtNF.Rows[0]["NSerie"]);
          retorno = true;
        }
        else
        {
          // não cumpre os requisitos mudando o status para Cancelar (2)
          gestor.log.Write("[GetDadosItensNotaFiscal] Esta Nota Não cumpre os requisitos necessarios - Mudando Status para 2");
          // Coupon status 2 is neither 0, 5 nor 3, so the note drops out of both selection queries
          // and is not picked again on the next pass.
          AtualizaStatusNotaFiscal(2);
        }
      }
      catch (Exception ex)
      {
        gestor.log.Write("[GetDadosItensNotaFiscal] FALHA-EXCECAO: ", ex);
        gestor.DisparaWarning("[GetDadosItensNotaFiscal] FALHA CodControle[" + obNotaFiscal.CodControle + "] - Mensagem: " + ex.Message);
        throw ex;
      }

      return retorno;
    }

    /// <summary>
    /// Maps the outcome code to a coupon status and a note status and writes them for the current
    /// CodControle: 2 gives 2/2, 6 gives 4/6 and 7 gives 5/3. Only 2, 6 and 7 are mapped. It
    /// returns true once the updates have run.
    /// </summary>
    protected override bool AtualizaStatusNotaFiscal(int Status)
    {
      bool retorno = false;
      string strStatus = "";
      string strStatus1 = "";
      string msg = "";

      // 2 - Cancelar
      if (Status == 2)
      {
        strStatus = "2";
        strStatus1 = "2";
        msg = "Cupom esta sendo processado pelo SAT";
      }
      // 6 = autorizada
      else if (Status == 6)
      {
        strStatus = "4";
        strStatus1 = "6"; // 4 - Cupom Cancelado / 6 - Autorizada 
        msg = "Cupom cancelado através do SAT";
      }
      // 7 = cancelada
      else if (Status == 7)
      {
        strStatus = "5";
        strStatus1 = "3"; // 5-Falha no Cancelamento do Cupom / 3 - Rejeitado
        msg = "Falha no cancelamento do cupo através do SAT";
      }

      try
      {
        Dictionary<string, object> parametros = new Dictionary<string, object>
        {
          { "CodControle", obNotaFiscal.CodControle }
        };

        // The status and the message are concatenated into the SQL text and only CodControle is a
        // parameter, so the logged query shows the exact statement that is sent.
        string strSQL = "UPDATE fiCupomFiscal SET StatusImpCupom=" + strStatus + ", Mensagem='" + msg + "' " +
                        "WHERE IdNotaFiscal=@CodControle";

        gestor.log.Write("QUERY ATUALIZACAO Cupom: " + strSQL);
        gestor.ExecuteQuery(strSQL, parametros);

        // se não for ECF - Impressora Fiscal
        if (obNotaFiscal.TipoProcessamento == 2)
        {
          // The note status is written only when TipoProcessamento, read from TipoNotaCupom, is 2.
          // For other types only the coupon row changes.
          strSQL = "UPDATE fiNotaFiscal SET NFeStatusNota=" + strStatus1 + " " +
                   "WHERE IdNotaFiscal=@CodControle";

          gestor.log.Write("QUERY ATUALIZACAO Nota: " + strSQL);
          gestor.ExecuteQuery(strSQL, parametros);
        }

        retorno = true;
      }
      catch (Exception ex)
      {
        gestor.log.Write("[AtualizaStatusNotaFiscal] FALHA-EXCECAO: ", ex);
        gestor.DisparaWarning("[AtualizaStatusNotaFiscal] FALHA CodControle[" + obNotaFiscal.CodControle + "] - Mensagem: " + ex.Message);
        throw ex;
      }

      return retorno;
    }
  }
}
