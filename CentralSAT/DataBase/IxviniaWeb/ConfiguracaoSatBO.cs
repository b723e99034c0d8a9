namespace CentralSAT.DataBase.IxviniaWeb
{
    /// <summary>
    /// Objeto que será usado nas comunicações entre CentralSAT e API para obter as configurações do SAT
    /// </summary>
    public class ConfiguracaoSatBO
    {
        public string Token { get; set; }
        public string Nome { get; set; }
        public int IdEmpresa { get; set; }
        public string XmlConfiguracao { get; set; }

        public RetornoSatBO Retorno = new RetornoSatBO();
    }
}
