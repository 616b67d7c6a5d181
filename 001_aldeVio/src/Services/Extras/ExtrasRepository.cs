/*
 * Wraps the TAB_EXTRAS operations of DatabaseHelper. GetAllExtra returns one TAB_EXTRAS rather
 * than a list, and CriaPadraoExtras returns whatever record the helper's method of the same name
 * produces.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Extras
{
    public class ExtrasRepository : IExtrasRepository
    {
        private DatabaseHelper _databaseHelper;

        public ExtrasRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }        

        /// <summary>
        /// The parameter named ID is a whole TAB_EXTRAS object and is passed to the helper
        /// unchanged.
        /// </summary>
        public async Task<bool> DeleteExtra(TAB_EXTRAS ID)
        {
            return await _databaseHelper.DeleteExtra(ID);
        }

        public async Task<TAB_EXTRAS> GetAllExtra()
        {
            return await _databaseHelper.GetAllExtra();
        }

        public async Task<TAB_EXTRAS> InsertExtra(TAB_EXTRAS Extra)
        {
            return await _databaseHelper.InsertExtra(Extra);
        }

        public async Task<bool> UpdateExtra(TAB_EXTRAS Extra)
        {
            return await _databaseHelper.UpdateExtra(Extra);
        }

        public async Task<TAB_EXTRAS> CriaPadraoExtras()
        {
            return await _databaseHelper.CriaPadraoExtras();
        }
    }
}
