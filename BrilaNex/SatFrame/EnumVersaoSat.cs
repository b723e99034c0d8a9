namespace BrilaNex.SatFrame
{
    /// <summary>
    /// Versões do SAT suportadas
    /// </summary>
    public enum EnumVersaoSat : int
    {
        /// <summary>
        /// Values start at 1, so the default 0 matches no version.
        /// </summary>
        Versao007 = 1,
        Versao008 = 2,
    }
}
