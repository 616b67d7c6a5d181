/*
 * Forwards TAB_REVENDA operations to DatabaseHelper. These cover insert through IncluirRevenda,
 * listing, lookup by NOME_REVENDA or by CNPJ, update and delete, and each result is returned as
 * the helper gives it.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Revendas
{
    public class RevendaRepository : IRevendaRepository
    {
        private DatabaseHelper _databaseHelper;

        public RevendaRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }        

        /// <summary>
        /// Unlike every other repository's insert method, this returns a bool rather than the
        /// stored record.
        /// </summary>
        public async Task<bool> IncluirRevenda(TAB_REVENDA revenda)
        {
            return await _databaseHelper.IncluirRevenda(revenda);
        }

        public async Task<List<TAB_REVENDA>> GetAllRevenda()
        {
            return await _databaseHelper.GetAllRevenda();
        }

        public async Task<TAB_REVENDA> GetRevenda(string NOME_REVENDA)
        {
            return await _databaseHelper.GetRevenda(NOME_REVENDA);
        }

        public async Task<bool> UpdateRevenda(TAB_REVENDA revenda)
        {
            return await _databaseHelper.UpdateRevenda(revenda);
        }

        public async Task<bool> DeleteRevenda(TAB_REVENDA revenda)
        {
            return await _databaseHelper.DeleteRevenda(revenda);
        }

        /// <summary>
        /// A second lookup path, keyed by the CNPJ string instead of the name.
        /// </summary>
        public async Task<TAB_REVENDA> GetRevendaByCNPJ(string CNPJ)
        {
            return await _databaseHelper.GetRevendaByCNPJ(CNPJ);
        }
    }
}
