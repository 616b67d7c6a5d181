/*
 * Declares an internal asynchronous lookup that returns a TAB_CEP record for a CEP string.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.CEP
{
    interface iCEPRepository
    {
        Task<TAB_CEP> BuscaCEP(string CEP);
    }
}
