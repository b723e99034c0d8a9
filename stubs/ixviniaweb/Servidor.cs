// Stand-in for the Ixvinia Web API (the web management system cannot be had). It answers the two
// calls the program makes, POST {EnderecoAPI}/Api/Fiscal/api/fiscal/sat/ExecuteQuery and
// /GetConfiguracao, on 127.0.0.1: it accepts only the tokens of its settings (HTTP 407 otherwise),
// reads the configuration from SatConfiguracoes and runs the query on its Firebird database,
// rewriting the few T-SQL idioms the program sends.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using FirebirdSql.Data.FirebirdClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxviniaWeb
{
    public static class Servidor
    {
        private static string conexao;
        private static HashSet<string> tokens;

        /// <summary>
        /// Settings file: lines "endereco=", "banco=" (connection string) and "token=" (one per
        /// accepted token; an empty value is the token of a machine without WMI).
        /// </summary>
        public static void Main(string[] args)
        {
            var conf = File.ReadAllLines(args.Length > 0 ? args[0] : "ixviniaweb.conf")
                .Where(l => l.Contains("=") && !l.StartsWith("#"))
                .Select(l => new[] { l.Substring(0, l.IndexOf('=')).Trim(), l.Substring(l.IndexOf('=') + 1).Trim() }).ToList();
            conexao = conf.First(c => c[0] == "banco")[1];
            tokens = new HashSet<string>(conf.Where(c => c[0] == "token").Select(c => c[1]));
            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add(conf.First(c => c[0] == "endereco")[1].TrimEnd('/') + "/");
            ouvinte.Start();
            Console.WriteLine("IxviniaWeb: " + ouvinte.Prefixes.First());
            while (true)
            {
                var ctx = ouvinte.GetContext();
                try { Atende(ctx); }
                catch (Exception e) { Console.WriteLine(e); }
                finally { ctx.Response.Close(); }
            }
        }

        private static void Atende(HttpListenerContext ctx)
        {
            string metodo = ctx.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last();
            JObject pedido = JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
            if (!ctx.Request.Url.AbsolutePath.StartsWith("/Api/Fiscal/api/fiscal/sat/") || (metodo != "ExecuteQuery" && metodo != "GetConfiguracao"))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            if (!tokens.Contains((string)pedido["Token"] ?? ""))
            {
                ctx.Response.StatusCode = 407;
                return;
            }
            try
            {
                using (var cn = new FbConnection(conexao))
                {
                    cn.Open();
                    if (metodo == "GetConfiguracao")
                    {
                        var cmd = new FbCommand("SELECT Configuracao FROM SatConfiguracoes WHERE Nome = @Nome AND IdEmpresa = @IdEmpresa", cn);
                        cmd.Parameters.AddWithValue("@Nome", (string)pedido["Nome"]);
                        cmd.Parameters.AddWithValue("@IdEmpresa", (int)pedido["IdEmpresa"]);
                        pedido["XmlConfiguracao"] = Convert.ToString(cmd.ExecuteScalar());
                    }
                    else
                        pedido["Dt"] = Executa(cn, (string)pedido["Query"], pedido["Param"] as JObject);
                }
                pedido["Retorno"] = new JObject { ["Sucesso"] = true, ["Mensagem"] = "" };
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\n" + pedido["Query"]);
                pedido["Retorno"] = new JObject { ["Sucesso"] = false, ["Mensagem"] = e.Message };
                ctx.Response.StatusCode = 500;
            }
            byte[] corpo = Encoding.UTF8.GetBytes(pedido.ToString(Formatting.None));
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(corpo, 0, corpo.Length);
        }

        /// <summary>
        /// The T-SQL the program sends, in Firebird's form: ISNULL, TOP n, GETDATE(), dbo., quoted
        /// aliases, the SQL Server catalogue and the SCOPE_IDENTITY of an insert.
        /// </summary>
        public static string Reescreve(string sql)
        {
            sql = Regex.Replace(sql, @"\bisnull\s*\(", "COALESCE(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "CURRENT_TIMESTAMP", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\btop\s+(\d+)\b", "FIRST $1", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bas\s+'(\w+)'", "as $1", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<=[\w\)])\s+'(\w+)'(?=\s*(,|$))", " $1", RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"FROM\s+SYSOBJECTS\s+WHERE\s+XTYPE\s*=\s*'U'\s+AND\s+NAME\s*=\s*('\w+')",
                "FROM RDB$RELATIONS WHERE RDB$FLAGS = 1 AND RDB$RELATION_NAME = UPPER($1)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @";\s*SELECT\s+CAST\s*\(\s*SCOPE_IDENTITY\s*\(\s*\)\s+as\s+int\s*\)\s*$", " RETURNING Identificador", RegexOptions.IgnoreCase);
            return sql;
        }

        private static JArray Executa(FbConnection cn, string sql, JObject parametros)
        {
            var cmd = new FbCommand(Reescreve(sql), cn);
            if (parametros != null)
                foreach (var p in parametros.Properties())
                    cmd.Parameters.AddWithValue(p.Name.StartsWith("@") ? p.Name : "@" + p.Name, ((JValue)p.Value).Value);
            var tabela = new DataTable();
            using (var da = new FbDataAdapter(cmd))
                da.Fill(tabela);
            // Every value travels as text (numbers with a dot), as the client reads them with
            // Field<string> and its own conversions.
            return new JArray(tabela.Rows.Cast<DataRow>().Select(linha => new JObject(tabela.Columns.Cast<DataColumn>().Select(c =>
                new JProperty(c.ColumnName, linha[c] == DBNull.Value ? null : linha[c] is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss")
                    : Convert.ToString(linha[c], CultureInfo.InvariantCulture))))));
        }
    }
}
