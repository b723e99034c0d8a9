/*
 * Runs SQL Server commands over one connection that the constructor opens and every operation
 * shares through the cn field. Each operation takes an attempt count from its caller. On any
 * exception it logs the message, stores it in MensagemExcecao and calls itself with the count plus
 * one. From the second attempt on it waits (most of them ten seconds), closes cn and replaces it
 * with a newly opened one. When the count reaches Parametros.MaxTentativasBanco it shows a message
 * box, sets falhou and throws with the last stored message, while opening the connection has its
 * own retry loop that can also stop when the user chooses to review the settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using CentralSAT.Interface;
using CentralSAT.Suporte;

namespace CentralSAT.DataBase.Ixvinia2003
{
  /// <summary>
  /// Supplies SQL Server versions of the FactoryDAO operations it overrides; log, falhou and
  /// MensagemExcecao are inherited state that it updates on every success or failure.
  /// </summary>
  public class FactorySqlDAO : FactoryDAO
  {
    /// <summary>
    /// The single connection used by all operations; retries close it and assign a new one, and it
    /// is null when opening gave up, in which case an operation's use of it throws inside its try
    /// block and counts as a failed attempt.
    /// </summary>
    SqlConnection cn;

    public FactorySqlDAO(LogFile log)
      : base(log)
    {
      // Opening here means construction can block through the whole opening loop, including
      // ten-second waits and the user prompt, before the object is usable.
      cn = AbrirConexao();
    }

    public SqlConnection Conexao()
    {
      String connectionString;

      // The try covers the SqlConnection constructor, which throws on a malformed connection
      // string; null is then returned, and the Open call on it in AbrirConexao fails into that
      // method's catch.
      try
      {
        // Connection Timeout=10 limits each Open to ten seconds; Language=Portuguese sets the
        // session language, which SQL Server uses for date formats and message text.
        connectionString = "Data Source=" + Parametros.EnderecoBanco +
                                  ";Initial Catalog=" +  Parametros.InicialBanco +
                                  ";User ID=" + Parametros.UsuarioBanco +
                                  ";Password=" +  Parametros.SenhaBanco +
                                  ";Connection Timeout=10;Language=Portuguese";
        // The connection is returned unopened; AbrirConexao is what opens it.
        SqlConnection result = new SqlConnection(connectionString);
        return result;
      }
      catch (Exception)
      {

        return null;
      }
    }

    public SqlConnection AbrirConexao()
    {
      // Each call starts a fresh count at zero, so a retrying operation that calls this can make
      // up to MaxTentativasBanco opening attempts for each of its own attempts.
      return AbrirConexao(0);
    }

    /// <summary>
    /// Worked example with MaxTentativasBanco = 3 and the user answering No each time: counts 0, 1
    /// and 2 try to open, the last two after ten-second waits, and the call with 3 logs, sets
    /// falhou and returns null. Answering Yes after any failure shows the settings form and returns
    /// null at once with no further attempts.
    /// </summary>
    private SqlConnection AbrirConexao(int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.abrirConexao]");
        falhou = true;
        return null;
      }

      if (Tentativas > 0)
      {
        log.Write("[FactoryDAO.abrirConexao] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        System.Threading.Thread.Sleep(10000);
        falhou = false;
      }
      try
      {
        SqlConnection cn = Conexao();
        cn.Open();
        falhou = false;
        // FalhaConexaoWebApi is set true on each failed open and false on each success, so its
        // value reflects the outcome of the most recent attempt.
        Parametros.FalhaConexaoWebApi = false;
        return cn;
      }
      catch (Exception ex)
      {
        Parametros.FalhaConexaoWebApi = true;
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.abrirConexao][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;

        // The question goes through JanelaPrincipal.Executa and its bool result picks the branch;
        // it is asked after every failed open, not only the last one.
        if (JanelaPrincipal.Executa(() => MessageBox.Show("Não foi possivel acessar o banco de dados\r\n\r\nDeseja verificar as configurações?", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Warning).Equals(DialogResult.Yes)))
        {
          FormConfiguracoes fCfg = new FormConfiguracoes();
          // The form is shown modally through Executa, then null is returned, leaving cn null
          // until a later reconnect assigns an opened connection.
          JanelaPrincipal.Executa(() => fCfg.ShowDialog());
          return null;
        }
        else
        {
          // Recursion depth is bounded by MaxTentativasBanco because the count grows by one on
          // each failure.
          return AbrirConexao(Tentativas);
        }
      }
    }

    public override void FecharConexao()
    {
      try
      {
        // A failure here, including cn being null, is shown to the user with the full exception
        // text instead of being thrown.
        cn.Close();
      }
      catch (Exception ex)
      {
        JanelaPrincipal.Executa(() => MessageBox.Show("Falha no fechamento do banco de dados: " + ex));
      }
    }

    /// <summary>
    /// Returns all rows of a query with optional named parameters; the recursive call passes the
    /// same sql and parametros, so every attempt runs the identical command.
    /// </summary>
    protected override DataTable ExecuteQuery(string sql, Dictionary<string, object> parametros, int Tentativas)
    {
      // The limit check comes before any work: with MaxTentativasBanco = 3 the command runs at
      // counts 0, 1 and 2, and the call with 3 only reports and throws, carrying the message of
      // the last failure.
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery] - ESTOUROU NÚMERO DE TENTATIVAS \r\n + " +MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.executeQuery] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        // The old connection is closed before the replacement is assigned; an error while closing
        // is only logged and the attempt goes on.
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery] - " + MensagemExcecao);
        }
        // AbrirConexao counts its own attempts from zero and may return null, in which case the
        // State check below throws and this attempt fails into the catch.
        cn = AbrirConexao();
        falhou = false;
      }

      try
      {
        // Reopens a connection that FecharConexao left closed; on the first attempt no reconnect
        // happens, so this check is the only reopening.
        if (cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sql, cn);

        if (parametros != null)
        {
          // Each key becomes a parameter name, so the keys must match the placeholders written in
          // sql; AddWithValue infers the SQL type from the value's .NET type.
          foreach (KeyValuePair<string, object> pair in parametros)
          {
            SqlParameter sp = cmd.Parameters.AddWithValue(pair.Key, pair.Value);
          }
        }

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable table = new DataTable();
        da.Fill(table);
        falhou = false;

        return table;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.executeQuery][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;
        return this.ExecuteQuery(sql, parametros, Tentativas);
      }
    }

    /// <summary>
    /// Same retry scheme as ExecuteQuery but with no parameters, so any values must already be
    /// written into the sql text.
    /// </summary>
    protected override DataTable ExecuteQuery1(string sql, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery1]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery1] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery1] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.executeQuery1] EXECUTANDO NOVA TENTATIVA: " + Tentativas);

        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery1]");
        }
        
        cn = AbrirConexao();
        falhou = false;
      }

      try
      {
        if (cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sql, cn);

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable table = new DataTable();
        da.Fill(table);
        falhou = false;
                
        return table;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.executeQuery1][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;
        return ExecuteQuery1(sql, Tentativas);
      }
    }

    /// <summary>
    /// Runs a statement that returns no rows; the result is null on every success, so callers learn
    /// of failure only from the exception after the last attempt, and the full statement is sent
    /// again on each retry.
    /// </summary>
    protected override DataTable ExecuteQuery2(string sql, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.executeQuery2]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQuery2] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQuery2] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.executeQuery2] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQuery2]");
        }
        
        cn = AbrirConexao();
        falhou = false;
      }

      try
      {
        if (cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sql, cn);

        cmd.ExecuteNonQuery();
        falhou = false;

        return null;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.executeQuery2][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;
        return this.ExecuteQuery2(sql, Tentativas);
      }
    }

    /// <summary>
    /// Inserts and returns the identity value created, cast to int on the server; the retry sends
    /// the caller's plain statement again.
    /// </summary>
    protected override int InsertReturnId(string sql, Dictionary<string, object> parametros, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.InsertReturnId]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.InsertReturnId] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.InsertReturnId] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.InsertReturnId] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.InsertReturnId]");
        }
        
        falhou = false;
        cn = AbrirConexao();
      }
      try
      {
        // The identity query is appended to the caller's statement so the insert and the id lookup
        // run in one batch on the same connection. SCOPE_IDENTITY returns the id made by that
        // insert, not one made by a trigger.
        // Kept apart from sql, so a retry runs the caller's statement and not one already extended.
        string sqlRetorno = sql + "; SELECT CAST(SCOPE_IDENTITY() as int)";

        if (cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sqlRetorno, cn);

        if (parametros != null)
        {
          foreach (KeyValuePair<string, object> pair in parametros)
          {
            SqlParameter sp = cmd.Parameters.AddWithValue(pair.Key, pair.Value);
          }
        }

        // When sql is a plain INSERT it produces no result set, so the first one ExecuteScalar
        // reads is the single int cell of the appended SELECT.
        int idInsert = (int)cmd.ExecuteScalar();
        falhou = false;

        return idInsert;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.InsertReturnId][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;

        return this.InsertReturnId(sql, parametros, Tentativas);
      }
    }

    /// <summary>
    /// Returns the count ExecuteNonQuery reports, which for INSERT, UPDATE and DELETE is the number
    /// of rows changed and for other statements is -1.
    /// </summary>
    protected override int UpdateReturnAffecteds(string sql, Dictionary<string, object> parametros, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.UpdateReturnAffecteds]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.UpdateReturnAffecteds] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.UpdateReturnAffecteds] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.UpdateReturnAffecteds] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.UpdateReturnAffecteds]");
        }
        
        cn = AbrirConexao();
        falhou = false;
      }

      try
      {
        if (cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sql, cn);

        if (parametros != null)
        {
          foreach (KeyValuePair<string, object> pair in parametros)
          {
            SqlParameter sp = cmd.Parameters.AddWithValue(pair.Key, pair.Value);
          }
        }

        int registrosAfetados = cmd.ExecuteNonQuery();
        falhou = false;

        return registrosAfetados;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.UpdateReturnAffecteds][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;

        return this.UpdateReturnAffecteds(sql, parametros, Tentativas);
      }
    }

    /// <summary>
    /// Retries here start at once without the ten-second wait, and the connection is not opened
    /// explicitly: SqlDataAdapter.Fill opens a closed connection itself and closes it again
    /// afterwards.
    /// </summary>
    protected override string ExecuteQueryComStringRetorno(string sql, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        log.Write("Estourou o numero de tentativas [FactoryDAO.executeQueryComStringRetorno]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show("Problemas de conexão com o banco [FactoryDAO.executeQueryComStringRetorno] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao));
        falhou = true;
        throw new Exception("Estourou número de tentativas de acesso ao banco de dados [FactoryDAO.executeQueryComStringRetorno] - " + MensagemExcecao);
      }

      if (Tentativas > 0)
      {
        log.Write("[FactoryDAO.executeQueryComStringRetorno] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.executeQueryComStringRetorno]");
        }
        
        cn = AbrirConexao();
      }

      try
      {
        // A database NULL in the first cell becomes an empty string through DBNull.ToString, while
        // an empty result gives null.
        string retorno;

        SqlCommand cmd = new SqlCommand(sql, cn);

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataTable table = new DataTable();
        da.Fill(table);
        // Only the first cell of the first row is returned; an empty result gives null, as
        // ExecuteScalar does, and is not retried.
        retorno = table.Rows.Count > 0 ? table.Rows[0][0].ToString() : null;
        falhou = false;

        return retorno;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.executeQueryComStringRetorno][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;

        return this.ExecuteQueryComStringRetorno(sql, Tentativas);
      }
    }

    /// <summary>
    /// Runs a parameterized statement of any kind; its log and user messages are labelled Insert
    /// whatever the statement is.
    /// </summary>
    protected override bool ExecuteComando(string sql, Dictionary<string, object> parametros, int Tentativas)
    {
      if (Tentativas >= Parametros.MaxTentativasBanco)
      {
        // The text is built once so the message box and the thrown exception carry the same words,
        // including the last failure's message.
        string msg = "Problemas de conexão com o banco [FactoryDAO.Insert] - ESTOUROU NÚMERO DE TENTATIVAS - " + MensagemExcecao;
        log.Write("Estourou o numero de tentativas [FactoryDAO.Insert]: " + sql);
        JanelaPrincipal.Executa(() => MessageBox.Show(msg));
        falhou = true;
        throw new Exception(msg);
      }

      if (Tentativas > 0)
      {
        System.Threading.Thread.Sleep(10000);
        log.Write("[FactoryDAO.Insert] EXECUTANDO NOVA TENTATIVA: " + Tentativas);
        try
        {
          cn.Close();
        }
        catch (Exception)
        {
          log.Write("Falha ao tentar fechar conexao[FactoryDAO.Insert]");
        }
        falhou = false;
        cn = AbrirConexao();
      }

      try
      {
        if(cn.State != ConnectionState.Open)
          cn.Open();
        SqlCommand cmd = new SqlCommand(sql, cn);

        if (parametros != null)
        {
          foreach (KeyValuePair<string, object> pair in parametros)
          {
            SqlParameter sp = cmd.Parameters.AddWithValue(pair.Key, pair.Value);
          }
        }
        // Returns true when at least one row was affected. Zero affected rows returns false
        // without retrying; either way the command did not fail.
        falhou = false;
        return cmd.ExecuteNonQuery() > 0;
      }
      catch (Exception ex)
      {
        MensagemExcecao = ex.Message;
        log.Write("Falha na operacao [FactoryDAO.Insert][" + ex.Message + "] - TENTANDO NOVAMENTE");
        Tentativas++;

         return ExecuteComando(sql, parametros, Tentativas);
      }
    }
  }
}
