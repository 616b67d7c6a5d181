/*
 * Wraps DatabaseHelper for TAB_SERVICOS: list all, get by integer CODIGO_SERVICO, insert returning
 * the stored record, and update and delete returning the helper's bool.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Servicos
{
    public class ServicoRepository : IServicoRepository
    {
        private DatabaseHelper _databaseHelper;

        public ServicoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        /// <summary>
        /// The parameter named SERVICO is the whole TAB_SERVICOS, whereas GetServico takes only the
        /// integer code.
        /// </summary>
        public async Task<bool> DeleteServico(TAB_SERVICOS SERVICO)
        {
            return await _databaseHelper.DeleteServico(SERVICO);
        }

        public async Task<List<TAB_SERVICOS>> GetAllServico()
        {
            return await _databaseHelper.GetAllServico();
        }

        /// <summary>
        /// No null check is made here, so the helper's result, found or not, goes straight back to
        /// the caller.
        /// </summary>
        public async Task<TAB_SERVICOS> GetServico(int CODIGO_SERVICO)
        {
            return await _databaseHelper.GetServico(CODIGO_SERVICO);
        }

        public async Task<TAB_SERVICOS> InsertServico(TAB_SERVICOS servico)
        {
            return await _databaseHelper.InsertServico(servico);
        }

        public async Task<bool> UpdateServico(TAB_SERVICOS servico)
        {
            return await _databaseHelper.UpdateServico(servico);
        }
    }
}
