namespace BrilaNex.SatFrame
{
    public class Total
    {
        /// <summary>
        /// Surcharge on the subtotal (the invoice's freight).
        /// </summary>
        public decimal vAcresSubtot { get; set; }
    }
}
