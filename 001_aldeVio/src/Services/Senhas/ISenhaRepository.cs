/*
 * Declares asynchronous access to TAB_SENHAS. GetAllSenha returns a single record, and
 * CriaPadraoSenha builds a default record.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Senhas
{
    public interface ISenhaRepository
    {
        Task<bool> DeleteSenha(TAB_SENHAS ID);

        Task<TAB_SENHAS> GetAllSenha();

        Task<TAB_SENHAS> InsertSenha(TAB_SENHAS senha);

        Task<bool> UpdateSenha(TAB_SENHAS senha);

        Task<TAB_SENHAS> CriaPadraoSenha();
    }
}
