/*
 * Declares an internal asynchronous contract for TAB_OCORRENCIAS. Insert, get and update each take
 * and return a record, and a bulk delete reports a bool.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Ocorrencia
{
    interface IOcorrenciaRepository
    {
        Task<TAB_OCORRENCIAS> InsertOcorrencia(TAB_OCORRENCIAS ocorrencia);

        Task<TAB_OCORRENCIAS> GetOcorrencia(TAB_OCORRENCIAS ocorrencia);

        Task<TAB_OCORRENCIAS> UpdateOcorrencia(TAB_OCORRENCIAS ocorrencia);

        Task<bool> DeleteAllOcorrencia();
    }
}
