/*
 * Declares one asynchronous insert that takes a TAB_SERVICOS_VENDIDOS and returns one.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.ServicosVendidos
{
    public interface IServicoVendidoRepository
    {
        Task<TAB_SERVICOS_VENDIDOS> InsertServicoVendido(TAB_SERVICOS_VENDIDOS servico);
    }
}
