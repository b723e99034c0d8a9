/*
 * Empty placeholder class with only a parameterless constructor and no state.
 */
namespace CentralSAT.Relatorio
{
    class DtEmpresaMestre
    {

        public DtEmpresaMestre()
        {
        }
    }
}
