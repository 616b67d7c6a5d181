/*
 * Declares asynchronous access to TAB_PARAMETROS. GetAllParametro returns one record rather than a
 * list, and CriaPadrao returns a default record.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Parametros
{
    public interface IParametroRepository
    {
        Task<bool> DeleteParametro(TAB_PARAMETROS ID);

        Task<TAB_PARAMETROS> GetAllParametro();

        Task<TAB_PARAMETROS> InsertParametro(TAB_PARAMETROS parametro);

        Task<bool> UpdateParametro(TAB_PARAMETROS parametro);

        Task<TAB_PARAMETROS> CriaPadrao();
    }
}
