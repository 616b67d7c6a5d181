/*
 * Declares asynchronous payment calls. Sending a TAB_COBRANCA_ORENDA returns a RetornoCobranca,
 * and an MP_IDPAGAMENTO string is the input to both ORENDA_Estornar and ORENDA_Consulta.
 */
using aldeVio.ModelsOrendapay;
using System.Threading.Tasks;

namespace aldeVio.Services.OrendaPay
{
    
    public interface IOrendaPayRepository
    {
        Task<RetornoCobranca> ORENDA_EnviaPedido(TAB_COBRANCA_ORENDA value);

        Task<TAB_RETORNO_ESTORNO> ORENDA_Estornar(string MP_IDPAGAMENTO);

        Task<RetornoCobranca> ORENDA_Consulta(string MP_IDPAGAMENTO);
    }
    
    
}
