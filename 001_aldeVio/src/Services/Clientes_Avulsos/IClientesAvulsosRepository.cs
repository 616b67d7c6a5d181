/*
 * Declares asynchronous storage for TAB_CLIENTES_AVULSOS records: list all, fetch one, insert,
 * update, delete, and create a default record.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Clientes_Avulsos
{
    public interface IClientesAvulsosRepository
    {
        Task<bool> DeleteClienteAvulso(TAB_CLIENTES_AVULSOS ID);

        Task<List<TAB_CLIENTES_AVULSOS>> GetAllClienteAvulso();

        /// <summary>
        /// Keyed by a CPFCNPJ string, whereas GetAllClienteAvulso takes no filter and returns a
        /// list.
        /// </summary>
        Task<TAB_CLIENTES_AVULSOS> GetClienteAvulso(string CPFCNPJ);

        Task<TAB_CLIENTES_AVULSOS> InsertClienteAvulso(TAB_CLIENTES_AVULSOS cli);

        Task<bool> UpdateClienteAvulso(TAB_CLIENTES_AVULSOS cli);

        Task<TAB_CLIENTES_AVULSOS> CriaPadraoClienteAvulso();
    }
}
