/*
 * Offers only insertion of TAB_SERVICOS_VENDIDOS rows, awaiting
 * DatabaseHelper.InsertServicoVendido and returning its record. This is the same row type that
 * Monta_Servicos_Vendidos builds its report from.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.ServicosVendidos
{
    public class ServicoVendidoRepository : IServicoVendidoRepository
    {
        private DatabaseHelper _databaseHelper;

        public ServicoVendidoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_SERVICOS_VENDIDOS> InsertServicoVendido(TAB_SERVICOS_VENDIDOS servico)
        {
            return await _databaseHelper.InsertServicoVendido(servico);
        }
    }
}
