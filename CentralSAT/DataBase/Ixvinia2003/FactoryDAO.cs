/*
 * Provides the base for database access. Callers use the public one- and two-argument methods, and
 * each one passes null parameters where they are omitted and an attempt count of 0 to a protected
 * abstract member that a subclass implements. GetInstancia picks the subclass from the configured
 * database type. The log and the falhou flag are shared with subclasses, which set falhou to
 * report whether their last operation failed.
 */
using CentralSAT.Suporte;
using System;
using System.Collections.Generic;
using System.Data;
namespace CentralSAT.DataBase.Ixvinia2003
{
    public abstract class FactoryDAO
    {
        /// <summary>
        /// Each protected member takes the attempt counter as its last argument, so an
        /// implementation can call itself again with a higher count. The public overloads below
        /// always start it at 0.
        /// </summary>
        protected abstract DataTable ExecuteQuery(string sql, Dictionary<string, Object> parametros, int Tentativas);
        protected abstract DataTable ExecuteQuery1(string sql, int Tentativas);
        protected abstract DataTable ExecuteQuery2(string sql, int Tentativas);
        public string codigoInserido;
        protected abstract int InsertReturnId(string sql, Dictionary<string, Object> parametros, int Tentativas);
        protected abstract bool ExecuteComando(string sql, Dictionary<string, Object> parametros, int Tentativas);
        protected abstract int UpdateReturnAffecteds(string sql, Dictionary<string, Object> parametros, int Tentativas);
        protected abstract string ExecuteQueryComStringRetorno(string sql, int Tentativas);
        public abstract void FecharConexao();
        protected LogFile log;
        /// <summary>
        /// Set to false on construction. Subclasses update it after each operation and connection
        /// attempt.
        /// </summary>
        public bool falhou;

        public FactoryDAO(LogFile log)
        {
            falhou = false;
            this.log = log;
        }

        /// <summary>
        /// Any tipo other than the MSSQL value, including an unknown one, yields the Firebird
        /// implementation.
        /// </summary>
        public static FactoryDAO GetInstancia(int tipo, LogFile log)
        {
            if (tipo == (int)Parametros.EnumTipoBanco.MSSQL) return new FactorySqlDAO(log);
            else return new FactoryFireDAO(log);
        }

        public DataTable ExecuteQuery(string sql)
        {
            return ExecuteQuery(sql, null);
        }

        public DataTable ExecuteQuery(string sql,Dictionary<string, Object> parametros)
        {
            return ExecuteQuery(sql, parametros, 0);
        }

        public DataTable ExecuteQuery1(string sql)
        {
            return ExecuteQuery1(sql, 0);
        }

        public DataTable ExecuteQuery2(string sql)
        {
            return ExecuteQuery2(sql, 0);
        }

        public int InsertReturnId(string sql)
        {
            return InsertReturnId(sql, (Dictionary<string, Object>)null);
        }

        public int InsertReturnId(string sql, Dictionary<string, Object> parametros)
        {
            return InsertReturnId(sql, parametros, 0);
        }

        protected string MensagemExcecao;

        public bool ExecuteComando(string sql)
        {
            return ExecuteComando(sql, null);
        }

        public bool ExecuteComando(string sql, Dictionary<string, Object> parametros)
        {
            return ExecuteComando(sql, parametros, 0);
        }

        public int UpdateReturnAffecteds(string sql)
        {
            return UpdateReturnAffecteds(sql, null);
        }

        public int UpdateReturnAffecteds(string sql, Dictionary<string, Object> parametros)
        {
            return UpdateReturnAffecteds(sql, parametros, 0);
        }

        public string ExecuteQueryComStringRetorno(string sql)
        {
            return ExecuteQueryComStringRetorno(sql, 0);
        }


    }
}
