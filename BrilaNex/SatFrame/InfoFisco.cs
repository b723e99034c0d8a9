namespace BrilaNex.SatFrame
{
    /// <summary>
    /// One observation to the tax authority on an item (obsFiscoDet).
    /// </summary>
    public class InfoFisco
    {
        public string Campo { get; set; }

        public string ConteudoCampo { get; set; }
    }
}
