/*
 * Client-side calls that read and write TAB_SEQUENCIAL, TAB_OCORRENCIAS, TAB_ENTRADA_SERVICOS,
 * TAB_RPS, TAB_SERVICOS_VENDIDOS, TAB_CONVENIO_PAGO and TAB_CONVENIO_DEBITOS records through a
 * remote JSON API, each as an HTTP POST. Each method that posts first awaits
 * Verifica_Atualizando_Servidor, builds its address through Nuvem.Url, serializes a request object
 * with Newtonsoft.Json using the same settings, and sends it on the class's client field. Most
 * methods either stamp the caller's object or build a request object with App.AUTORIZADO.CPF_CNPJ
 * and App.LOJA_SELECIONADA, so the request carries the authorized identifier and the selected
 * store. A success status makes the method deserialize the response body into its return type. Any
 * other status leaves a fallback value, which is an empty object, an empty list, false, the
 * request object or the caller's own object, so a failed call and an empty answer look alike to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using aldeVio.Models;
using System.Net.Http.Headers;

namespace aldeVio.Helpers
{
    public partial class DatabaseHelper
    {
        /// <summary>
        /// Fetches the counter row for the current identifier and store. The request is a fresh
        /// TAB_SEQUENCIAL that carries only those two keys. On a success status the server's row
        /// replaces it; otherwise that key-only request object is itself what the caller gets back.
        /// </summary>
        public async Task<TAB_SEQUENCIAL> GetAllSequencial()
        {
            // Awaited before any request is built, here and in every other method in this file
            // that posts. The request is sent only after this call completes.
            await Verifica_Atualizando_Servidor();

            // The endpoint address is passed through Nuvem.Url before use, and every method below
            // repeats this pattern.
            string URI = Nuvem.Url("https://invoice-api.example/GetAllSequencial");
            TAB_SEQUENCIAL SEQ = new TAB_SEQUENCIAL();

            SEQ.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            SEQ.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // DateTimeZoneHandling.Unspecified makes Newtonsoft treat DateTime values as
            // unspecified kind, so dates are written without a UTC or local marker; Indented only
            // adds whitespace. Every method uses these same settings, so changing them in one
            // place would make that endpoint's dates differ from the rest.
            string JSON = JsonConvert.SerializeObject(SEQ, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            // The JSON is sent as a UTF-8 body labelled application/json, which is the content
            // every body-carrying post in this file uses.
            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            // ConfigureAwait(true) resumes after the post on the captured synchronization context,
            // and each post in this file makes the same choice.
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                // .Result waits for the body text started on the line above. The text must be a
                // JSON TAB_SEQUENCIAL, and a body of the JSON literal null would leave SEQ null.
                SEQ = JsonConvert.DeserializeObject<TAB_SEQUENCIAL>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return SEQ;
        }

        /// <summary>
        /// Sends a counter row for insertion and returns the server's answer. The caller's object
        /// is changed in place: IDENTIFICADOR and NUMERO_LOJA are overwritten with the current
        /// identifier and store, whatever they held before the call.
        /// </summary>
        public async Task<TAB_SEQUENCIAL> InsertSequencial(TAB_SEQUENCIAL sequencial)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertSequencial");

            sequencial.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            sequencial.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Stays an empty TAB_SEQUENCIAL unless the status is a success, so a failed insert
            // returns a blank row rather than the input.
            var RET = new TAB_SEQUENCIAL();

            string JSON = JsonConvert.SerializeObject(sequencial, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_SEQUENCIAL>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return RET;

        }

        /// <summary>
        /// Posts a counter row for update and returns the server's boolean answer, or false on a
        /// non-success status. Unlike InsertSequencial, this method does not stamp IDENTIFICADOR or
        /// NUMERO_LOJA, so the row must already carry them, for example a row obtained from
        /// GetAllSequencial.
        /// </summary>
        public async Task<bool> UpdateSequencial(TAB_SEQUENCIAL sequencial)
        {
            await Verifica_Atualizando_Servidor();

            var result = false;

            string URI = Nuvem.Url("https://invoice-api.example/UpdateSequencial");

            string JSON = JsonConvert.SerializeObject(sequencial, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                // The body must be a JSON boolean literal such as true or false for this to
                // deserialize into bool.
                result = JsonConvert.DeserializeObject<bool>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;

        }

        /// <summary>
        /// Builds a default counter row and inserts it through InsertSequencial. That call stamps
        /// the keys again and awaits Verifica_Atualizando_Servidor, so this method performs no
        /// server check of its own. The result is the server's inserted row, or an empty row if the
        /// insert's status is not a success.
        /// </summary>
        public async Task<TAB_SEQUENCIAL> CriaPadraoSequencial()
        {
            TAB_SEQUENCIAL SEQ = new TAB_SEQUENCIAL();

            SEQ.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            SEQ.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // Starting values: INX, SEQUENCIAL, SEQUENCIAL_ABERTURA, SEQUENCIAL_FUNDO,
            // SEQUENCIAL_RELATORIOS, SEQUENCIAL_RPS, SEQUENCIAL_RZ and SEQUENCIAL_SANGRIA start at
            // 1, while the EXTRA fields assigned here and SEQUENCIAL_ZERA_TOTAL start at 0.
            SEQ.INX = 1;
            SEQ.SEQUENCIAL = 1;
            SEQ.SEQUENCIAL_ABERTURA = 1;
            SEQ.SEQUENCIAL_EXTRA_1 = 0;
            SEQ.SEQUENCIAL_EXTRA_1 = 0;
            SEQ.SEQUENCIAL_EXTRA_3 = 0;
            SEQ.SEQUENCIAL_ZERA_TOTAL = 0;
            SEQ.SEQUENCIAL_FUNDO = 1;
            SEQ.SEQUENCIAL_RELATORIOS = 1;
            SEQ.SEQUENCIAL_RPS = 1;
            SEQ.SEQUENCIAL_RZ = 1;
            SEQ.SEQUENCIAL_SANGRIA = 1;
            // New rows get the literal "E" as SERIE_RPS.
            SEQ.SERIE_RPS = "E";

            return await InsertSequencial(SEQ);
        }

        /// <summary>
        /// Looks up one occurrence by posting the caller's object as the filter. The object is sent
        /// exactly as given, with no identifier or store stamping, so the caller must fill whatever
        /// keys the lookup needs. Returns the server's record, or an empty TAB_OCORRENCIAS on a
        /// non-success status.
        /// </summary>
        public async Task<TAB_OCORRENCIAS> GetOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/GetOcorrencia");
            var RET = new TAB_OCORRENCIAS();

            string JSON = JsonConvert.SerializeObject(ocorrencia, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_OCORRENCIAS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Inserts an occurrence after overwriting its IDENTIFICADOR and NUMERO_LOJA in place with
        /// the current values. Returns the server's record, or an empty TAB_OCORRENCIAS if the
        /// status is not a success.
        /// </summary>
        public async Task<TAB_OCORRENCIAS> InsertOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertOcorrencia");

            ocorrencia.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            ocorrencia.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var RET = new TAB_OCORRENCIAS();

            string JSON = JsonConvert.SerializeObject(ocorrencia, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_OCORRENCIAS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Posts an occurrence for update without stamping its keys. On success the server's record
        /// is returned. On any other status the caller's own object comes back unchanged, not an
        /// empty one.
        /// </summary>
        public async Task<TAB_OCORRENCIAS> UpdateOcorrencia(TAB_OCORRENCIAS ocorrencia)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/UpdateOcorrencia");
            var RET = new TAB_OCORRENCIAS();

            string JSON = JsonConvert.SerializeObject(ocorrencia, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                // Reassigns only the local parameter; the caller's reference still points at the
                // object it passed in.
                ocorrencia = JsonConvert.DeserializeObject<TAB_OCORRENCIAS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return ocorrencia;
        }

        /// <summary>
        /// Asks the server to delete all occurrences for the current identifier and store. The
        /// request is a TAB_OCORRENCIAS that carries only those two keys. Returns the server's
        /// boolean, or false on a non-success status.
        /// </summary>
        public async Task<bool> DeleteAllOcorrencia()
        {
            await Verifica_Atualizando_Servidor();

            var result = false;
            string URI = Nuvem.Url("https://invoice-api.example/DeleteAllOcorrencia");

            string JSON = JsonConvert.SerializeObject(new TAB_OCORRENCIAS { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<bool>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;

        }

        /// <summary>
        /// Reads the service entries for the given Id. Unlike the other methods, it posts no body
        /// and carries Id in the query string instead.
        /// </summary>
        public async Task<List<TAB_ENTRADA_SERVICOS>> GetEntradaServico(string Id)
        {
            await Verifica_Atualizando_Servidor();

            // Id is concatenated after Nuvem.Url returns, so it does not pass through that call
            // and is appended with no escaping in this code. For example, Id "15" gives the
            // returned address followed by 15.
            string URI = Nuvem.Url("https://invoice-api.example/GetEntradaServico?Id=") + Id;

            List<TAB_ENTRADA_SERVICOS> LstServ = new List<TAB_ENTRADA_SERVICOS>();

            // A null content means the POST goes out with no body, so the server receives only the
            // address and its query string.
            HttpResponseMessage response = await client.PostAsync(URI, null).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                // On success the server's list replaces the empty one made above; otherwise that
                // empty list is returned.
                LstServ = JsonConvert.DeserializeObject<List<TAB_ENTRADA_SERVICOS>>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return LstServ;
        }

        /// <summary>
        /// Inserts a service entry after stamping its identifier and store in place on the caller's
        /// object.
        /// </summary>
        public async Task<TAB_ENTRADA_SERVICOS> InsertEntradaServico(TAB_ENTRADA_SERVICOS entradaservico)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertEntradaServico");

            entradaservico.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            entradaservico.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Null or empty ID_TAB_ENTRADA and DESCRICAO_SERVICO are set to an empty string, so
            // the JSON carries "" for them instead of null.
            if (string.IsNullOrEmpty(entradaservico.ID_TAB_ENTRADA))
            {
                entradaservico.ID_TAB_ENTRADA = "";
            }

            if (string.IsNullOrEmpty(entradaservico.DESCRICAO_SERVICO))
            {
                entradaservico.DESCRICAO_SERVICO = "";
            }

            // Returned unchanged as an empty entry when the status is not a success.
            var RET = new TAB_ENTRADA_SERVICOS();

            string JSON = JsonConvert.SerializeObject(entradaservico, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_ENTRADA_SERVICOS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Posts the given service entry for deletion exactly as the caller built it, without
        /// stamping keys. Returns the server's boolean, or false on failure.
        /// </summary>
        public async Task<bool> DeleteEntradaServico(TAB_ENTRADA_SERVICOS value)
        {
            await Verifica_Atualizando_Servidor();

            var result = false;
            string URI = Nuvem.Url("https://invoice-api.example/DeleteEntradaServico");

            string JSON = JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<bool>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }
        /// <summary>
        /// Inserts an RPS record. After its identifier and store are stamped in place, each of
        /// SERIE, CPF_CNPJ, NOME, END, AUTORIZACAO, LINK_PDF and LINK_XML that is null becomes an
        /// empty string, so the JSON never carries null for these fields. The caller's object keeps
        /// these changes. Returns the server's record, or an empty TAB_RPS on a non-success status.
        /// </summary>
        public async Task<TAB_RPS> InsertRPS(TAB_RPS rps)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertRPS");

            rps.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            rps.NUMERO_LOJA = App.LOJA_SELECIONADA;

            if (string.IsNullOrEmpty(rps.SERIE))
            {
                rps.SERIE = "";
            }

            if (string.IsNullOrEmpty(rps.CPF_CNPJ))
            {
                rps.CPF_CNPJ = "";
            }

            if (string.IsNullOrEmpty(rps.NOME))
            {
                rps.NOME = "";
            }

            if (string.IsNullOrEmpty(rps.END))
            {
                rps.END = "";
            }

            if (string.IsNullOrEmpty(rps.AUTORIZACAO))
            {
                rps.AUTORIZACAO = "";
            }

            if (string.IsNullOrEmpty(rps.LINK_PDF))
            {
                rps.LINK_PDF = "";
            }

            if (string.IsNullOrEmpty(rps.LINK_XML))
            {
                rps.LINK_XML = "";
            }

            var RET = new TAB_RPS();

            string JSON = JsonConvert.SerializeObject(rps, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_RPS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }
        /// <summary>
        /// Inserts a sold service after stamping its keys in place and turning a null or empty
        /// DESCRICAO_SERVICO into an empty string. Returns the server's record, or an empty
        /// TAB_SERVICOS_VENDIDOS on failure.
        /// </summary>
        public async Task<TAB_SERVICOS_VENDIDOS> InsertServicoVendido(TAB_SERVICOS_VENDIDOS servvendido)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertServicoVendido");

            servvendido.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            servvendido.NUMERO_LOJA = App.LOJA_SELECIONADA;

            if (string.IsNullOrEmpty(servvendido.DESCRICAO_SERVICO))
            {
                servvendido.DESCRICAO_SERVICO = "";
            }

            var RET = new TAB_SERVICOS_VENDIDOS();

            string JSON = JsonConvert.SerializeObject(servvendido, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                RET = JsonConvert.DeserializeObject<TAB_SERVICOS_VENDIDOS>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Deletes all sold services for the current identifier and store, using a key-only
        /// TAB_SERVICOS_VENDIDOS as the body. Returns the server's boolean, or false on a
        /// non-success status.
        /// </summary>
        public async Task<bool> DeleteAllServicoVendido()
        {
            await Verifica_Atualizando_Servidor();

            var result = false;
            string URI = Nuvem.Url("https://invoice-api.example/DeleteAllServicoVendido");

            string JSON = JsonConvert.SerializeObject(new TAB_SERVICOS_VENDIDOS { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<bool>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;

        }

        /// <summary>
        /// Fetches the TAB_CONVENIO_PAGO rows for the current identifier and store, sending a
        /// key-only object as the filter. Returns the server's list, or an empty list on a
        /// non-success status.
        /// </summary>
        public async Task<List<TAB_CONVENIO_PAGO>> GetAllConvenioPago()
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/GetAllConvenioPago");

            var LstConvPago = new List<TAB_CONVENIO_PAGO>();

            // The bare Formatting name resolves through the Newtonsoft.Json using, so it is the
            // same setting as the fully qualified form used elsewhere.
            string JSON = JsonConvert.SerializeObject(new TAB_CONVENIO_PAGO { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                LstConvPago = JsonConvert.DeserializeObject<List<TAB_CONVENIO_PAGO>>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return LstConvPago;
        }

        /// <summary>
        /// Inserts a TAB_CONVENIO_PAGO after stamping its keys in place on the caller's object.
        /// </summary>
        public async Task<TAB_CONVENIO_PAGO> InsertConvenioPago(TAB_CONVENIO_PAGO convpago)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/InsertConvenioPago");

            convpago.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            convpago.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // CPF_CNPJ_CONVENIO and NOME fall back to empty strings. An empty NOME_OPERADOR
            // instead falls back to App.NOME_OPERADOR, so a row without an operator name is sent
            // under the operator the app currently holds.
            if (string.IsNullOrEmpty(convpago.CPF_CNPJ_CONVENIO))
            {
                convpago.CPF_CNPJ_CONVENIO = "";
            }

            if (string.IsNullOrEmpty(convpago.NOME))
            {
                convpago.NOME = "";
            }

            if (string.IsNullOrEmpty(convpago.NOME_OPERADOR))
            {
                convpago.NOME_OPERADOR = App.NOME_OPERADOR;
            }

            string JSON = JsonConvert.SerializeObject(convpago, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                // Unlike the other insert methods, this result reuses the parameter. On a
                // non-success status the caller therefore gets back its own stamped and filled-in
                // object, not an empty one.
                convpago = JsonConvert.DeserializeObject<TAB_CONVENIO_PAGO>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return convpago;
        }

        /// <summary>
        /// Posts the caller's object exactly as passed, with no stamping of identifier or store, so
        /// the caller decides which rows the request names. Returns the server's boolean, or false
        /// on failure.
        /// </summary>
        public async Task<bool> DeleteAllConvenioPago(TAB_CONVENIO_PAGO convpago)
        {
            await Verifica_Atualizando_Servidor();

            var result = false;
            string URI = Nuvem.Url("https://invoice-api.example/DeleteAllConvenioPago");

            string JSON = JsonConvert.SerializeObject(convpago, Newtonsoft.Json.Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                result = JsonConvert.DeserializeObject<bool>(contentResult.Result);
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;

        }
        /// <summary>
        /// Lists TAB_CONVENIO_DEBITOS rows. CPF_CNPJ_CODIGO_CONV is sent in the CPF_CNPJ field of a
        /// PEDE_REL_CAIXA request, together with the current identifier and store. Returns a list
        /// sorted by NOME, or an empty list on a non-success status.
        /// </summary>
        public async Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebitoCPFCNPJ(string CPF_CNPJ_CODIGO_CONV)
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/GetAllConvenioDebitoCPFCNPJ");
            var LstConvDeb = new List<TAB_CONVENIO_DEBITOS>();

            string JSON = JsonConvert.SerializeObject(new PEDE_REL_CAIXA { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA, CPF_CNPJ = CPF_CNPJ_CODIGO_CONV }, Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                LstConvDeb = JsonConvert.DeserializeObject<List<TAB_CONVENIO_DEBITOS>>(contentResult.Result);
                // Sorted ascending by NOME on the client. OrderBy is stable, so rows with an equal
                // NOME keep the order the server sent, and ToList builds a new list to return.
                LstConvDeb = LstConvDeb.OrderBy(s => s.NOME).ToList();
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return LstConvDeb;
        }
        /// <summary>
        /// Does the same as GetAllConvenioDebitoCPFCNPJ without the CPF_CNPJ value. It sends a
        /// key-only TAB_CONVENIO_DEBITOS as the body and sorts the result by NOME in the same
        /// stable way.
        /// </summary>
        public async Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebito()
        {
            await Verifica_Atualizando_Servidor();

            string URI = Nuvem.Url("https://invoice-api.example/GetAllConvenioDebito");
            var LstConvDeb = new List<TAB_CONVENIO_DEBITOS>();

            string JSON = JsonConvert.SerializeObject(new TAB_CONVENIO_DEBITOS { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                              new JsonSerializerSettings
                              {
                                  DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                              });

            var content = new StringContent(JSON, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(URI, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                var contentResult = response.Content.ReadAsStringAsync();

                LstConvDeb = JsonConvert.DeserializeObject<List<TAB_CONVENIO_DEBITOS>>(contentResult.Result);
                LstConvDeb = LstConvDeb.OrderBy(s => s.NOME).ToList();
            }
            else
            {
                var contentResult = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            // Holds the server's sorted rows after a success; after any other status it is the
            // empty list created above.
            return LstConvDeb;
        }
    }
}
