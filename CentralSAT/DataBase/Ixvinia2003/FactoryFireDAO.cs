/*
 * Implements the data access base class over a Firebird server using
 * FirebirdSql.Data.FirebirdClient. The constructor opens one connection, which every operation
 * then shares through the cn field. Each operation follows the same pattern. After
 * Parametros.MaxTentativasBanco attempts it gives up by logging, showing a message box and
 * throwing. On a repeat attempt it closes cn and replaces it with a newly opened one. It then runs
 * the command, and on any exception it logs the error and calls itself with the counter raised by
 * one. The falhou flag is cleared on success and set when the attempts run out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CentralSAT.Interface;
using CentralSAT.Suporte;
using FirebirdSql.Data.FirebirdClient;

namespace CentralSAT.DataBase.Ixvinia2003
{
    public class FactoryFireDAO : FactoryDAO
    {

        /// <summary>
        /// Shared connection for all operations. It is replaced on each retry and closed by
        /// FecharConexao, and it holds null when AbrirConexao gave up.
        /// </summary>
        private FbConnection cn;

        /// <summary>
        /// The shared connection is opened during construction, so creating the object can block on
        /// retries and user prompts. If AbrirConexao gives up, cn starts as null.
        /// </summary>
        public FactoryFireDAO(LogFile log)
            : base(log)
        {
            cn = AbrirConexao();
        }

        /// <summary>
        /// Builds the connection string from the server, database and credentials in Parametros,
        /// with port 3050, dialect 3 and pooling off fixed. The connection is returned unopened;
        /// AbrirConexao opens it.
        /// </summary>
        public FbConnection Conexao()
        {
            string ConnectString = string.Concat(
    "User=", Parametros.UsuarioBanco, ";",
    "Password=", Parametros.SenhaBanco, "; ",
    "Database=", Parametros.InicialBanco, ";",
    "DataSource=", Parametros.EnderecoBanco, ";",
    "Port = 3050; ",
    "Dialect = 3; ",
    "Charset = NONE; ",
    "Role =; ",
    "Connection lifetime = 60; ",
    "Pooling = false;",
    "MinPoolSize = 0; ",
    "MaxPoolSize = 50; ",
    "Packet Size = 8192; ",
    "ServerType = 0; ");

            FbConnection conexao = new FbConnection(ConnectString);
            return conexao;
        }

        /// <summary>
        /// The public entry starts the attempt count at 0, so each retry inside an operation begins
        /// a full new round of connection attempts.
        /// </summary>
        public FbConnection AbrirConexao()
        {
            return AbrirConexao(0);
        }

        /// <summary>
        /// Unlike the query methods, running out of attempts here returns null instead of throwing,
        /// and falhou is left true so callers can check it.
        /// </summary>
        private FbConnection AbrirConexao(int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.abrirConexao]");
                falhou = true;
                return null;
            }
            else
            {
                // Every repeat waits 10 seconds before reconnecting. With MaxTentativasBanco set
                // to 3, attempts 1 and 2 each wait and attempt 3 returns null, so giving up takes
                // at least 20 seconds plus any prompts.
                if (Tentativas > 0)
                {
                    log.Write("[FactoryDAO.abrirConexao] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                    System.Threading.Thread.Sleep(10000);
                    falhou = false;
                }
            }
            try
            {
                var cn = Conexao();
                cn.Open();
                falhou = false;
                // Parametros.FalhaConexaoWebApi mirrors the result of the last open attempt: it is
                // cleared here and set in the catch below.
                Parametros.FalhaConexaoWebApi = false;
                return cn;
            }
            catch (Exception exc)
            {
                Parametros.FalhaConexaoWebApi = true;
                log.Write("Falha na operacao [FactoryDAO.abrirConexao][" + exc.Message + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                // As on SQL Server: the user may open the settings form instead of retrying.
                if (JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Não foi possivel acessar o banco de dados\r\n\r\nDeseja verificar as configurações?", "Atenção",
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.Yes))
                {
                    // Answering Yes opens the settings dialog and stops retrying, returning null
                    // with falhou set. Answering No falls through to the next attempt, and Conexao
                    // rebuilds the connection string from Parametros on every call.
                    JanelaPrincipal.Executa(() => new CentralSAT.Interface.FormConfiguracoes().ShowDialog());
                    falhou = true;
                    return null;
                }
                // Each refused prompt recurses with the raised count, up to MaxTentativasBanco
                // calls deep.
                return AbrirConexao(Tentativas);
            }
        }


        public override void FecharConexao()
        {
            try
            {
                // Clears the provider's connection pools before closing cn. Any error here is
                // shown to the user in a message box instead of being thrown.
                FbConnection.ClearAllPools();
                cn.Close();
            }
            catch (Exception exc)
            {
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Falha no fechamento do banco de dados: " + exc));
            }
        }

        /// <summary>
        /// Fills a DataTable from a query, binding each dictionary entry as a named parameter with
        /// AddWithValue. With MaxTentativasBanco set to 3, a query that keeps failing runs at
        /// counts 0, 1 and 2. At count 3 it logs, shows the SQL in a message box and throws.
        /// </summary>
        protected override DataTable ExecuteQuery(String sql, Dictionary<string, object> parametros, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery]");
            }
            // On a retry the old connection is closed, and a failure to close is only logged
            // before a new connection is opened. AbrirConexao may itself wait and prompt the user
            // before it returns.
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("[FactoryDAO.executeQuery] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery]");
                }
                cn = AbrirConexao();
                falhou = false;
            }
            try
            {
                // Opens cn if it is not already open, so a closed shared connection is reused
                // rather than rebuilt. If cn is null after AbrirConexao gave up, reading State
                // throws and the catch counts that as another failed attempt.
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sql, cn);
                FbDataAdapter da;
                System.Data.DataTable dt;
                if (parametros != null)
                {
                    foreach (KeyValuePair<string, Object> parametro in parametros)
                    {
                        cmd.Parameters.AddWithValue(parametro.Key, parametro.Value);
                    }
                }
                da = new FbDataAdapter(cmd);
                dt = new System.Data.DataTable();
                da.Fill(dt);
                // falhou is cleared after every success, which overwrites any true value left by
                // an earlier failed operation.
                falhou = false;
                return dt;
            }
            catch (Exception e)
            {
                // Any exception is retried the same way, whether it comes from the connection, the
                // SQL text or a parameter. The recursion grows one level deeper with each attempt.
                log.Write("Falha na operacao [FactoryDAO.executeQuery][" + e.Message + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return ExecuteQuery(sql, parametros, Tentativas);
            }
        }
        /// <summary>
        /// Works like ExecuteQuery but takes no parameters, and its failure log also records the
        /// SQL text.
        /// </summary>
        protected override DataTable ExecuteQuery1(string sql, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery1]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery1] - ESTOUROU NÚMERO DE TENTATIVAS : " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery1]");
            }
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("[FactoryDAO.executeQuery1] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery1]");
                }
                cn = AbrirConexao();
                falhou = false;
            }
            try
            {
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sql, cn);
                FbDataAdapter da = new FbDataAdapter(cmd);
                System.Data.DataTable dt = new System.Data.DataTable();
                da.Fill(dt);
                falhou = false;
                return dt;
            }
            catch (System.Exception e)
            {
                log.Write("Falha na operacao [FactoryDAO.executeQuery1][" + e.Message + "][" + sql + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return ExecuteQuery1(sql, Tentativas);
            }
        }

        /// <summary>
        /// Runs the SQL as a non-query and returns null on success, so it suits statements whose
        /// result is not needed. The affected row count is discarded.
        /// </summary>
        protected override DataTable ExecuteQuery2(string sql, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery2]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery2] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery2]");
            }
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("[FactoryDAO.executeQuery2] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery2]");
                }
                cn = AbrirConexao();
                falhou = false;
            }
            try
            {
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sql, cn);
                cmd.ExecuteNonQuery();
                falhou = false;
                return null;
            }
            catch (System.Exception e)
            {
                log.Write("Falha na operacao [FactoryDAO.executeQuery2][" + e.Message + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return ExecuteQuery2(sql, Tentativas);
            }
        }

        /// <summary>
        /// Appends a RETURNING clause to an INSERT so that the new key comes back as the scalar
        /// result.
        /// </summary>
        protected override int InsertReturnId(String sql, Dictionary<string, object> parametros, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.InsertReturnId]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.InsertReturnId] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.InsertReturnId]");
            }
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("[FactoryDAO.InsertReturnId] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.InsertReturnId]");
                }
                falhou = false;
                cn = AbrirConexao();
            }
            try
            {
                // The key column is id, or Identificador when the SQL text mentions SatTransacoes
                // anywhere. For example, insert into Clientes (nome) values (@nome) becomes insert
                // into Clientes (nome) values (@nome) returning id.
                String chave_primaria = "id";
                if (sql.Contains("SatTransacoes")) chave_primaria = " Identificador";
                String sqlRetorno = sql + " returning " + chave_primaria;
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sqlRetorno, cn);
                if (parametros != null)
                {
                    foreach (KeyValuePair<string, Object> parametro in parametros)
                    {
                        cmd.Parameters.AddWithValue(parametro.Key, parametro.Value);
                    }
                }
                // Registers an integer output parameter named after the key column. The value
                // handed back to the caller is taken from ExecuteScalar and cast directly to int.
                cmd.Parameters.Add(chave_primaria, FbDbType.Integer).Direction = ParameterDirection.Output;
                int retorno = (int)cmd.ExecuteScalar();
                falhou = false;
                return retorno;
            }
            catch (System.Exception e)
            {
                // The retry passes the original sql, not sqlRetorno, so each attempt appends the
                // RETURNING clause only once.
                log.Write("Falha na operacao [FactoryDAO.InsertReturnId][" + e.Message + "][" + sql + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return InsertReturnId(sql, parametros, Tentativas);
            }
        }

        /// <summary>
        /// Runs an UPDATE or other non-query with named parameters and returns the row count
        /// reported by ExecuteNonQuery. A result of 0 means no row matched, not that the call
        /// failed.
        /// </summary>
        protected override int UpdateReturnAffecteds(String sql, Dictionary<string, object> parametros, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.UpdateReturnAffecteds]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.UpdateReturnAffecteds] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.UpdateReturnAffecteds]");
            }
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("[FactoryDAO.UpdateReturnAffecteds] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.UpdateReturnAffecteds]");
                }
                cn = AbrirConexao();
                falhou = false;
            }
            try
            {
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sql, cn);
                if (parametros != null)
                {
                    foreach (KeyValuePair<string, Object> parametro in parametros)
                    {
                        cmd.Parameters.AddWithValue(parametro.Key, parametro.Value);
                    }
                }
                int retorno = cmd.ExecuteNonQuery();
                falhou = false;
                return retorno;
            }
            catch (System.Exception e)
            {
                log.Write("Falha na operacao [FactoryDAO.UpdateReturnAffecteds][" + e.Message + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return UpdateReturnAffecteds(sql, parametros, Tentativas);
            }
        }

        /// <summary>
        /// Returns the first column of the first row as a string. Unlike the other methods, a
        /// repeat attempt here does not wait 10 seconds or reset falhou itself, and cn is not
        /// opened here. DataAdapter.Fill opens a closed connection for the fill and closes it again
        /// afterwards.
        /// </summary>
        protected override String ExecuteQueryComStringRetorno(String sql, int Tentativas)
        {
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                log.Write("Estourou o numero de tentativas [FactoryDAO.executeQueryComStringRetorno]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQueryComStringRetorno] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql));
                falhou = true;
                throw new System.Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQueryComStringRetorno]");
            }
            if (Tentativas > 0)
            {
                log.Write("[FactoryDAO.executeQueryComStringRetorno] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQueryComStringRetorno]");
                }
                cn = AbrirConexao();
            }
            try
            {
                FbCommand cmd = new FbCommand(sql, cn);
                FbDataAdapter da = new FbDataAdapter(cmd);
                System.Data.DataTable dt = new System.Data.DataTable();
                // A database NULL in the first cell becomes an empty string through ToString,
                // which differs from the null returned when there are no rows.
                da.Fill(dt);
                // An empty result gives null, as ExecuteScalar does; it is not a failed attempt.
                String resultado = dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : null;
                falhou = false;
                return resultado;
            }
            catch (System.Exception e)
            {
                log.Write("Falha na operacao [FactoryDAO.executeQueryComStringRetorno][" + e.Message + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return ExecuteQueryComStringRetorno(sql, Tentativas);
            }
        }

        /// <summary>
        /// Returns the falhou flag rather than the affected row count, so a success returns false.
        /// </summary>
        protected override bool ExecuteComando(String sql, Dictionary<string, object> parametros, int Tentativas)
        {
            // The message that is shown and thrown when the attempts run out includes the full SQL
            // text.
            if (Tentativas >= Parametros.MaxTentativasBanco)
            {
                String mensagem = "Problemas ao tentar inserir informações no Banco [FactoryDAO.Insert] - ESTOUROU NÚMERO DE TENTATIVAS: " + sql;
                log.Write("Estourou o número de tentativas [FactoryDAO.Insert]: " + sql);
                JanelaPrincipal.Executa(() => System.Windows.Forms.MessageBox.Show(mensagem));
                falhou = true;
                throw new System.Exception(mensagem);
            }
            if (Tentativas > 0)
            {
                System.Threading.Thread.Sleep(10000);
                log.Write("FactoryDAO.Insert] EXECUTANDO NOVA TENTATIV: " + Tentativas);
                try
                {
                    cn.Close();
                }
                catch (System.Exception)
                {
                    log.Write("Falha ao tentar fechar conexão : [FactoryDAO.Insert]");
                }
                // Unlike in ExecuteQuery, falhou is cleared before reconnecting, as in
                // InsertReturnId. A failed AbrirConexao therefore leaves falhou true when the
                // attempt starts.
                falhou = false;
                cn = AbrirConexao();
            }
            try
            {
                if (cn.State != System.Data.ConnectionState.Open) cn.Open();
                FbCommand cmd = new FbCommand(sql, cn);
                if (parametros != null)
                {
                    foreach (KeyValuePair<string, Object> parametro in parametros)
                    {
                        cmd.Parameters.AddWithValue(parametro.Key, parametro.Value);
                    }
                }
                // The affected row count is read but not returned, so a statement that matches no
                // rows still counts as a success.
                int linha = cmd.ExecuteNonQuery();
                falhou = false;
                return falhou;
            }
            catch (System.Exception e)
            {
                log.Write("Falha na operacao [FactoryDAO.Insert][" + e.Message + "][" + sql + "] - TENTANDO NOVAMENTE");
                Tentativas++;
                return ExecuteComando(sql, parametros, Tentativas);
            }
        }
    }
}
