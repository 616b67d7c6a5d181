using aldeVio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace aldeVio.ModelTecnoSpeed
{
    /// <summary>
    /// Client of the NFS-e gateway (TecnoSpeed PlugNotas style), used by Emite_RPS_NFSE.
    /// POST {URL_NFSE} with a JSON array of one document: the prestador is the company record
    /// (App.CLIENTERPS), the tomador is the customer's CPF/CNPJ, servico carries the value.
    /// The reply is { documents: [ { id } ], message, protocol }. GET {URL_NFSE}/{id} answers an
    /// array of TECNO_PROCESSADO. Both send the header x-api-key with the token of the
    /// environment chosen in CLIENTERPS.PRODUCAO_TESTE (1 = production, else homologation).
    /// </summary>
    public class TecnoSpeedHelper
    {
        private static readonly HttpClient client = new HttpClient();

        private static readonly string URL_NFSE = aldeVio.Helpers.Nuvem.Url("https://nfse-gateway.example/nfse");

        public async Task<TECNO_RETORNO_CONSULTA_RPS> EnviarRPS(string CPF_CNPJ, decimal valor)
        {
            try
            {
                var CLI = App.CLIENTERPS;
                var documento = new
                {
                    idIntegracao = Guid.NewGuid().ToString("N"),
                    prestador = new
                    {
                        cpfCnpj = formatar_string.retira_so_numericos(CLI.CPF_CNPJ ?? ""),
                        inscricaoMunicipal = CLI.IM,
                        razaoSocial = CLI.NOME,
                        regimeTributario = CLI.REGIME_TRIBUTACAO,
                        regimeTributarioEspecial = CLI.REGIME_TRIBUTACAO_ESPECIAL,
                        incentivoFiscal = CLI.INCENTIVO_CULTURAL == 1,
                        endereco = new
                        {
                            logradouro = CLI.logradouro,
                            numero = CLI.numero,
                            complemento = CLI.complemento,
                            bairro = CLI.bairro,
                            codigoCidade = CLI.codigoCidade,
                            descricaoCidade = CLI.MUNICIPIO,
                            estado = CLI.estado,
                            cep = formatar_string.retira_so_numericos(CLI.cep ?? "")
                        }
                    },
                    tomador = new
                    {
                        cpfCnpj = formatar_string.retira_so_numericos(CPF_CNPJ ?? "")
                    },
                    servico = new[]
                    {
                        new
                        {
                            codigo = CLI.COD_SERVICO,
                            codigoTributacao = CLI.COD_TRIB_MUNICIPIO,
                            discriminacao = CLI.DESCRICAO_SERVICO,
                            cnae = CLI.CNAE,
                            iss = new { aliquota = CLI.IMPOSTO, retido = CLI.ISS_RETIDO == 1 },
                            valor = new { servico = valor }
                        }
                    }
                };

                var request = new HttpRequestMessage(HttpMethod.Post, URL_NFSE)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(new[] { documento }), Encoding.UTF8, "application/json")
                };
                request.Headers.Add("x-api-key", Token());

                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(true);
                string resposta = await response.Content.ReadAsStringAsync().ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<TECNO_RETORNO_CONSULTA_RPS>(resposta);
                }
                return new TECNO_RETORNO_CONSULTA_RPS { erro_webservice = TextoErro(resposta, response) };
            }
            catch (Exception e)
            {
                return new TECNO_RETORNO_CONSULTA_RPS { erro_webservice = e.Message };
            }
        }

        /// <summary>
        /// On failure the list holds one note with no id and the error in mensagem, so the caller
        /// takes its "no note" path (provisional receipt).
        /// </summary>
        public async Task<List<TECNO_PROCESSADO>> ConsultarRPS(string id)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, URL_NFSE + "/" + Uri.EscapeDataString(id));
                request.Headers.Add("x-api-key", Token());

                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(true);
                string resposta = await response.Content.ReadAsStringAsync().ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    var lista = JsonConvert.DeserializeObject<List<TECNO_PROCESSADO>>(resposta);
                    if (lista != null && lista.Count > 0)
                        return lista;
                    return new List<TECNO_PROCESSADO> { new TECNO_PROCESSADO { mensagem = "Nota não encontrada: " + id } };
                }
                return new List<TECNO_PROCESSADO> { new TECNO_PROCESSADO { mensagem = TextoErro(resposta, response) } };
            }
            catch (Exception e)
            {
                return new List<TECNO_PROCESSADO> { new TECNO_PROCESSADO { mensagem = e.Message } };
            }
        }

        private static string Token()
        {
            return App.CLIENTERPS.PRODUCAO_TESTE == 1 ? App.TOKEN_TECNOSPEED_PRODUCAO : App.TOKEN_TECNOSPEED_HOMOLOGACAO;
        }

        /// <summary>
        /// The gateway's error text: error.message, else message, else the body, else the status.
        /// </summary>
        private static string TextoErro(string resposta, HttpResponseMessage response)
        {
            try
            {
                var json = JToken.Parse(resposta) as JObject;
                var texto = (string)(json?["error"]?["message"] ?? json?["message"]);
                if (!string.IsNullOrEmpty(texto))
                    return texto;
            }
            catch (Exception)
            {
                // not JSON, or not that shape: the body itself is the text
            }
            return string.IsNullOrWhiteSpace(resposta) ? (int)response.StatusCode + " " + response.ReasonPhrase : resposta;
        }
    }
}
