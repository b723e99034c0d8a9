/*
 * A user record with numeric user and company identifiers plus name, nickname and description
 * text.
 */
namespace BrilaNex.Objetos
{
    public class ObUsuario
    {
        public int IdUsuario { get; set; }
        public int IdEmpresa { get; set; }
        public string Nome { get; set; }
        public string Apelido { get; set; }
        public string Descricao { get; set; }
        public ObUsuario() { }
    }
}
