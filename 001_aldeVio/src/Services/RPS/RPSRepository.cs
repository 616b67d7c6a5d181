/*
 * Offers only insertion of TAB_RPS records, awaiting DatabaseHelper.InsertRPS and returning the
 * TAB_RPS it yields.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.RPS
{
    public class RPSRepository : IRPSRepository
    {
        /// <summary>
        /// Created in the constructor.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public RPSRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_RPS> InsertRPS(TAB_RPS rps)
        {
            return await _databaseHelper.InsertRPS(rps);
        }
    }
}
