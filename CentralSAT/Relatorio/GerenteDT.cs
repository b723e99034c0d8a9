/*
 * Turns the SAT response XML held by the gestor into a DataSet named "CupomFiscal" that a receipt
 * report can print. Iniciar parses the XML twice over. The DataSet reader turns its elements into
 * tables for item and tax rows, while Cortes cuts single header values out of the raw text.
 * MontaDtHeaderRodape always runs and builds a one-row "HeaderRodape" table with the issuer, key,
 * totals, payment lines and approximate tax. MontaConteudo adds the "Conteudo" item table only for
 * the sale operation. Each builder catches and logs its own failures, so a failed step leaves its
 * table out of DsRelatorio without stopping the other.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using CentralSAT.Suporte;
using CentralSAT.Objetos;
using Utils;
using CentralSAT.SAT.Operacoes;
using System.Collections.Generic;
using CentralSAT.DataBase;

namespace CentralSAT.Relatorio
{
    /// <summary>
    /// Construct with a gestor whose request already holds the response XML, then call Iniciar
    /// before reading DsRelatorio, dtHeaderRodape or NumeroImpressoes.
    /// </summary>
    public class GerenteDT
    {
        /// <summary>
        /// Copy of the response XML taken in the constructor; the header builder cuts most fields
        /// from this copy, while Iniciar and the payment loop read the gestor's property directly.
        /// </summary>
        public string xmlResposta;
        /// <summary>
        /// Output container; receives "HeaderRodape" and, for sales, "Conteudo", each only if its
        /// builder finished without an exception.
        /// </summary>
        public DataSet DsRelatorio;
        /// <summary>
        /// Single-row table whose 24 columns are filled by position in MontaDtHeaderRodape, so
        /// column order and row value order must stay in step.
        /// </summary>
        public DataTable dtHeaderRodape;

        /// <summary>
        /// Tables inferred from the response XML by Iniciar; "imposto", "prod" and "ObsFiscoDet"
        /// are looked up by those element names.
        /// </summary>
        private DataSet dsCupom;
        ObGestor gestor;

        /// <summary>
        /// Starts at 1 in the constructor and is set to 1 again when the customer block is printed.
        /// </summary>
        public int NumeroImpressoes;
        /// <summary>
        /// Filled once per Iniciar from MontaValorImpostoAproximado and placed in the header row.
        /// </summary>
        private decimal ValorImpostoAproximado=0;

        /// <summary>
        /// The XML is captured here, so a later change to the request's XmlResposta is not seen by
        /// the Cortes parsing, which uses this copy.
        /// </summary>
        public GerenteDT(ObGestor gestor)
        {
            this.gestor = gestor;

            this.xmlResposta = gestor.obRequisicao.XmlResposta;
            this.DsRelatorio = new DataSet() { DataSetName = "CupomFiscal" };

            NumeroImpressoes = 1;
        }

        /// <summary>
        /// Order matters: dsCupom must be loaded first because the header build reads its "imposto"
        /// and "prod" tables for the approximate tax.
        /// </summary>
        public void Iniciar()
        {
            //uso um dataset simples
            dsCupom = new DataSet("CUPOM");
            // The XML string is encoded to UTF-8 bytes and read from memory, so the DataSet infers
            // one table per repeated element and adds relation id columns such as prod_Id.
            dsCupom.ReadXml(
                new MemoryStream(
                    Encoding.UTF8.GetBytes(
                        gestor.obRequisicao.XmlResposta)));

            // The header and footer are built for every operation, including cancellation, where
            // Titulo becomes "CANCELAMENTO".
            MontaDtHeaderRodape();

            // Operacao is converted to an int and compared with the enum value; only ENVIO_CUPOM
            // gets an item list.
            int op = Convert.ToInt32(gestor.obRequisicao.Operacao);
            if (op == Convert.ToInt32(Operacoes.CodOp.ENVIO_CUPOM))
                MontaConteudo();


        }

        #region IMPOSTO APROXIMADO

        /// <summary>
        /// Sums each item's vItem times its percentage from vItem12741, pairing the two lists by
        /// position. For example, vItem "10.00" with a rate of 12.5 adds 10 × 0.125 = 1.25. A
        /// missing "imposto" table throws inside the outer try, and the method returns whatever the
        /// local sum held, 0 in that case.
        /// </summary>
        private decimal MontaValorImpostoAproximado()
        {
            List<decimal> aliquotasImportado = new List<decimal>();
            List<double> valoresUnitarios = new List<double>();

            decimal ValorImpostoAproximado = 0;
            try
            {
                // A rate that cannot be read is skipped by the empty inner catch, so that row adds
                // nothing to the list.
                foreach (DataRow drImpostos in dsCupom.Tables["imposto"].Rows)
                {
                    try
                    {
                        decimal aliquotaImportado = Funcoes.GetValueDecimal((drImpostos["vItem12741"]));
                        aliquotasImportado.Add(aliquotaImportado);
                    }
                    catch (Exception )
                    {                        
                    }

                }


                #region VALOR APROXIMADO DE IMPOSTO

                foreach (DataRow drProd in  dsCupom.Tables["prod"].Rows)
                {
                    valoresUnitarios.Add(Convert.ToDouble(drProd.Field<string>("vItem").Replace('.', ',')));
                }

                // The loop runs over the rates, so the i-th rate is applied to the i-th product
                // price; more rates than products makes valoresUnitarios[i] throw, and the outer
                // catch returns the sum so far.
                for (int i = 0; i < aliquotasImportado.Count; i++)
                {
                    ValorImpostoAproximado += (Convert.ToDecimal(valoresUnitarios[i]) * ((decimal)(aliquotasImportado[i] / (decimal)(100))));
                }

                // The sum goes through FormataDinheiro as a string and back to decimal, which only
                // keeps what that helper's output can hold.
                ValorImpostoAproximado = Convert.ToDecimal(Funcoes.FormataDinheiro(Convert.ToString(ValorImpostoAproximado)));
                #endregion
            }
            catch (Exception)
            {                
            }
            // The local ValorImpostoAproximado hides the field of the same name; the caller stores
            // this return value into the field.
            return ValorImpostoAproximado;
        }
        #endregion

        #region MONTAR CABEÇALHO E RODAPÉ

        /// <summary>
        /// Reads issuer data from ConfiguracaoEmitente and sale data from the response XML, then
        /// adds one row to a new "HeaderRodape" table. Any exception, such as a short key or a
        /// non-numeric document, is logged. In that case the table is never added to DsRelatorio.
        /// </summary>
        private void MontaDtHeaderRodape()
        {
            try
            {
                #region INFORMAÇÕES IMPOSTO APROXIMADO

                // Computed first so the value is ready when the row is added at the end.
                ValorImpostoAproximado = MontaValorImpostoAproximado();

                #endregion
                string CondicaoPagamento = "";
                string CondicaoPagamentoDetalhes = "";
                // Seeded with a non-empty placeholder so the while test passes on the first pass;
                // it is overwritten before use.
                string codigoPagamento = "xxx";
                string valorPagamento = "xxx";
                Cortes cortePagamentos = new Cortes(gestor.obRequisicao.XmlResposta);
                // Each pass reads the next cMP and vMP pair, and the loop stops once an empty code
                // comes back.
                while (codigoPagamento.Length != 0)
                {
                    codigoPagamento = cortePagamentos.ExtraiDado2("<cMP>", "</cMP>", false);
                    valorPagamento = cortePagamentos.ExtraiDado2("<vMP>", "</vMP>", false);
                    gestor.log.Write("CODN: " + codigoPagamento);
                    // Each found code adds one line; cMP "01" with vMP "10.00" adds "Dinheiro: R$
                    // 10.00" and a CRLF, with the value left in its XML form.
                    if (codigoPagamento.Length > 0)
                        CondicaoPagamento += (NomeFormaPagamentoCupom(codigoPagamento,gestor) + ": R$ " +
                            valorPagamento + "\r\n");
                    //codigoPagamento - contem o codigo tag <MP>
                }
                gestor.log.Write("XML RESP  REPORT: " + xmlResposta);
                //informações da empresa(emitente)
                this.dtHeaderRodape = new DataTable() { TableName = "HeaderRodape" };
                this.dtHeaderRodape.Columns.Add("logo");
                this.dtHeaderRodape.Columns.Add("NomeFantasia");
                this.dtHeaderRodape.Columns.Add("RazaoSocial");
                this.dtHeaderRodape.Columns.Add("Endereco");
                this.dtHeaderRodape.Columns.Add("CNPJ");
                this.dtHeaderRodape.Columns.Add("IE");
                this.dtHeaderRodape.Columns.Add("IM");

                this.dtHeaderRodape.Columns.Add("Titulo");
                this.dtHeaderRodape.Columns.Add("SatNumero");
                this.dtHeaderRodape.Columns.Add("DataHora");
                this.dtHeaderRodape.Columns.Add("ChaveConsulta");
                this.dtHeaderRodape.Columns.Add("CodigoBarras");
                this.dtHeaderRodape.Columns.Add("QRCode");
                this.dtHeaderRodape.Columns.Add("NroCupom");
                this.dtHeaderRodape.Columns.Add("valorTotalProduto");
                this.dtHeaderRodape.Columns.Add("valorTotal");
                this.dtHeaderRodape.Columns.Add("valorDescontos");
                this.dtHeaderRodape.Columns.Add("valorFrete");
                this.dtHeaderRodape.Columns.Add("documentoAdquirente");
                this.dtHeaderRodape.Columns.Add("InfoEmpresa");
                this.dtHeaderRodape.Columns.Add("tpAmbiente");
                this.dtHeaderRodape.Columns.Add("ValorImpostoAproximado");
                this.dtHeaderRodape.Columns.Add("CondicaoPagamento");
                this.dtHeaderRodape.Columns.Add("CondicaoPagamentoDetalhes");


                // From here header fields are cut from the raw response text rather than from
                // dsCupom.
                Cortes corte = new Cortes(xmlResposta);
                // The first three characters of the Id attribute are dropped, so the key that
                // follows is expected to be the 44 digits that QRCod splits.
                string chaveConsulta = corte.ExtraiDado2("<infCFe Id=\"", "\"", false).Substring(3);
                string codNF = corte.ExtraiDado2("<cNF>", "</cNF>", false);
                string numSat = corte.ExtraiDado2("<nserieSAT>", "</nserieSAT>", false);
                string numCupom = corte.ExtraiDado2("<nCFe>", "</nCFe>", false);
                string dEmi = corte.ExtraiDado2("<dEmi>", "</dEmi>", false);
                string hEmi = corte.ExtraiDado2("<hEmi>", "</hEmi>", false);
                string tpAmb = corte.ExtraiDado2("<tpAmb>", "</tpAmb>", false);
                string assinaturaQRCODE = corte.ExtraiDado2("<assinaturaQRCODE>", "</assinaturaQRCODE>", false);
                string documentoAdq = "";
                string nomeCliente="";
                string codCliente="";
                // Only the first matching tag type is used: a CNPJ block is checked before a CPF
                // block, and with neither the document stays empty.
                string dest = corte.ExtraiDado2("<dest>", "</dest>", false);
                if (dest.Contains("<CNPJ>"))
                {
                    Cortes cd = new Cortes(dest);
                    codCliente=cd.ExtraiDado2("<CNPJ>", "</CNPJ>", false);
                    nomeCliente = cd.ExtraiDado2("<xNome>", "</xNome>", false);
                    if (!string.IsNullOrEmpty(codCliente))
                    {
                        // The custom format pads to 14 digits and adds the masks, e.g.
                        // 12345678000190 becomes "12.345.678/0001-90"; non-digit text makes
                        // ToUInt64 throw.
                        documentoAdq = Convert.ToUInt64(codCliente).ToString(@"00\.000\.000\/0000\-00");
                    }
                }
                else if (dest.Contains("<CPF>"))
                {
                    Cortes cd = new Cortes(dest);
                    codCliente = cd.ExtraiDado2("<CPF>", "</CPF>", false);
                    nomeCliente = cd.ExtraiDado2("<xNome>", "</xNome>", false);
                    if (!string.IsNullOrEmpty(codCliente))
                    {
                        // 11 digits get the CPF mask, keeping leading zeros, e.g. 01234567890
                        // becomes "012.345.678-90".
                        documentoAdq = Convert.ToUInt64(codCliente).ToString(@"000\.000\.000\-00");
                    }
                }



                string valorTotalProduto = "";
                string valorTotal = "";
                string valorDescontos = "";
                string valorFrete = "";
                decimal valorDescontosOutros = 0;
                decimal valorDescontosTotal = 0;
                // Tags that are only logged or summed are read here, so valorFrete keeps vOutro.
                string valorLido = "";

                // Every later amount is searched only inside the total block, each with its own
                // Cortes over that block.
                string total = corte.ExtraiDado2("<total>", "</total>", false);
                gestor.log.Write("TOTAL> " + total);
                if (total.Contains("<vICMS>"))
                {
                    Cortes cd = new Cortes(total);
                    valorLido = cd.ExtraiDado2("<vICMS>", "</vICMS>", false).Replace(".", ",");
                    gestor.log.Write("vICMS> " + valorLido);
                }
                if (total.Contains("<vProd>"))
                {
                    Cortes cd = new Cortes(total);
                    valorTotalProduto = cd.ExtraiDado2("<vProd>", "</vProd>", false).Replace(".", ",");
                    valorTotalProduto = Funcoes.FormataDinheiro(valorTotalProduto);
                    gestor.log.Write("valorTotalProduto> " + valorTotalProduto);
                }
                if (total.Contains("<vDesc>"))
                {
                    Cortes cd = new Cortes(total);
                    valorLido = cd.ExtraiDado2("<vDesc>", "</vDesc>", false).Replace(".", ",");
                    valorLido = Funcoes.FormataDinheiro(valorLido);
                    valorDescontosTotal += Convert.ToDecimal(valorLido);
                    gestor.log.Write("valorDescontos> " + valorLido);
                }
                if (total.Contains("<vPIS>"))
                {
                    Cortes cd = new Cortes(total);
                    valorLido = cd.ExtraiDado2("<vPIS>", "</vPIS>", false).Replace(".", ",");
                    valorLido = Funcoes.FormataDinheiro(valorLido);
                    gestor.log.Write("vPIS> " + valorLido);
                }
                if (total.Contains("<vCOFINS>"))
                {
                    Cortes cd = new Cortes(total);
                    valorLido = cd.ExtraiDado2("<vCOFINS>", "</vCOFINS>", false).Replace(".", ",");
                    valorLido = Funcoes.FormataDinheiro(valorLido);
                    gestor.log.Write("vCOFINS> " + valorLido);
                }
                if (total.Contains("<vPISST>"))
                {
                    Cortes cd = new Cortes(total);
                    valorLido = cd.ExtraiDado2("<vPISST>", "</vPISST>", false).Replace(".", ",");
                    valorLido = Funcoes.FormataDinheiro(valorLido);
                    gestor.log.Write("vPISST> " + valorLido);
                }
                if (total.Contains("<vOutro>"))
                {
                    Cortes cd = new Cortes(total);
                    valorFrete = cd.ExtraiDado2("<vOutro>", "</vOutro>", false).Replace(".", ",");
                    valorFrete = Funcoes.FormataDinheiro(valorFrete);
                    gestor.log.Write("vOutro> " + valorFrete);
                }
                if (total.Contains("<vAcresSubtot>"))
                {
                    Cortes cd = new Cortes(total);
                    valorDescontos = cd.ExtraiDado2("<vAcresSubtot>", "</vAcresSubtot>", false).Replace(".", ",");
                    valorDescontos = Funcoes.FormataDinheiro(valorDescontos);
                    valorDescontosOutros += Convert.ToDecimal(valorDescontos);
                    gestor.log.Write("vAcresSubtot> " + valorDescontos);
                }
                if (total.Contains("<vCFe>"))
                {
                    Cortes cd = new Cortes(total);
                    valorTotal = cd.ExtraiDado2("<vCFe>", "</vCFe>", false).Replace(".", ",");
                    valorTotal = Funcoes.FormataDinheiro(valorTotal);
                    gestor.log.Write("valorTotal> " + valorTotal);
                }

                // The printed discount column comes from the vDesc sum, replacing any vAcresSubtot
                // text left in valorDescontos above; it is "0" formatted when vDesc is absent.
                valorDescontos = Funcoes.FormataDinheiro(Convert.ToString(valorDescontosTotal));

                // Splits the key into eleven groups of four for display; a key shorter than 44
                // characters throws and aborts the header.
                string QRCod = chaveConsulta.Substring(0, 4) + " "
                    + chaveConsulta.Substring(4, 4) + " "
                    + chaveConsulta.Substring(8, 4) + " "
                    + chaveConsulta.Substring(12, 4) + " "
                    + chaveConsulta.Substring(16, 4) + " "
                    + chaveConsulta.Substring(20, 4) + " "
                    + chaveConsulta.Substring(24, 4) + " "
                    + chaveConsulta.Substring(28, 4) + " "
                    + chaveConsulta.Substring(32, 4) + " "
                    + chaveConsulta.Substring(36, 4) + " "
                    + chaveConsulta.Substring(40, 4);
                /*
                    CHAVE DE ACESSO DA CF-e, SEM SEPARADORES, ACRESCIDA DO VALOR TOTAL DA CF-e NO FORMATO 
                    (DD999999999999999,99) E SE CPF FOR INFORMADO NA CF-e ACRESCENTAR “|” (CARACTERE “PIPE”)SEGUIDO DO 
                    NÚMERO DE DOCUMENTO (CPF OU CNPJ) DO ADQUIRENTE,SE DESEJADO, ASSIM TAMBÉM COMO 
                    ADICIONAR MAIS CAMPOS SEPARADOS POR “|” CONFORME 
                     NECESSIDADE DAS LEIS DE CADA ESTADO.*/
                string codBarra = chaveConsulta + "|" + dEmi + hEmi + "|" + valorTotal + "|";
                // With a customer document the raw digits are appended, e.g.
                // "key|dEmihEmi|total|12345678901|signature"; without one only a pipe is added,
                // giving "key|dEmihEmi|total||signature".
                if (documentoAdq.Length > 0)
                    codBarra += codCliente + "|";
                else
                    codBarra += "|";
                // The signature always closes the string, after the document field.
                codBarra += assinaturaQRCODE;

                string Titulo = "";
                // Any operation other than sale or cancellation leaves Titulo empty and skips the
                // detail block.
                int op = Convert.ToInt32(gestor.obRequisicao.Operacao);
                if (op == Convert.ToInt32(Operacoes.CodOp.ENVIO_CUPOM))
                {
                    Titulo = "VENDA";
                    // With this setting on, RequisicaoFactory fills obCondPagamento for the
                    // receipt number, and the details are built only when that lookup returns
                    // true.
                    if (Parametros.DetalheCondPagamento)
                    {
                        ObCondPagamentoRelatorio obCondPagamento = new ObCondPagamentoRelatorio() { NumCupom = numCupom };
                        RequisicaoFactory requisicaoFactory =  RequisicaoFactory.GetInstancia(gestor);
                        // The text is HTML markup, so the report field showing it is expected to
                        // render HTML.
                        if (requisicaoFactory.VerificaCondPagamento(obCondPagamento))
                        {
                            CondicaoPagamentoDetalhes = "<span style=\"font-family:verdana; font-size:7\">";
                            CondicaoPagamentoDetalhes += "<br/><b>Condição:</b> " + obCondPagamento.NomeCondPagamento;
                            if (!string.IsNullOrEmpty(nomeCliente) || !string.IsNullOrEmpty(documentoAdq))
                                CondicaoPagamentoDetalhes += "<br/><b>Cliente:</b> " + obCondPagamento.CodEntidade + " - " +
                                obCondPagamento.NomeEntidade + "<br/><b>CPF/CNPJ:</b> " + Funcoes.FormataCpfCnpj(obCondPagamento.NumCNPJ) +
                                "<br/><b>End:</b> " + obCondPagamento.Endereco + "<br/><b>Bairro:</b> " + obCondPagamento.Bairro +
                                "<br/><b>Cidade:</b> " + obCondPagamento.NomeCidade + " - " + obCondPagamento.CodEstado + "</span>";
                        }
                    }




                    // When this setting is on and a customer name or document exists, the text is
                    // reassigned, not appended, so it replaces any payment-condition block built
                    // above.
                    if (Parametros.DetalheCliente)
                        if (!string.IsNullOrEmpty(nomeCliente) || !string.IsNullOrEmpty(documentoAdq))
                        {
                            NumeroImpressoes = 1;
                            // The customer block shows the name and the masked document read from
                            // the XML, not the looked-up entity data.
                            CondicaoPagamentoDetalhes = "<span style=\"font-family:verdana; font-size:7\">";
                            CondicaoPagamentoDetalhes += "<br/><b>Cliente:</b> " + nomeCliente + "<br/><b>CPF/CNPJ:</b> " + documentoAdq + "</span>";
                        }

                    // Extra information is appended after whichever block was kept, so it appears
                    // even when no block was built.
                    string infCpl = corte.ExtraiDado2("<infCpl>", "</infCpl>", false);
                    if (!string.IsNullOrEmpty(infCpl))
                    {
                        CondicaoPagamentoDetalhes += "<br/><span style=\"font-family:verdana; font-size:7\"><b>" + infCpl + "</b></span>";
                    }
                }
                else if (op == Convert.ToInt32(Operacoes.CodOp.CANCELA_CUPOM))
                {
                    Titulo = "CANCELAMENTO";
                }

                string xInfo = "";
                // Without issuer configuration the info line stays empty, and the ?. accesses
                // below yield null for those columns.
                if (gestor.ConfiguracaoEmitente != null)
                {
                    xInfo = gestor.ConfiguracaoEmitente.Cidade + " / " +
                        gestor.ConfiguracaoEmitente.Telefone;
                }


                #region LOGS

                gestor.log.Write("TESTE VALORES -  ValorImpostoAproximado Calc:" + ValorImpostoAproximado);

                #endregion

                // Values go in by position: the spaced key fills ChaveConsulta, the raw key
                // CodigoBarras and the pipe string QRCode, so the report must bind them by those
                // column names.
                dtHeaderRodape.Rows.Add(new Object[]{
                                gestor.ConfiguracaoEmitente?.Logo,
                                gestor.ConfiguracaoEmitente?.NomeFantasia,
                                gestor.ConfiguracaoEmitente?.RazaoSocial,
                                gestor.ConfiguracaoEmitente?.Endereco,
                                Convert.ToUInt64(gestor.ConfiguracaoEmitente?.CNPJ_CLI).ToString(@"00\.000\.000\/0000\-00"),
                                gestor.ConfiguracaoEmitente?.IE,
                                gestor.ConfiguracaoEmitente?.IM,
                                Titulo,
                                numSat,
                                Funcoes.FormataDataHoraSat(dEmi,hEmi),
                                QRCod,
                                chaveConsulta,
                                codBarra,
                                numCupom,
                                valorTotalProduto,
                                valorTotal,
                                valorDescontos,
                                valorFrete,
                                documentoAdq,
                                xInfo,
                                tpAmb,
                                ValorImpostoAproximado,
                                CondicaoPagamento,
                                CondicaoPagamentoDetalhes
                });

                // Reached only when every step above succeeded.
                this.DsRelatorio.Tables.Add(dtHeaderRodape);

            }
            catch (Exception x)
            {
                // The failure is only logged; Iniciar still goes on to MontaConteudo for a sale.
                gestor.log.Write("FALHA: ", x);
            }
        }

        #endregion

        #region MONTA CONTEÚDO DO CUPOM        
        /// <summary>
        /// Builds one "Conteudo" row per "prod" row, numbered from 1. Each row carries a trimmed
        /// quantity, a description decorated with CEST, NCM and manufacturer code, and three
        /// formatted amounts. A missing "prod" table or a failing lookup is logged, and no item
        /// table is added.
        /// </summary>
        private void MontaConteudo()
        {
            try
            {
                DataTable table = new DataTable() { TableName = "Conteudo" };
                table.Columns.Add("Numero");
                table.Columns.Add("Codigo");
                table.Columns.Add("Descricao");               
                table.Columns.Add("Quantidade");
                table.Columns.Add("Unidade");
                table.Columns.Add("Sinal");
                table.Columns.Add("Valor1");
                table.Columns.Add("Valor2");
                table.Columns.Add("Valor3");                

                int cnt = 1;
                // Stays null when the XML had no ObsFiscoDet elements, which skips the CEST
                // search.
                DataRowCollection dtObsFiscoDet = null;
                if (dsCupom.Tables["ObsFiscoDet"] != null)
                {
                    dtObsFiscoDet = dsCupom.Tables["ObsFiscoDet"].Rows;
                }
                RequisicaoFactory requisicao =  RequisicaoFactory.GetInstancia(gestor);

                // cnt follows the product order, so cnt - 1 is the zero-based index used to match
                // observation rows.
                foreach (DataRow x in dsCupom.Tables["prod"].Rows)
                {
                    string qCom = x.Field<string>("qCom");
                    // Trailing zeros of the fraction are removed and the dot is kept, e.g.
                    // "2.5000" gives "2.5" and "3.000" gives "3".
                    if (qCom.Contains("."))
                    {
                        string[] arrVal = qCom.Split('.');

                        // The part after the split holds no dot, so only zeros are stripped; an
                        // empty string ends the loop because EndsWith is then false.
                        while (arrVal[1].EndsWith("0") || arrVal[1].EndsWith("."))
                            arrVal[1] = arrVal[1].Substring(0, (arrVal[1].Length - 1));
                        if (arrVal[1].Length > 0)
                            qCom = arrVal[0] + "." + arrVal[1];
                        else
                            qCom = arrVal[0];
                    }
                    string codInterno = x.Field<string>("cProd");
                    // One lookup per item through RequisicaoFactory; an exception here aborts the
                    // whole item table.
                    string codNumFabricante = requisicao.GetNumFabricanteProduto(codInterno);
                    string xProd = x.Field<string>("xProd");
                    string ncm = x.Field<string>("NCM");
                    // The formatted NCM is prefixed with "#", e.g. NCM "22030000" and "CERVEJA"
                    // give "2203.00.00#CERVEJA".
                    if (!string.IsNullOrEmpty(ncm))
                    {
                        xProd = FormatNCM(ncm) + "#" + xProd;
                    }

                    string codCest = "";
                    if (dtObsFiscoDet != null)
                    {
                        foreach (DataRow drObsFiscoDet in dtObsFiscoDet)
                        {
                            // A matching "Cod. CEST" row puts the cleaned code in front, e.g.
                            // "0300700" gives "#03.007.00#2203.00.00#CERVEJA"; several matches
                            // would each add a prefix.
                            if (drObsFiscoDet.Field<int>("prod_Id") == (cnt - 1) && drObsFiscoDet.Field<string>("xCampoDet").Equals("Cod. CEST"))
                            {
                                codCest = drObsFiscoDet.Field<string>("xTextoDet").Replace(".", "").Replace(" ", "");
                                xProd = "#" + FormatCest(codCest) + "#" + xProd;
                            }
                        }                        
                    }
                    // The manufacturer code is appended with "-" only if the description does not
                    // already contain it.
                    if (!string.IsNullOrEmpty(codNumFabricante) && !xProd.Contains(codNumFabricante))
                    {
                        xProd = xProd + "-" + codNumFabricante;
                    }

                    // Numero is cnt, Sinal is always "+", and Valor1, Valor2 and Valor3 are
                    // vUnCom, vProd and vItem, each with dots turned into commas before
                    // FormataDinheiro.
                    table.Rows.Add(new Object[]{
                                                cnt,
                                                codInterno,  
                                                xProd,
                                                qCom,
                                                x.Field<string>("uCom"),
                                                "+",
                                                Funcoes.FormataDinheiro(x.Field<string>("vUnCom").Replace(".",",")),
                                                Funcoes.FormataDinheiro(x.Field<string>("vProd").Replace(".",",")),
                                                Funcoes.FormataDinheiro(x.Field<string>("vItem").Replace(".",","))
                                                });
                    cnt++;
                }

                // Added only after all products are read, so a failure midway leaves no partial
                // table.
                this.DsRelatorio.Tables.Add(table);
            }
            catch (Exception x)
            {
                // Logged only; the header table, if built, stays in DsRelatorio.
                gestor.log.Write("FALHA CONTEUDO", x);
            }
        }

        /// <summary>
        /// Splits by length: 6 or more chars give 2.3.rest ("0300700" becomes "03.007.00"), 3 to 5
        /// give 2.rest ("0300" becomes "03.00"), shorter ones come back unchanged.
        /// </summary>
        public string FormatCest(string cest)
        {
            if(cest.Length>=6)
                return cest.Substring(0, 2) + "." + cest.Substring(2, 3) + "." + cest.Substring(5);
            else if (cest.Length >= 3)
                return cest.Substring(0, 2) + "." + cest.Substring(2);
            else
            return cest;
        }
        /// <summary>
        /// Splits by length: 7 or more chars give 4.2.rest ("22030000" becomes "2203.00.00"), 5 or
        /// 6 give 4.rest, 4 or fewer come back unchanged.
        /// </summary>
        public string FormatNCM(string ncm)
        {
            if (ncm.Length >= 7)
                return ncm.Substring(0, 4) + "." + ncm.Substring(4, 2) + "." + ncm.Substring(6);
            else if (ncm.Length >= 5)
                return ncm.Substring(0, 4) + "." + ncm.Substring(4);
            else
                return ncm;
        }
        #endregion

        /// <summary>
        /// Maps a payment code to a label by its first two characters, so "01" and "010" both give
        /// "Dinheiro"; the gestor parameter hides the field and is used only for logging.
        /// </summary>
        public string NomeFormaPagamentoCupom(string codigo, Objetos.ObGestor gestor)
        {
            try
            {
                // Codes 06 to 09, 14 to 98 and any other prefix skip every branch and fall to the
                // "Outros" return at the end.
                if (codigo.StartsWith("01"))
                    return "Dinheiro";
                else if (codigo.StartsWith("02"))
                    return "Cheque";
                else if (codigo.StartsWith("03"))
                    return "Cartão de Crédito";
                else if (codigo.StartsWith("04"))
                    return "Cartão de Débito";
                else if (codigo.StartsWith("05"))
                    return "Crédito Loja";
                else if (codigo.StartsWith("10"))
                    return "Vale Alimentação";
                else if (codigo.StartsWith("11"))
                    return "Vale Refeição";
                else if (codigo.StartsWith("12"))
                    return "Vale Presente";
                else if (codigo.StartsWith("13"))
                    return "Vale Combustível";
                else if (codigo.StartsWith("99"))
                    return "Outros";
            }
            catch (Exception x)
            {
                gestor.log.Write("Falha getTipoRecebimento", x);
                // The exception is logged and rethrown; in MontaDtHeaderRodape it ends the header
                // build in that method's catch.
                throw x;
            }
            // Reached for any code whose prefix matched none of the listed ones.
            return "Outros";
        }

    }
}
