/*
 * Declares one asynchronous insert that takes a TAB_RPS and returns one.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.RPS
{
    public interface IRPSRepository
    {
        Task<TAB_RPS> InsertRPS(TAB_RPS rps);
    }
}
