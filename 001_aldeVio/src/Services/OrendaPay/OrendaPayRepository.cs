/*
 * Internal wrapper, visible only within its assembly, that forwards three calls to
 * HelpersOrendaPay. One sends a TAB_COBRANCA_ORENDA, and the other two reverse or query using an
 * MP_IDPAGAMENTO string.
 */
using aldeVio.Helpers;
using aldeVio.ModelsOrendapay;
using System.Threading.Tasks;

namespace aldeVio.Services.OrendaPay
{
    internal class OrendaPayRepository : IOrendaPayRepository
    {
        /// <summary>
        /// Unlike the other repositories, this holds HelpersOrendaPay rather than DatabaseHelper.
        /// Both the send and the query calls return RetornoCobranca.
        /// </summary>
        private HelpersOrendaPay _helpersOrendaPay;

        public OrendaPayRepository()
        {
            _helpersOrendaPay = new HelpersOrendaPay();
        }

        public async Task<RetornoCobranca> ORENDA_EnviaPedido(TAB_COBRANCA_ORENDA value)
        {
            return await _helpersOrendaPay.ORENDA_EnviaPedido(value);
        }

        public async Task<TAB_RETORNO_ESTORNO> ORENDA_Estornar(string MP_IDPAGAMENTO)
        {
            return await _helpersOrendaPay.ORENDA_Estornar(MP_IDPAGAMENTO);
        }

        public async Task<RetornoCobranca> ORENDA_Consulta(string MP_IDPAGAMENTO)
        {
            return await _helpersOrendaPay.ORENDA_Consulta(MP_IDPAGAMENTO);
        }

    }
}
