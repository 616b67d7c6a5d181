/*
 * Asynchronously inserts a TAB_CAIXA record and returns one, and deletes all such records,
 * reporting a bool.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Caixa
{
    public interface ICaixaRepository
    {
        Task<TAB_CAIXA> InsertCaixa(TAB_CAIXA caixa);

        Task<bool> DeleteAllCaixa();
    }
}
