/*
 * Forwards TAB_SENHAS operations to DatabaseHelper. As with parameters and messages, GetAllSenha
 * returns a single TAB_SENHAS, and CriaPadraoSenha returns the record produced by the helper's
 * method of that name.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Senhas
{
    public class SenhaRepository : ISenhaRepository
    {
        private DatabaseHelper _databaseHelper;

        public SenhaRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }
        /// <summary>
        /// ID is a whole TAB_SENHAS passed through, and the bool comes from the helper.
        /// </summary>
        public async Task<bool> DeleteSenha(TAB_SENHAS ID)
        {
            return await _databaseHelper.DeleteSenha(ID);
        }

        public async Task<TAB_SENHAS> GetAllSenha()
        {
            return await _databaseHelper.GetAllSenha();
        }

        public async Task<TAB_SENHAS> InsertSenha(TAB_SENHAS senha)
        {
            return await _databaseHelper.InsertSenha(senha);
        }

        public async Task<bool> UpdateSenha(TAB_SENHAS senha)
        {
            return await _databaseHelper.UpdateSenha(senha);
        }

        public async Task<TAB_SENHAS> CriaPadraoSenha()
        {
            return await _databaseHelper.CriaPadraoSenha();
        }
    }
}
