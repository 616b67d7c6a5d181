/*
 * Wraps DatabaseHelper for TAB_OPERADORES records: listing all, fetching by integer code or by
 * password string, inserting, updating and deleting. Each call returns the helper's result without
 * change.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Operadores
{
    public class OperadorRepository : IOperadorRepository
    {
        private DatabaseHelper _databaseHelper;

        public OperadorRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }        

        /// <summary>
        /// The parameter named CODIGO_OPERADOR is the whole TAB_OPERADORES object, not the integer
        /// code that GetOperador takes.
        /// </summary>
        public async Task<bool> DeleteOperador(TAB_OPERADORES CODIGO_OPERADOR)
        {
            return await _databaseHelper.DeleteOperador(CODIGO_OPERADOR);
        }

        public async Task<List<TAB_OPERADORES>> GetAllOperador()
        {
            return await _databaseHelper.GetAllOperador();
        }

        public async Task<TAB_OPERADORES> GetOperador(int CODIGO_OPERADOR)
        {
            return await _databaseHelper.GetOperador(CODIGO_OPERADOR);
        }

        /// <summary>
        /// The password string goes to the helper exactly as received, with no hashing or trimming
        /// here, so callers must pass it in the form the helper compares against.
        /// </summary>
        public async Task<TAB_OPERADORES> GetOperadorPelaSenha(string senha)
        {
            return await _databaseHelper.GetOperadorPelaSenha(senha);
        }

        public async Task<TAB_OPERADORES> InsertOperador(TAB_OPERADORES operador)
        {
            return await _databaseHelper.InsertOperador(operador);
        }

        public async Task<bool> UpdateOperador(TAB_OPERADORES operador)
        {
            return await _databaseHelper.UpdateOperador(operador);
        }
    }
}
