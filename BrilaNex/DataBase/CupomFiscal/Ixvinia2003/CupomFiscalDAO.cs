/*
 * Reads receipts waiting for SAT processing from NotasFiscais, checks their equipment and any
 * earlier SAT transaction, and writes status changes back to the same row. GetDadosNotaFiscal
 * picks the newest pending receipt and fills obNotaFiscal. When it passes all checks,
 * GetDadosItensNotaFiscal runs a second query keyed on the IdEmpresa, CodControle and
 * NumEquipamentoCF just stored. AtualizaStatusNotaFiscal updates whichever receipt obNotaFiscal
 * currently holds, so it only makes sense after a read has filled it. VerificaCamposSatNotaFiscal
 * is a separate schema check that gathers every missing piece into one warning. Each method logs,
 * warns and rethrows on an exception.
 */
using CentralSAT.Objetos;
using CentralSAT.Suporte;
using System;
using System.Data;
using System.Text;

namespace BrilaNex.DataBase.CupomFiscal.Ixvinia2003
{
    /// <summary>
    /// Data access for fiscal receipts on the IXVINIA database. Every read fills the shared
    /// obNotaFiscal, and the later steps (items, status update) key on the IdEmpresa and
    /// CodControle it holds.
    /// </summary>
    public class CupomFiscalDAO : CupomFiscalFactory
    {
        /// <summary>
        /// Passes gestor to the base class; every method here uses it for database access, logging
        /// and user warnings.
        /// </summary>
        public CupomFiscalDAO(ObGestor gestor) : base(gestor)
        {

        }

        //
        //VerificaCamposSatNotaFiscal
        //
        //Descrição:    Verifica se a tabela NotasFiscais possuí os campos de configuração de integração com sat.
        //
        public override Boolean VerificaCamposSatNotaFiscal()
        {
            // Starts true and becomes false only when at least one message was collected in
            // Comandos.
            Boolean ret = true;
            try
            {
                // Both branches give the same script name, so the warning text is the same for
                // either database type.
                string NumeroScript = (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) ? "SCRIPT 105" : "SCRIPT 105";

                string Comandos = "";

                // On Firebird the method returns true at once, with no query run and no index
                // created.
                if (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.FIREBIRD)
                    return true;

                StringBuilder sql = new StringBuilder();
                sql.AppendLine("SELECT * FROM INFORMATION_SCHEMA.COLUMNS ");
                sql.AppendLine("WHERE UPPER(TABLE_NAME) = UPPER('NotasFiscais') ");
                sql.AppendLine("AND UPPER(COLUMN_NAME) = UPPER('ChaveAcessoSat') ");
                // A table/column pair with no row in INFORMATION_SCHEMA.COLUMNS means the column
                // does not exist.
                DataTable dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), null);
                if (dTable.Rows.Count == 0) Comandos += "- É necessário atualizar a tabela NotasFiscais - Execute o " + NumeroScript + "\r\n";


                sql.Clear();
                sql.AppendLine("SELECT * FROM INFORMATION_SCHEMA.COLUMNS  ");
                sql.AppendLine("WHERE UPPER(TABLE_NAME) = UPPER('MovEstoqueImposto')  ");
                // Three column names are matched in one query, so fewer than three rows means at
                // least one of them is absent, for example 2 rows when AliqAproxMunicipal is
                // missing.
                sql.AppendLine("AND (UPPER(COLUMN_NAME) = UPPER('AliqAproxFederal') ");
                sql.AppendLine("OR UPPER(COLUMN_NAME)  = UPPER('AliqAproxEstadual') ");
                sql.AppendLine("OR UPPER(COLUMN_NAME)  = UPPER('AliqAproxMunicipal')) ");
                dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), null);
                if (dTable.Rows.Count < 3) Comandos += "- É necessário atualizar a tabela através do programa 'Imposto Consumidor Aliquota' no IXVINIA \r\n";


                sql = new StringBuilder();
                sql.AppendLine("SELECT * FROM INFORMATION_SCHEMA.COLUMNS ");
                sql.AppendLine("WHERE UPPER(TABLE_NAME) = UPPER('FormaPagamento') ");
                sql.AppendLine("AND UPPER(COLUMN_NAME) = UPPER('FormaPagamentoSAT') ");
                dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), null);
                if (dTable.Rows.Count == 0) Comandos += "- É necessário atualizar a tabela FormaPagamento, adicionando o campo FormaPagamentoSAT\r\n";


                sql = new StringBuilder();
                // COUNT returns a single row even when nothing matches, so the check below reads
                // its value: zero means no payment form has a non-zero SAT mapping.
                sql.AppendLine("SELECT COUNT(FormaPagamentoSAT) FROM FormaPagamento ");
                sql.AppendLine("WHERE FormaPagamentoSAT!=0 AND FormaPagamentoSAT is not null ");
                dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), null);
                if (dTable.Rows.Count == 0 || Convert.ToInt32(dTable.Rows[0][0]) == 0) Comandos += "- É necessário realizar a associação das formas de pagamento com as formas de pagamento do SAT, através do programa 'Formas de Pagamento'\r\n";

                // All collected problems go out in one warning rather than one per check.
                if (Comandos.Length > 0)
                {
                    gestor.DisparaWarning("Entre em contato com o suporte para executar alterações\r\n\r\n" + Comandos);
                    ret = false;

                }

                // Runs whether or not the checks above failed; the NOT EXISTS guard makes it
                // create the index only on the first run.
                sql.Clear();
                sql.AppendLine(" if (not exists(SELECT * FROM sys.indexes WHERE name = 'SatTransancao1' AND object_id = OBJECT_ID('dbo.SatTransacoes'))) ");
                sql.AppendLine("  begin ");
                sql.AppendLine("     create index SatTransancao1 on SatTransacoes(NumeroCupom) ");
                sql.AppendLine(" end ");
                gestor.gerDB.ExecuteQuery(sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Logs, warns the user and rethrows, so the caller still sees the failure.
                gestor.log.Write("[VerificaCamposSatNotaFiscal] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[VerificaCamposSatNotaFiscal] FALHA - Mensagem: " + ex.Message);
                throw ex;
            }
            return ret;
        }

        protected override bool GetDadosNotaFiscal(int idEmpresa)
        {
            bool ret = false;
            try
            {
                // Row-limit keyword: TOP for SQL Server, FIRST for the other database syntax; it
                // combines with the ORDER BY below to return one row.
                var top = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                // Fixed control type "2", used as a query parameter here and read again by
                // GetDadosItensNotaFiscal and the status update.
                obNotaFiscal.TipoControle = "2";
                StringBuilder sql = new StringBuilder();
                sql.AppendLine($"SELECT {top} 1 NF.Empresa, NF.CodControle, NF.NumCupom, NF.CodEntidade, COALESCE(NF.NumEquipamentoCF, '-1'), ");
                // Missing amounts count as zero, so insurance 5 with no expenses gives ValorOutros
                // 5.
                sql.AppendLine("COALESCE(NF.ValorFrete, 0) as ValorFrete, (COALESCE(NF.ValorSeguro, 0) + COALESCE(NF.ValorDespesas, 0)) as ValorOutros, ");
                sql.AppendLine("COALESCE(eq.TipoEquipamento, -1) TipoEquipamento, COALESCE(sat.Identificador,0) as satIdentificador, ");
                sql.AppendLine("COALESCE(sat.DataHoraResposta, current_timestamp) as satDataEmissao, COALESCE(sat.Status, -1) satStatus ");
                // Substituição da regra de CNPJ/CPF em consumidores
                sql.AppendLine(", COALESCE(NF.NumCnpj, 0) as NumCnpjNota ");
                sql.AppendLine("FROM NotasFiscais as NF ");
                if (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) { //Se Sql Server, informa o Index.
                    // The index hint is T-SQL syntax and is added only for SQL Server.
                    sql.AppendLine("with (index(notasfiscais8))  ");
                }
                sql.AppendLine("LEFT JOIN EquipamentoECF as eq ON eq.Empresa = NF.Empresa and eq.NumSerieECF = NF.NumEquipamentoCF ");
                // Only transactions with Operacao 1 and Status 2 or 0 for the same company and
                // control are joined; receipts without one still return, with null SAT columns.
                sql.AppendLine($"LEFT JOIN SATTransacoes as sat ON sat.CodControle=NF.CodControle AND sat.IdEmpresa=NF.Empresa AND sat.Operacao=1 AND (sat.Status=2 or sat.status=0)");
                // Pending receipts are those with StatusImpCupom 0, Especie other than 'NF' and
                // StatusImpNota 0 or -2; the status updates further down move a receipt out of
                // this set.
                sql.AppendLine("Where NF.Empresa = @IdEmpresa AND NF.TipoControle = @TipoControle AND NF.STATUSIMPCUPOM = 0 AND NF.Especie != 'NF' AND NF.StatusImpNota in (0, -2) ");
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sql.AppendLine(" and NF.NumEquipamentoCF = @NumEquipamento");
                } 
                // Newest DataMovimento first, so the single row returned is the most recent
                // pending receipt.
                sql.AppendLine("ORDER BY NF.DataMovimento Desc");

                var parameters = new System.Collections.Generic.Dictionary<string, object> {
                    {"IdEmpresa", idEmpresa },
                    {"TipoControle", obNotaFiscal.TipoControle }
                };
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    parameters.Add("NumEquipamento", Parametros.NumEquipamento);
                }
                DataTable dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), parameters);
                // With no row, obNotaFiscal is left unchanged and the method returns false.
                if (dTable.Rows.Count > 0)
                {
                    obNotaFiscal.IdEmpresa = Convert.ToString(dTable.Rows[0]["Empresa"]);
                    obNotaFiscal.CodControle = Convert.ToString(dTable.Rows[0]["CodControle"]);
                    obNotaFiscal.NumDocumento = Convert.ToString(dTable.Rows[0]["NumCupom"]);
                    obNotaFiscal.CodEntidade = dTable.Rows[0]["CodEntidade"].ToString();
                    obNotaFiscal.NumEquipamentoCF = Convert.ToString(dTable.Rows[0][4]);
                    obNotaFiscal.ValorTotalFrete = Convert.ToDecimal(dTable.Rows[0]["ValorFrete"]);
                    obNotaFiscal.ValorSeguroDespesas = Convert.ToDecimal(dTable.Rows[0]["ValorOutros"]);
                    // IdEmpresa is a string, so the format only right-aligns it to width 6 and the
                    // spaces become zeros: "12" gives "    12", then "000012", then "M000012"; ids
                    // of six or more characters are not padded.
                    obNotaFiscal.EmpresaMestre = "M" + String.Format("{0,6:d}", obNotaFiscal.IdEmpresa).Replace(" ", "0");
                    obNotaFiscal.TipoEquipamento = Convert.ToInt32(dTable.Rows[0]["TipoEquipamento"]);
                    // Substituição da regra de CNPJ/CPF em consumidores
                    obNotaFiscal.NumCnpjNota = Convert.ToInt64(dTable.Rows[0]["NumCnpjNota"]);

                    // These three values come from the left-joined SAT transaction and drive the
                    // duplicate checks below.
                    int idIdentificaSat = Convert.ToInt32(dTable.Rows[0]["satIdentificador"]);
                    DateTime satDataEmissao = Convert.ToDateTime(dTable.Rows[0]["satDataEmissao"]);
                    int satStatus = Convert.ToInt32(dTable.Rows[0]["satStatus"]);
                    

                    //Número da serie do SAT não pode ter mais do que 9 caracteres
                    //caso ele possua o comprimento de caracteres maior  do que 9, não pode passar.
                    if (!((obNotaFiscal.TipoEquipamento == (int)TIPO_EQUIPAMENTO.SAT) && 
                        !obNotaFiscal.NumEquipamentoCF.Contains("-")) || obNotaFiscal.NumEquipamentoCF.Length >= 10)
                    {
                        gestor.log.Write("NOTA COM FALHA: " + obNotaFiscal.GetDados());
                        // The factory is fetched before gestor.obRequisicao is replaced, and it is
                        // used to store the failure record below.
                        var facRequisicao = RequisicaoFactory.GetInstancia(gestor);

                        // Replaces the request on gestor with a failure request (status "3") for
                        // the envio-cupom operation on this control.
                        gestor.obRequisicao = new ObRequisicao()
                        {
                            Operacao = ((int)CentralSAT.SAT.Operacoes.Operacoes.CodOp.ENVIO_CUPOM).ToString(),
                            CodControle = obNotaFiscal.CodControle,
                            Status = "3",
                        };
                        // Records a failed data read as the next step, so the caller can see why
                        // false was returned.
                        ProximaEtapa.DefineRetorno(ProximaEtapa.FALHA_AQUISICAO_DADOS_NOTA, gestor);
                        var errorMessage = "";
                        if (obNotaFiscal.TipoEquipamento != (int)TIPO_EQUIPAMENTO.SAT)
                        {
                            errorMessage = "O Equipamento CF escolhido para o processamento [" + obNotaFiscal.NumEquipamentoCF + "] não é do tipo SAT, o cupom não será processado. Exclua o controle do IXVINIA e realize o processamento novamente escolhendo o Equipamento correto!";
                        }
                        else
                        {
                            errorMessage = "O Equipamento CF escolhido [" + obNotaFiscal.NumEquipamentoCF + "] é do tipo SAT, porem o Número de Série está em formato inválido. Ele deve ter no máximo 9 caracteres, sendo somente números. Por favor reconfigure no IXVINIA, e reprocesse o cupom.";
                        }

                        // The same text serves as request XML, response XML and return message, so
                        // the stored record shows the reason wherever it is read.
                        gestor.obRequisicao.XmlRequisicao = "<FALHA>" + errorMessage + "</FALHA>";
                        gestor.obRequisicao.XmlResposta = "<FALHA>" + errorMessage + "</FALHA>";
                        gestor.obRequisicao.MensagemRetorno = errorMessage;
                        gestor.obRequisicao.DataHoraCadastro = DateTime.Now.ToString();
                        gestor.obRequisicao.DataHoraResposta = DateTime.Now.ToString();


                        //Insere Requisição e Finaliza Processamento
                        facRequisicao.InsereRequisicaoFalha(gestor.obRequisicao, obNotaFiscal, gestor);
                        // Called after the failed request has been inserted, with the same request
                        // object.
                        facRequisicao.RegistraResultados(gestor.obRequisicao, gestor);

                        gestor.log.Write("[GetDadosNotaFiscal] " + errorMessage);
                        gestor.DisparaWarning(errorMessage);
                        // Status 7 takes the receipt out of the StatusImpCupom = 0 selection, so
                        // it is not picked again on the next read.
                        AtualizaStatusNotaFiscal(7);

                        return false;
                    }

                    // A transaction that has already been answered means this control was already
                    // issued, so the earlier emission's data is copied onto the control instead of
                    // issuing a new receipt.
                    if(idIdentificaSat > 0 && satStatus == (int)ObRequisicao.enumInterStatusRequisicao.Respondido)
                    {
                        StringBuilder mensagem = new StringBuilder();
                        mensagem.Append("Foi encontrado um Cupom Fiscal para processamento já emitido anteriormente em ").Append(satDataEmissao.ToShortDateString()).Append(" às ").Append(satDataEmissao.ToLongTimeString());
                        mensagem.Append(" referente ao controle ").Append(obNotaFiscal.CodControle).AppendLine(". ").AppendLine("");
                        mensagem.Append("Por segurança o sistema irá atualizar os dados do Controle ").Append(obNotaFiscal.CodControle).Append(" ");
                        mensagem.Append(" com as informações desta emissão [").Append(idIdentificaSat).Append("].");
                        gestor.DisparaWarning(mensagem.ToString());
                        gestor.log.Write("[GetDadosNotaFiscal] " + mensagem.ToString());


                        // Carries the earlier transaction's identifier, with status "1", into the
                        // copy of the previous emission.
                        ObRequisicao objReq = new ObRequisicao()
                        {
                            Operacao = ((int)CentralSAT.SAT.Operacoes.Operacoes.CodOp.ENVIO_CUPOM).ToString(),
                            CodControle = obNotaFiscal.CodControle,
                            Status = "1",
                            Identificador = Convert.ToString(idIdentificaSat)
                        };

                        AtualizaDadosNotaFiscalCupomEmitidoAnteriormente(obNotaFiscal, objReq);

                        // Returns false so the caller does not treat the receipt as ready for a
                        // new emission.
                        return false;

                    }
                    else if (idIdentificaSat > 0 && satStatus == (int)ObRequisicao.enumInterStatusRequisicao.Enviado)
                    {
                        StringBuilder mensagem = new StringBuilder();
                        mensagem.Append("Foi encontrado um Cupom Fiscal para processamento já requerido anteriormente em ");
                        mensagem.Append(satDataEmissao.ToShortDateString()).Append(" às ").Append(satDataEmissao.ToLongTimeString());
                        mensagem.Append(" referente ao controle ").Append(obNotaFiscal.CodControle).AppendLine(". ").AppendLine("");
                        mensagem.Append("Por segurança o sistema irá atualizar os dados do Controle ").Append(obNotaFiscal.CodControle);
                        mensagem.Append(" com as informações desta emissão [").Append(idIdentificaSat).Append("].");
                        gestor.DisparaWarning(mensagem.ToString());
                        gestor.log.Write("[GetDadosNotaFiscal] " + mensagem.ToString());

                        AtualizaStatusNotaFiscal((int)ObInterErp.enumInterStatusCFeNF.CFeNFNaoImpresso);

                        return false;

                    }

                    // Reached only when the equipment is valid and no answered or sent transaction
                    // was joined.
                    gestor.log.Write("NOTA: " + obNotaFiscal.GetDados());
                    // Success needs both reads; if the item query finds nothing, it updates the
                    // status itself and false is returned here.
                    if (GetDadosItensNotaFiscal())
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[GetDadosNotaFiscal] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[GetDadosNotaFiscal] FALHA - Mensagem: " + ex.Message);
                throw ex;
            }

            return ret;
        }

        protected override bool GetDadosNotaFiscalCancelamento(int idEmpresa)
        {
            bool ret = false;
            try
            {
                var top = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                obNotaFiscal.TipoControle = "2";
                StringBuilder sql = new StringBuilder();
                // Cancellation only needs the identifying fields; no amounts, equipment type or
                // SAT data are loaded.
                sql.AppendLine($"SELECT {top} 1 NF.Empresa, NF.CodControle, NF.NumCupom, NF.CodEntidade");
                sql.AppendLine("  FROM NotasFiscais as NF  ");
                if (Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL) { //Se Sql Server, informa o Index.
                    sql.AppendLine("with (index(notasfiscais8))  ");
                }
                // Company and control type are written into the SQL text; only the equipment
                // number is passed as a parameter.
                sql.AppendLine("Where NF.Empresa = " + idEmpresa);
                sql.AppendLine("  and NF.TipoControle = " + obNotaFiscal.TipoControle);
                // Cancellation looks only at receipts with StatusImpCupom 5.
                sql.AppendLine("  and NF.STATUSIMPCUPOM = 5 ");
                // Stays empty when no equipment is configured, and is passed to the query that
                // way.
                var parameters = new System.Collections.Generic.Dictionary<string, object>();
                if (!String.IsNullOrEmpty(Parametros.NumEquipamento))
                {
                    sql.AppendLine(" and NF.NumEquipamentoCF = @NumEquipamento");
                    parameters.Add("NumEquipamento", Parametros.NumEquipamento);
                }
                sql.AppendLine("  ORDER BY NF.DataMovimento Desc");
                DataTable dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), parameters);
                if (dTable.Rows.Count > 0)
                {
                    obNotaFiscal.IdEmpresa = Convert.ToString(dTable.Rows[0]["Empresa"]);
                    obNotaFiscal.CodControle = Convert.ToString(dTable.Rows[0]["CodControle"]);
                    obNotaFiscal.NumDocumento = Convert.ToString(dTable.Rows[0]["NumCupom"]);
                    obNotaFiscal.CodEntidade = dTable.Rows[0].Field<string>(3);
                    obNotaFiscal.EmpresaMestre = "M" + String.Format("{0,6:d}", obNotaFiscal.IdEmpresa).Replace(" ", "0");


                    // True only when a row was found; otherwise obNotaFiscal keeps its earlier
                    // values.
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[GetDadosNotaFiscalCancelamento] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[GetDadosNotaFiscalCancelamento] FALHA - Mensagem: " + ex.Message);
                throw ex;
            }

            return ret;
        }

        protected override bool GetDadosItensNotaFiscal()
        {
            bool ret = false;
            try
            {
                var top = Parametros.TipoBanco == (int)Parametros.EnumTipoBanco.MSSQL ? "top" : "first";
                // Sets the control type again so this method works with the same key the status
                // update uses.
                obNotaFiscal.TipoControle = "2";
                // Each ObsNotasFiscais join takes type-4 notes with a different prefix, 'CNPJ/CPF'
                // or 'Cliente'. The equipment join is keyed only on the stored serial and company.
                // The WHERE needs at least one stock movement with a NumLancamento; if there is
                // none, no row is returned at all.
                var strQueryBase = $"" +
                         $"SELECT {top} 1 COALESCE(ONF.Observacao, ''), COALESCE(EqECF.NumEquipamento, -1), " +
                         $"COALESCE(ONFCliente.Observacao, '') " +
                         $"FROM MovEstoque as ME " +
                         $"LEFT JOIN ObsNotasFiscais ONF ON ONF.Empresa = ME.Empresa AND " +
                             $"ONF.TipoControle = ME.TipoControle AND " +
                             $"ONF.CodControle = ME.CodControle AND " +
                             $"ONF.TipoObs = 4 AND " +
                             $"ONF.Observacao LIKE 'CNPJ/CPF%' " +
                         $"LEFT JOIN ObsNotasFiscais ONFCliente ON ONFCliente.Empresa = ME.Empresa AND " +
                             $"ONFCliente.TipoControle = ME.TipoControle AND " +
                             $"ONFCliente.CodControle = ME.CodControle AND " +
                             $"ONFCliente.TipoObs = 4 AND " +
                             $"ONFCliente.Observacao LIKE 'Cliente%' " +
                         $"LEFT JOIN EquipamentoECF as EqECF ON eqECF.NumSerieECF=@NumEquipamentoECF AND EqECF.Empresa=@IdEmpresa " +
                         $"Where ME.Empresa = @IdEmpresa AND ME.TipoControle = @TipoControle AND ME.CodControle=@CodControle AND ME.NumLancamento is not null";
                StringBuilder sql = new StringBuilder();
                sql.AppendLine(strQueryBase);
                // Every value comes from obNotaFiscal, so GetDadosNotaFiscal must have filled it
                // first.
                var parameters = new System.Collections.Generic.Dictionary<string, object>{
                    { "CodControle", obNotaFiscal.CodControle },
                    { "NumEquipamentoECF", obNotaFiscal.NumEquipamentoCF },
                    { "IdEmpresa", obNotaFiscal.IdEmpresa },
                    { "TipoControle", obNotaFiscal.TipoControle }
                };
                DataTable dTable = gestor.gerDB.ExecuteQuery(sql.ToString(), parameters);
                if (dTable.Rows.Count > 0)
                {
                    // COALESCE turns missing notes into empty strings, so these fields are ""
                    // rather than null when no note matches.
                    obNotaFiscal.Observacao = dTable.Rows[0].Field<string>(0);
                    // Replaces the serial read earlier with the NumEquipamento of the matching
                    // EquipamentoECF row, or "-1" when no row matches.
                    obNotaFiscal.NumEquipamentoCF = Convert.ToString(dTable.Rows[0][1]);
                    obNotaFiscal.ObservacaoEntidade = dTable.Rows[0].Field<string>(2);

                    ret = true;
                }
                else
                {
                    gestor.log.Write("[GetDadosItensNotaFiscal] Esta Nota Não cumpre os requisitos necessarios - Mudando Status para 2");
                    // Status 2 takes the receipt out of the pending selection, so a receipt
                    // without stock movements is not retried.
                    AtualizaStatusNotaFiscal(2);
                }
            }
            catch (Exception ex)
            {
                gestor.log.Write("[GetDadosItensNotaFiscal] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[GetDadosItensNotaFiscal] FALHA CodControle[" + obNotaFiscal.CodControle + "] - Mensagem: " + ex.Message);
                throw ex;
            }
            return ret;
        }

        protected override bool AtualizaStatusNotaFiscal(int Status)
        {
            bool ret = false;
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("UPDATE NotasFiscais");
                // Status, company and control are written into the SQL text; StatusTransacao is
                // set to 1 on every call.
                sql.AppendLine("   SET StatusImpCupom  = " + Status);
                sql.AppendLine("      ,StatusTransacao = 1");
                sql.AppendLine(" WHERE Empresa = " + obNotaFiscal.IdEmpresa);
                // Matches the control type fixed as "2" in the read methods.
                sql.AppendLine(" and TipoControle = 2");
                sql.AppendLine(" and CodControle = " + obNotaFiscal.CodControle);
                gestor.log.Write("QUERY ATUALIZACAO: " + sql);
                // The affected-row count only tells apart a real update from one that matched no
                // row.
                int retorno = gestor.gerDB.UpdateReturnAffecteds(sql.ToString());
                // No matching row only produces a log line and a warning; the method still reports
                // success.
                if (retorno == 0)
                {
                    gestor.log.Write("[AtualizaStatusNotaFiscal] NENHUM REGISTRO FOI ATUALIZADO CodControle[" + obNotaFiscal.CodControle + "]");
                    gestor.DisparaWarning("[AtualizaStatusNotaFiscal] FALHA - NENHUM REGISTRO ATUALIZADO CodControle[" + obNotaFiscal.CodControle + "] Status[" + Status + "]");
                }
                // Every normal exit returns true; failures only show up as exceptions, which are
                // rethrown below.
                ret = true;
            }
            catch (Exception ex)
            {
                gestor.log.Write("[AtualizaStatusNotaFiscal] FALHA-EXCECAO: ", ex);
                gestor.DisparaWarning("[AtualizaStatusNotaFiscal] FALHA CodControle[" + obNotaFiscal.CodControle + "] - Mensagem: " + ex.Message);
                throw ex;
            }

            return ret;
        }
    }
}
