namespace BrilaNex.SatFrame
{
    public class PagamentosSat
    {
        /// <summary>
        /// Two-digit SAT payment code (cMP): "01" cash, "03" credit card, "99" other...
        /// </summary>
        public string CodMeioPagto { get; set; }

        public decimal Valor { get; set; }
    }
}
