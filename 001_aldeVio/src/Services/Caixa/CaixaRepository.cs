/*
 * Forwards TAB_CAIXA writes to a DatabaseHelper it creates itself and returns each helper result
 * unchanged.
 */
using aldeVio.Helpers;
using aldeVio.Models;

using System;
using System.Threading.Tasks;

namespace aldeVio.Services.Caixa
{
    public class CaixaRepository : ICaixaRepository
    {
        DatabaseHelper _databaseHelper;

        public CaixaRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_CAIXA> InsertCaixa(TAB_CAIXA caixa)
        {
            return await _databaseHelper.InsertCaixa(caixa);
        }

        /// <summary>
        /// Takes no argument, so nothing here limits the scope of the helper's delete.
        /// </summary>
        public async Task<bool> DeleteAllCaixa()
        {
            return await _databaseHelper.DeleteAllCaixa();
        }
    }
}
