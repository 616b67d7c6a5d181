/*
 * Repository for the single TAB_SEQUENCIAL object that GetAllSequencial returns. It has no delete
 * method, and every call awaits the DatabaseHelper method of the same name.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Sequencial
{
    public class SequencialRepository : ISequencialRepository
    {
        /// <summary>
        /// Helper created per instance in the constructor.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public SequencialRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }        

        public async Task<TAB_SEQUENCIAL> GetAllSequencial()
        {
            return await _databaseHelper.GetAllSequencial();
        }

        public async Task<TAB_SEQUENCIAL> InsertSequencial(TAB_SEQUENCIAL Sequencial)
        {
            return await _databaseHelper.InsertSequencial(Sequencial);
        }

        /// <summary>
        /// Returns the helper's bool unchanged, and no check is made on the record here.
        /// </summary>
        public async Task<bool> UpdateSequencial(TAB_SEQUENCIAL Sequencial)
        {
            return await _databaseHelper.UpdateSequencial(Sequencial);
        }

        public async Task<TAB_SEQUENCIAL> CriaPadraoSequencial()
        {
            return await _databaseHelper.CriaPadraoSequencial();
        }
    }
}
