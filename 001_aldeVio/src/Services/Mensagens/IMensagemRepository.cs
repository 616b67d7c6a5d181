/*
 * Declares asynchronous access to TAB_MSG. GetAllMensagem returns a single record rather than a
 * list, and CriaPadraoMSG builds a default record.
 */
using aldeVio.Models;
using System.Threading.Tasks;

namespace aldeVio.Services.Mensagens
{
    public interface IMensagemRepository
    {
        Task<bool> DeleteMensagem(TAB_MSG ID);

        Task<TAB_MSG> GetAllMensagem();

        Task<TAB_MSG> InsertMensagem(TAB_MSG parametro);

        Task<bool> UpdateMensagem(TAB_MSG parametro);

        Task<TAB_MSG> CriaPadraoMSG();
    }
}
