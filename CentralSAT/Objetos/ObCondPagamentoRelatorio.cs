/*
 * Plain data holder for one payment-condition row of a report. The constructor sets isAVista to 0
 * and four strings to empty. CodEntidade, NomeEntidade, Endereco, Bairro, NomeCidade and CodEstado
 * stay null until assigned.
 */
namespace CentralSAT.Objetos
{
    public class ObCondPagamentoRelatorio
    {
        public int isAVista;
        public string NomeCondPagamento;
        public string NumCNPJ;
        public string CodEntidade;
        public string NomeEntidade;
        public string Endereco;
        public string Bairro;
        public string NomeCidade;
        public string CodEstado;
        public string CodControle;
        public string NumCupom;

        public ObCondPagamentoRelatorio()
        {
            isAVista = 0;
            NomeCondPagamento = "";
            NumCNPJ = "";
            CodControle = "";
            NumCupom = "";
        }
    }

}
