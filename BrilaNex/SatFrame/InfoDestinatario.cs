namespace BrilaNex.SatFrame
{
    public class InfoDestinatario
    {
        public string NumCpfCnpj { get; set; }

        public string RazaoSocial { get; set; }

        /// <summary>
        /// "J" for a CNPJ, "F" for a CPF.
        /// </summary>
        public string TipoPessoa { get; set; }
    }
}
