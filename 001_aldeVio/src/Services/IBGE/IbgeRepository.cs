/*
 * Looks up TAB_IBGE data through DatabaseHelper. Both methods take a TAB_IBGE as the search value
 * and return the helper's TAB_IBGE result unchanged.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.IBGE
{
    public class IbgeRepository : IIbgeRepository
    {
        /// <summary>
        /// Helper created per instance in the constructor.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public IbgeRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_IBGE> GetIbge(TAB_IBGE value)
        {
            return await _databaseHelper.GetIbge(value);
        }

        public async Task<TAB_IBGE> ProcuraCodigoIbge(TAB_IBGE value)
        {
            return await _databaseHelper.ProcuraCodigoIbge(value);
        }
    }
}
