/*
 * Declares asynchronous access to a single TAB_SEQUENCIAL record: get, insert, update and create a
 * default. No delete is declared.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Sequencial
{
    public interface ISequencialRepository
    {
        Task<TAB_SEQUENCIAL> GetAllSequencial();

        Task<TAB_SEQUENCIAL> InsertSequencial(TAB_SEQUENCIAL SQ);

        Task<bool> UpdateSequencial(TAB_SEQUENCIAL SQ);

        Task<TAB_SEQUENCIAL> CriaPadraoSequencial();
    }
}
