/*
 * Declares asynchronous access to TAB_EXTRAS. GetAllExtra returns a single record rather than a
 * list, and CriaPadraoExtras also returns one record.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Extras
{
    public interface IExtrasRepository
    {
        Task<bool> DeleteExtra(TAB_EXTRAS ID);

        Task<TAB_EXTRAS> GetAllExtra();

        Task<TAB_EXTRAS> InsertExtra(TAB_EXTRAS parametro);

        Task<bool> UpdateExtra(TAB_EXTRAS parametro);

        Task<TAB_EXTRAS> CriaPadraoExtras();
    }
}
