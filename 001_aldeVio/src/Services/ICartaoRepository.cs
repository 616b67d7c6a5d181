/*
 * Declares asynchronous card storage: a full list, one record by int codigo, an insert that
 * returns a record, and an update and a delete that return plain Tasks.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services
{
    public interface ICartaoRepository
    {
        Task<List<TAB_CARTOES>> GetAllCartao();

        Task<TAB_CARTOES> GetCartao(int codigo);

        Task DeleteCartao(TAB_CARTOES cartao);

        Task<TAB_CARTOES> InsertCartao(TAB_CARTOES cartao);

        Task UpdateCartao(TAB_CARTOES cartao);
    }
}
