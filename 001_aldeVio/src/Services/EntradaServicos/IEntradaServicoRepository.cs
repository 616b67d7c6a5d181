/*
 * Declares asynchronous storage for TAB_ENTRADA_SERVICOS: a list fetched by an ID_ENTRADA string,
 * single inserts and deletes, and a bulk DeleteAllServicoVendido that returns a bool.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.EntradaServicos
{
    public interface IEntradaServicoRepository
    {
        Task<List<TAB_ENTRADA_SERVICOS>> GetEntradaServico(string ID_ENTRADA);

        Task<TAB_ENTRADA_SERVICOS> InsertEntradaServico(TAB_ENTRADA_SERVICOS entrada_servico);

        Task<bool> DeleteEntradaServico(TAB_ENTRADA_SERVICOS entradaservico);

        Task<bool> DeleteAllServicoVendido();
    }
}
