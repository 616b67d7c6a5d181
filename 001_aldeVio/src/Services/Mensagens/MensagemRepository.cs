/*
 * Forwards the TAB_MSG operations to DatabaseHelper and returns each result unchanged. As with the
 * parameter and password repositories, GetAllMensagem yields a single TAB_MSG rather than a list,
 * and CriaPadraoMSG returns the record produced by the helper's method of that name.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Mensagens
{
    public class MensagemRepository : IMensagemRepository
    {
        private DatabaseHelper _databaseHelper;

        public MensagemRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        /// <summary>
        /// The argument named ID is a full TAB_MSG, passed through as is.
        /// </summary>
        public async Task<bool> DeleteMensagem(TAB_MSG ID)
        {
            return await _databaseHelper.DeleteMensagem(ID);
        }

        public async Task<TAB_MSG> GetAllMensagem()
        {
            return await _databaseHelper.GetAllMensagem();
        }

        public async Task<TAB_MSG> InsertMensagem(TAB_MSG parametro)
        {
            return await _databaseHelper.InsertMensagem(parametro);
        }

        public async Task<bool> UpdateMensagem(TAB_MSG parametro)
        {
            return await _databaseHelper.UpdateMensagem(parametro);
        }

        public async Task<TAB_MSG> CriaPadraoMSG()
        {
            return await _databaseHelper.CriaPadraoMSG();
        }
    }
}
