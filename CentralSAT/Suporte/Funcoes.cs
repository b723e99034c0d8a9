using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace CentralSAT.Suporte
{
    /// <summary>
    /// Conversions of database values, JSON of the SatConfiguracoes rows and the texts shown on
    /// screen and on the receipt. Money and dates follow the current culture (pt-BR).
    /// </summary>
    public static class Funcoes
    {
        private static readonly Random aleatorio = new Random();

        private static bool Vazio(object valor)
        {
            return valor == null || valor == DBNull.Value || Convert.ToString(valor).Trim() == "";
        }

        public static string GetValueString(object valor)
        {
            return valor == null || valor == DBNull.Value ? "" : Convert.ToString(valor);
        }

        /// <summary>
        /// Text (from an XML or JSON answer) is read with a dot as decimal separator.
        /// </summary>
        public static decimal GetValueDecimal(object valor)
        {
            if (Vazio(valor)) return 0;
            return valor is string ? Convert.ToDecimal(valor, CultureInfo.InvariantCulture) : Convert.ToDecimal(valor);
        }

        public static int GetValueInt(object valor)
        {
            return Vazio(valor) ? 0 : Convert.ToInt32(valor);
        }

        public static long GetValueLong(object valor)
        {
            return Vazio(valor) ? 0 : Convert.ToInt64(valor);
        }

        /// <summary>
        /// Session number of a SAT call: six digits.
        /// </summary>
        public static int RandomNumber()
        {
            lock (aleatorio)
                return aleatorio.Next(100000, 999999);
        }

        /// <summary>
        /// "5,3" becomes "5,30"; an empty value becomes "0,00".
        /// </summary>
        public static string FormataDinheiro(string valor)
        {
            return (Vazio(valor) ? 0m : Convert.ToDecimal(valor)).ToString("N2");
        }

        public static string EncodeJSON(object objeto)
        {
            return JsonConvert.SerializeObject(objeto);
        }

        /// <summary>
        /// Returns null for an empty text; members missing from the JSON read as null.
        /// </summary>
        public static dynamic DecodeJSON(string json)
        {
            return String.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject(json);
        }

        public static string RemoveAcentos(string texto)
        {
            if (texto == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (char c in texto.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string GetVersaoSistema()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetDataExecutavel()
        {
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// dEmi yyyyMMdd and hEmi HHmmss of the CF-e, as "dd/MM/yyyy HH:mm:ss".
        /// </summary>
        public static string FormataDataHoraSat(string dEmi, string hEmi)
        {
            return DateTime.ParseExact(dEmi + hEmi, "yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm:ss");
        }

        public static string FormataCpfCnpj(string documento)
        {
            string numeros = (documento ?? "").Trim();
            if (numeros.Length == 11) return Convert.ToUInt64(numeros).ToString(@"000\.000\.000\-00");
            if (numeros.Length == 14) return Convert.ToUInt64(numeros).ToString(@"00\.000\.000\/0000\-00");
            return numeros;
        }

        /// <summary>
        /// "ENVIO CUPOM" becomes "Envio Cupom".
        /// </summary>
        public static string ConverteTexto(string texto)
        {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(texto.ToLower());
        }
    }
}
