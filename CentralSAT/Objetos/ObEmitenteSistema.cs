/*
 * Property bag for issuer data: tax identifiers, names, address, phone, logo and an Update flag.
 * It has no behaviour; unset strings are null and Update defaults to false.
 */
using System;

namespace CentralSAT.Objetos
{
    public class ObEmitenteSistema
    {
        public String CNPJ_CLI { get; set; }
        public String IE { get; set; }
        public String IM { get; set; }
        public String RazaoSocial { get; set; }
        public String NomeFantasia { get; set; }
        public String Endereco { get; set; }
        public String Cidade { get; set; }
        public String Telefone { get; set; }
        public String Logo { get; set; }
        public Boolean Update { get; set; }
    }
}
