namespace CentralSAT.DataBase.IxviniaWeb
{
    /// <summary>
    /// Objeto que representa o retorno da API de manipulação dos dados do SAT
    /// </summary>
    public class RetornoSatBO
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }
}
