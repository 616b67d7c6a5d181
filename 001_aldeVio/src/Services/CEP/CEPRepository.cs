/*
 * Looks up a TAB_CEP by passing the CEP string to DatabaseHelper.BuscaCEP and returning its
 * result.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System;
using System.Threading.Tasks;

namespace aldeVio.Services.CEP
{
    class CEPRepository : iCEPRepository
    {
        DatabaseHelper _databaseHelper;

        public CEPRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_CEP> BuscaCEP(string CEP)
        {
            // ConfigureAwait(true) resumes on the captured context, the same as a plain await.
            return await _databaseHelper.BuscaCEP(CEP).ConfigureAwait(true);
        }

    }
}
