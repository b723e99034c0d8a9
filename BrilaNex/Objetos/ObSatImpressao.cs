/*
 * Carries company, user and printer name together with an integer operation code, all as settable
 * properties.
 */
namespace BrilaNex.Objetos
{
    public class ObSatImpressao
    {
        public int CodUsuario { get; set; }
        public int IdEmpresa { get; set; }
        public string Impressora { get; set; }
        public string NomeUsuario { get; set; }
        public int Operacao { get; set; }
        public ObSatImpressao() { }
    }
}
