using System.Collections.Generic;
using System.Data;

namespace CentralSAT.DataBase.IxviniaWeb
{
    /// <summary>
    /// Objeto que será usado nas comunicações entre CentralSAT e API do Gestão via consultas do tipo SELECT para passar a query, os parâmetros e o DataTable.
    /// </summary>
    public class QuerySelectSatBO
    {
        public string Token { get; set; }
        public int IdEmpresa { get; set; }
        public string Query { get; set; }
        public Dictionary<string, object> Param { get; set; }
        public DataTable Dt { get; set; }

        public RetornoSatBO Retorno = new RetornoSatBO();
    }
}
