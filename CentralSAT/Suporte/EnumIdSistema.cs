/*
 * Numeric identifiers for four systems, numbered one to four.
 */
namespace CentralSAT.Suporte
{
    public enum EnumIdSistema
    {
        ID_SISTEMA_PASSOS = 1,
        ID_SISTEMA_SERTAOZINHO = 2,
        ID_SISTEMA_ITAJAI = 3,
        ID_SISTEMA_GINFES = 4
    }
}
