/*
 * Reads update-related data (TAB_ATUALIZAR, TAB_PRECOS for an APLICATIVO string, TAB_VERSOES) and
 * the local time. Each method awaits the DatabaseHelper method of the same name and returns its
 * result unchanged.
 */
using aldeVio.Helpers;
using aldeVio.ModelsRelatorios;
using aldeVio.Models;
using System;
using System.Threading.Tasks;

namespace aldeVio.Services.AtualizandoServidor
{
    public class AtualizandoRepository : IAtualizandoRepository
    {
        /// <summary>
        /// Set once in the constructor, so every call on one instance shares this helper.
        /// </summary>
        DatabaseHelper _databaseHelper;

        public AtualizandoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }


        public async Task<TAB_ATUALIZAR> Get_Atualizando()
        {
            return await _databaseHelper.Get_Atualizando();
        }
        public async Task<TAB_PRECOS> GetPrecos(string APLICATIVO)
        {
            return await _databaseHelper.GetPrecos(APLICATIVO);
        }

        public async Task<TAB_VERSOES> GetVersoes()
        {
            return await _databaseHelper.GetVersoes();
        }

        public async Task<DateTime> PegaHoraLocal()
        {
            return await _databaseHelper.PegaHoraLocal();
        }
    }
}
