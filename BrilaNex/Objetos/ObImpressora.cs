/*
 * A printer entry pairing an identifier with its display description.
 */
namespace BrilaNex.Objetos
{
    public class ObImpressora
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public ObImpressora() { }
    }
}
