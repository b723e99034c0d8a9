/*
 * Encrypt and Decrypt build the same cipher through Cifra, so a text decrypts only with the chave
 * it was encrypted with. Both sides use UTF-8, and a null or empty text is returned unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils.Criptografia
{
    /// <summary>
    /// Triple DES of the database fields of parametros.conf: the key is the MD5 of the given
    /// text, the result Base64.
    /// </summary>
    public static class TDES
    {
        /// <summary>
        /// MD5 yields 16 bytes, so this is the two-key form of Triple DES. ECB uses no IV, so equal
        /// texts under the same chave give equal output.
        /// </summary>
        private static TripleDESCryptoServiceProvider Cifra(string chave)
        {
            using (MD5 md5 = MD5.Create())
                return new TripleDESCryptoServiceProvider
                {
                    Key = md5.ComputeHash(Encoding.UTF8.GetBytes(chave)),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };
        }

        public static string Encrypt(string texto, string chave)
        {
            if (String.IsNullOrEmpty(texto)) return texto;
            byte[] dados = Encoding.UTF8.GetBytes(texto);
            using (var tdes = Cifra(chave))
                return Convert.ToBase64String(tdes.CreateEncryptor().TransformFinalBlock(dados, 0, dados.Length));
        }

        public static string Decrypt(string texto, string chave)
        {
            if (String.IsNullOrEmpty(texto)) return texto;
            byte[] dados = Convert.FromBase64String(texto);
            using (var tdes = Cifra(chave))
                return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(dados, 0, dados.Length));
        }
    }
}
