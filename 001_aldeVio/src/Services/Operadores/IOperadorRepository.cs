/*
 * Declares asynchronous storage for TAB_OPERADORES records: list, fetch, insert, update and
 * delete. Insert returns the record, while update and delete return bools.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Operadores
{
    public interface IOperadorRepository
    {
        Task<bool> DeleteOperador(TAB_OPERADORES CODIGO_OPERADOR);

        Task<List<TAB_OPERADORES>> GetAllOperador();

        Task<TAB_OPERADORES> GetOperador(int CODIGO_OPERADOR);

        /// <summary>
        /// Looks up an operator by a senha string instead of the int CODIGO_OPERADOR that
        /// GetOperador takes.
        /// </summary>
        Task<TAB_OPERADORES> GetOperadorPelaSenha(string senha);

        Task<TAB_OPERADORES> InsertOperador(TAB_OPERADORES operador);

        Task<bool> UpdateOperador(TAB_OPERADORES operador);
    }
}
