/*
 * Test states from 0 NaoExiste through 3 Erro.
 */
namespace CentralSAT.Suporte
{
    public enum EnumStatusTeste
    {
        NaoExiste = 0,
        Pendente = 1,
        Sucesso = 2,
        Erro = 3
    }
}
