/*
 * Declares asynchronous operations on TAB_CLIENTE_RPS records: get without arguments, insert,
 * update and delete, a call that creates a default record, and a lookup keyed by a CNPJ string.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.ClienteRPS
{
    public interface IClienteRPSRepository
    {
        Task<bool> DeleteClienteRPS(TAB_CLIENTE_RPS ID);

        Task<TAB_CLIENTE_RPS> GetClienteRPS();

        Task<TAB_CLIENTE_RPS> InsertClienteRPS(TAB_CLIENTE_RPS cli);

        Task<bool> UpdateClienteRPS(TAB_CLIENTE_RPS cli);

        Task<TAB_CLIENTE_RPS> CriaPadraoClienteRPS();

        Task<TAB_CLIENTE_RPS> GetEmailClienteRPS(string CNPJ);
    }
}
