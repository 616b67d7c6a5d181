/*
 * Repository for TAB_OCORRENCIAS that awaits one DatabaseHelper call per method. GetOcorrencia
 * takes a whole TAB_OCORRENCIAS as its key, and UpdateOcorrencia returns the helper's
 * TAB_OCORRENCIAS rather than the bool that most update methods here return.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Ocorrencia
{
    public class OcorrenciaRepository : IOcorrenciaRepository
    {
        private DatabaseHelper _databaseHelper;

        public OcorrenciaRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<TAB_OCORRENCIAS> GetOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            return await _databaseHelper.GetOcorrencia(ocorrencia);
        }

        public async Task<TAB_OCORRENCIAS> InsertOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            return await _databaseHelper.InsertOcorrencia(ocorrencia);
        }

        public async Task<TAB_OCORRENCIAS> UpdateOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            return await _databaseHelper.UpdateOcorrencia(ocorrencia);
        }

        /// <summary>
        /// Parameterless, so the scope of the delete lies wholly in the helper.
        /// </summary>
        public async Task<bool> DeleteAllOcorrencia()
        {
            return await _databaseHelper.DeleteAllOcorrencia();
        }
    }
}
