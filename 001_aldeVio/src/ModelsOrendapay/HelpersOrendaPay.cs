/*
 * Wraps three HTTP calls to the charge gateway: creating a charge by POSTing it as JSON, refunding
 * by POSTing to the charge's estorno path, and querying by GET. All three share one static
 * HttpClient, build the address through Nuvem.Url, and turn a success body into the result type
 * with Json.NET. A non-success status or an exception during the request leaves the result null,
 * so a caller cannot tell an error reply from a failed connection.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using aldeVio.Helpers;
using Newtonsoft.Json;

namespace aldeVio.ModelsOrendapay
{
    /// <summary>
    /// Calls of the OrendaPay payment gateway (subscription charges). Each call answers null when
    /// the gateway gives a failed status or cannot be reached.
    /// </summary>
    public class HelpersOrendaPay
    {
        /// <summary>
        /// One static client is shared by every instance and call, so connections are reused
        /// instead of opened per request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Sends a new charge. The answer carries the gateway's MP_IDPAGAMENTO and its status.
        /// </summary>
        public async Task<RetornoCobranca> ORENDA_EnviaPedido(TAB_COBRANCA_ORENDA COBRANCA)
        {
            var operation = Nuvem.Url("https://orendapay.example/cobranca");

            RetornoCobranca RESP = null;

            // Serialising happens before the try block, so an error here reaches the caller rather
            // than becoming a null result.
            var content = new StringContent(JsonConvert.SerializeObject(COBRANCA), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    RESP = JsonConvert.DeserializeObject<RetornoCobranca>(await response.Content.ReadAsStringAsync().ConfigureAwait(true));
                }
            }
            catch (Exception w)
            {
                w.ToString();
            }

            return RESP;
        }

        public async Task<TAB_RETORNO_ESTORNO> ORENDA_Estornar(string MP_IDPAGAMENTO)
        {
            // A null id becomes an empty segment, and escaping keeps characters such as '/' or '?'
            // inside the id from changing the path.
            var operation = Nuvem.Url("https://orendapay.example/cobranca/") + Uri.EscapeDataString(MP_IDPAGAMENTO ?? string.Empty) + "/estorno";

            TAB_RETORNO_ESTORNO RESP = null;

            try
            {
                // The refund POST carries no body; the id in the address is all the gateway
                // receives.
                HttpResponseMessage response = await client.PostAsync(operation, null).ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    RESP = JsonConvert.DeserializeObject<TAB_RETORNO_ESTORNO>(await response.Content.ReadAsStringAsync().ConfigureAwait(true));
                }
            }
            catch (Exception w)
            {
                w.ToString();
            }

            return RESP;
        }

        public async Task<RetornoCobranca> ORENDA_Consulta(string MP_IDPAGAMENTO)
        {
            var operation = Nuvem.Url("https://orendapay.example/cobranca/") + Uri.EscapeDataString(MP_IDPAGAMENTO ?? string.Empty);

            RetornoCobranca RESP = null;

            try
            {
                HttpResponseMessage response = await client.GetAsync(operation).ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    RESP = JsonConvert.DeserializeObject<RetornoCobranca>(await response.Content.ReadAsStringAsync().ConfigureAwait(true));
                }
            }
            catch (Exception w)
            {
                w.ToString();
            }

            return RESP;
        }
    }
}
