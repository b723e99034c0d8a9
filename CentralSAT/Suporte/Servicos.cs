/*
 * Maps a numeric service id to a municipality name.
 */
namespace CentralSAT.Suporte
{
    public class Servicos
    {
        public static string getNomeMunicipio(int idServico)
        {

            string nomeMunicipio = "NAO CADASTRADO";

            // Casting an int to an enum does not throw, so any value matching none of the four
            // listed members, including out-of-range numbers, falls to the default "NAO
            // CADASTRADO".
            switch ((EnumIdSistema)idServico)
            {
                case EnumIdSistema.ID_SISTEMA_PASSOS:
                    nomeMunicipio = "PASSOS";
                    break;
                case EnumIdSistema.ID_SISTEMA_SERTAOZINHO:
                    nomeMunicipio = "SERTAOZINHO";
                    break;
                case EnumIdSistema.ID_SISTEMA_ITAJAI:
                    nomeMunicipio = "ITAJAI";
                    break;
                case EnumIdSistema.ID_SISTEMA_GINFES:
                    nomeMunicipio = "GINFES";
                    break;
                default:
                    nomeMunicipio = "NAO CADASTRADO";
                    break;
            }

            return nomeMunicipio;
        }
    }
}
