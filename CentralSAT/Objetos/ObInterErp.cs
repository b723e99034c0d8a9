namespace CentralSAT.Objetos
{
    /// <summary>
    /// Values the ERP side writes to the invoice's coupon status (NotasFiscais.StatusImpCupom);
    /// the web API maps 2, 6 and 7 to its own coupon and invoice statuses.
    /// </summary>
    public class ObInterErp
    {
        public enum enumInterStatusCFeNF
        {
            CFeNFNaoImpresso = 0,
            CFeNFEmitindo = 2,
            CFeNFCancelada = 6,
            CFeNFEmitida = 7,
        }
    }
}
