/*
 * Forwards reads, inserts and deletes of TAB_ENTRADA_SERVICOS rows to DatabaseHelper.
 * GetEntradaServico returns a list for one ID_ENTRADA, so a single entry can have several service
 * rows.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.EntradaServicos
{
    public class EntradaServicoRepository : IEntradaServicoRepository
    {
        /// <summary>
        /// Set only in the constructor and never reassigned.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public EntradaServicoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }               

        public async Task<List<TAB_ENTRADA_SERVICOS>> GetEntradaServico(string ID_ENTRADA)
        {
            return await _databaseHelper.GetEntradaServico(ID_ENTRADA);
        }

        public async Task<TAB_ENTRADA_SERVICOS> InsertEntradaServico(TAB_ENTRADA_SERVICOS entrada_servico)
        {
            return await _databaseHelper.InsertEntradaServico(entrada_servico);
        }        

        public async Task<bool> DeleteEntradaServico(TAB_ENTRADA_SERVICOS serv)
        {
            return await _databaseHelper.DeleteEntradaServico(serv);
        }

        /// <summary>
        /// Takes no argument, so what it removes is decided entirely inside
        /// DatabaseHelper.DeleteAllServicoVendido. The bool comes straight back from the helper.
        /// </summary>
        public async Task<bool> DeleteAllServicoVendido()
        {
            return await _databaseHelper.DeleteAllServicoVendido();
        }
    }
}
