namespace BrilaNex
{
    /// <summary>
    /// Values of EquipamentoECF.TipoEquipamento: a coupon is issued only for a SAT device.
    /// </summary>
    public enum TIPO_EQUIPAMENTO
    {
        SAT = 2,
    }
}
