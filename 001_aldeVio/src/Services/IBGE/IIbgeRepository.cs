/*
 * Declares two asynchronous lookups, each of which takes a TAB_IBGE and returns one.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.IBGE
{
    public interface IIbgeRepository
    {
        Task<TAB_IBGE> GetIbge(TAB_IBGE value);

        Task<TAB_IBGE> ProcuraCodigoIbge(TAB_IBGE value);
    }
}
