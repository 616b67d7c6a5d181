/*
 * Declares asynchronous storage for TAB_SERVICOS records.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Servicos
{
    public interface IServicoRepository
    {
        /// <summary>
        /// Takes the whole record, while GetServico takes an int CODIGO_SERVICO.
        /// </summary>
        Task<bool> DeleteServico(TAB_SERVICOS SERVICO);

        Task<List<TAB_SERVICOS>> GetAllServico();

        Task<TAB_SERVICOS> GetServico(int CODIGO_SERVICO);

        Task<TAB_SERVICOS> InsertServico(TAB_SERVICOS servico);

        Task<bool> UpdateServico(TAB_SERVICOS servico);
    }
}
