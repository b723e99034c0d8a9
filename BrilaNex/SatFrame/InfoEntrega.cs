namespace BrilaNex.SatFrame
{
    /// <summary>
    /// Delivery address; the text fields start empty, since the web loader trims them as soon as
    /// the object is created.
    /// </summary>
    public class InfoEntrega
    {
        public string Logradouro { get; set; } = "";

        public string Numero { get; set; } = "";

        public string Complemento { get; set; } = "";

        public string Bairro { get; set; } = "";

        public string NomeMunicipio { get; set; } = "";

        public string UF { get; set; } = "";
    }
}
