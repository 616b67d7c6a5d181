/*
 * Declares asynchronous storage for TAB_REVENDA records. Records are fetched by NOME_REVENDA or by
 * CNPJ, and IncluirRevenda reports a bool instead of returning the record.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Revendas
{
    public interface IRevendaRepository
    {
        Task<bool> IncluirRevenda(TAB_REVENDA revenda);

        Task<List<TAB_REVENDA>> GetAllRevenda();

        Task<TAB_REVENDA> GetRevenda(string NOME_REVENDA);

        Task<bool> UpdateRevenda(TAB_REVENDA revenda);

        Task<bool> DeleteRevenda(TAB_REVENDA revenda);

        Task<TAB_REVENDA> GetRevendaByCNPJ(string CNPJ);
    }
}
