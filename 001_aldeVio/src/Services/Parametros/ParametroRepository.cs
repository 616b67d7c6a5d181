/*
 * Forwards TAB_PARAMETROS operations to DatabaseHelper. GetAllParametro returns one TAB_PARAMETROS
 * rather than a list, and CriaPadrao returns whatever record the helper's CriaPadrao produces.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Parametros
{
    public class ParametroRepository : IParametroRepository
    {
        private DatabaseHelper _databaseHelper;

        public ParametroRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }        

        /// <summary>
        /// ID is a whole TAB_PARAMETROS, and the bool result comes straight from the helper.
        /// </summary>
        public async Task<bool> DeleteParametro(TAB_PARAMETROS ID)
        {
            return await _databaseHelper.DeleteParametro(ID);
        }

        public async Task<TAB_PARAMETROS> GetAllParametro()
        {
            return await _databaseHelper.GetAllParametro();
        }

        public async Task<TAB_PARAMETROS> InsertParametro(TAB_PARAMETROS parametro)
        {
            return await _databaseHelper.InsertParametro(parametro);
        }

        public async Task<bool> UpdateParametro(TAB_PARAMETROS parametro)
        {
            return await _databaseHelper.UpdateParametro(parametro);
        }

        /// <summary>
        /// The name lacks the suffix its siblings use (CriaPadraoMSG, CriaPadraoSenha), so it maps
        /// to the helper's plain CriaPadrao.
        /// </summary>
        public async Task<TAB_PARAMETROS> CriaPadrao()
        {
            return await _databaseHelper.CriaPadrao();
        }
    }
}
