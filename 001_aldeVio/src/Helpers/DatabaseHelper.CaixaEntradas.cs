/*
 * Wraps server calls for TAB_CONVENIO_DEBITOS, TAB_CAIXA, TAB_ENTRADA and TAB_REVENDA data as
 * methods on the partial DatabaseHelper class. Each method first awaits
 * Verifica_Atualizando_Servidor, then builds the endpoint address through Nuvem.Url, serializes a
 * request object to JSON with local-time dates and posts it. Most requests are stamped with
 * App.AUTORIZADO.CPF_CNPJ as IDENTIFICADOR and App.LOJA_SELECIONADA as NUMERO_LOJA, so those App
 * values have to be set before any call. On a success status the response body is deserialized
 * into the return type; on any other status the method returns the value it started with. Network
 * and JSON errors reach the caller, except read and parse errors inside GetAllRevenda.
 */
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Xamarin.Essentials;
using static aldeVio.Utils.formatar_string;
using Plugin.Connectivity;
using Acr.UserDialogs;

namespace aldeVio.Helpers
{
    public partial class DatabaseHelper
    {
        /// <summary>
        /// Posts a debit record and returns the object the server sends back, or a fresh empty
        /// TAB_CONVENIO_DEBITOS when the status is not a success. The argument is changed in place
        /// (stamping and empty defaults), so the caller sees those changes after the call.
        /// </summary>
        public async Task<TAB_CONVENIO_DEBITOS> InsertConvenioDebito(TAB_CONVENIO_DEBITOS convdebito)
        {
           
                // Every method in this file awaits this call before it touches the network, so a
                // request is never built until it completes.
                await Verifica_Atualizando_Servidor().ConfigureAwait(true);
                string url = Nuvem.Url("http://parking-api.example/InsertConvenioDebito");
                // The stamping overwrites any IDENTIFICADOR or NUMERO_LOJA the caller already set,
                // so the record always goes out under the current App login and selected store.
                convdebito.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                convdebito.NUMERO_LOJA = App.LOJA_SELECIONADA;
                // Null or empty text fields are replaced with empty strings, so the JSON body
                // carries "" instead of null for these four properties.
                if (string.IsNullOrEmpty(convdebito.CPF_CNPJ_CODIGO_CONV)) { convdebito.CPF_CNPJ_CODIGO_CONV = ""; }
                if (string.IsNullOrEmpty(convdebito.NOME)) { convdebito.NOME = ""; }
                if (string.IsNullOrEmpty(convdebito.ID_TAB_ENTRADA)) { convdebito.ID_TAB_ENTRADA = ""; }
                if (string.IsNullOrEmpty(convdebito.PLACA)) { convdebito.PLACA = ""; }
                // RET starts as an empty instance, so a failed status returns an object with
                // default fields rather than null.
                TAB_CONVENIO_DEBITOS RET = new TAB_CONVENIO_DEBITOS();
                // DateTimeZoneHandling.Local makes Json.NET convert DateTime values to local time
                // as it writes them, and Formatting.Indented only adds whitespace; the same
                // settings are used by every request in this file.
                var content = new StringContent(JsonConvert.SerializeObject(convdebito, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
                // PostAsync throws on connection failures rather than returning a status, and
                // nothing here catches that, so the exception reaches the caller.
                var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                    RET = JsonConvert.DeserializeObject<TAB_CONVENIO_DEBITOS>(readTask);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return RET;
        }

        /// <summary>
        /// Sends a new TAB_CONVENIO_DEBITOS holding only IDENTIFICADOR, NUMERO_LOJA and the given
        /// CPF_CNPJ_CODIGO_CONV, and returns the bool the server answers; a failed status gives
        /// false, the same value as a false answer.
        /// </summary>
        public async Task<bool> DeleteAllConvenioDebito(string CPF_CNPJ_CONVENIO)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool RET = false;
            string url = Nuvem.Url("http://parking-api.example/DeleteAllConvenioDebito");
            var content = new StringContent(JsonConvert.SerializeObject(new TAB_CONVENIO_DEBITOS() { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA, CPF_CNPJ_CODIGO_CONV = CPF_CNPJ_CONVENIO }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            if (result.IsSuccessStatusCode)
            {
                var readTask = result.Content.ReadAsStringAsync();
                // Reading .Result blocks until the body string is available, and the string is
                // then parsed as a JSON boolean.
                RET = JsonConvert.DeserializeObject<bool>(readTask.Result);
            }
            else
            {
                var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Builds the same request as DeleteAllConvenioDebito but leaves CPF_CNPJ_CODIGO_CONV
        /// unset, so only the login and store identify what is sent. Returns the server's bool, or
        /// false on a failed status.
        /// </summary>
        public async Task<bool> ZeraAllConvenioDebito()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool RET = false;
            string url = Nuvem.Url("http://parking-api.example/ZeraAllConvenioDebito");
            var content = new StringContent(JsonConvert.SerializeObject(new TAB_CONVENIO_DEBITOS() { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            if (result.IsSuccessStatusCode)
            {
                var readTask = result.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<bool>(readTask.Result);
            }
            else
            {
                var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        ////////////////////////////////////////  CAIXA  //////////////////////////////

        public async Task<TAB_CAIXA> InsertCaixa(TAB_CAIXA caixa)
        {
            // InsertCaixa stamps login and store on the caller's TAB_CAIXA, fills defaults, posts
            // it and returns the server's TAB_CAIXA, or an empty one on a failed status.
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/InsertCaixa");
            caixa.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            caixa.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // Unlike the other text fields, a missing operator name is filled from
            // App.NOME_OPERADOR instead of an empty string.
            if (string.IsNullOrEmpty(caixa.NOME_OPERADOR)) { caixa.NOME_OPERADOR = App.NOME_OPERADOR; }
            if (string.IsNullOrEmpty(caixa.NOME_CARTAO)) { caixa.NOME_CARTAO = ""; }
            if (string.IsNullOrEmpty(caixa.COD_CONVENIO)) { caixa.COD_CONVENIO = ""; }
            if (string.IsNullOrEmpty(caixa.NOME_CONVENIO)) { caixa.NOME_CONVENIO = ""; }
            if (string.IsNullOrEmpty(caixa.NOME_SALA)) { caixa.NOME_SALA = ""; }
            if (string.IsNullOrEmpty(caixa.PLACA)) { caixa.PLACA = ""; }
            if (string.IsNullOrEmpty(caixa.MODELO_CARRO)) { caixa.MODELO_CARRO = ""; }
            if (string.IsNullOrEmpty(caixa.FABRICANTE_CARRO)) { caixa.FABRICANTE_CARRO = ""; }
            if (string.IsNullOrEmpty(caixa.COR_CARRO)) { caixa.COR_CARRO = ""; }
            if (string.IsNullOrEmpty(caixa.NOME_EVENTO)) { caixa.NOME_EVENTO = ""; }
            if (string.IsNullOrEmpty(caixa.NOME_TABELA)) { caixa.NOME_TABELA = ""; }
            if (string.IsNullOrEmpty(caixa.TAG_RF)) { caixa.TAG_RF = ""; }
            // Null photo arrays become empty arrays; Json.NET writes byte arrays as base64
            // strings, so an empty array goes out as "" rather than null.
            if (caixa.FOTO_1 == null) { caixa.FOTO_1 = Array.Empty<byte>(); }
            if (caixa.FOTO_2 == null) { caixa.FOTO_2 = Array.Empty<byte>(); }
            if (caixa.FOTO_3 == null) { caixa.FOTO_3 = Array.Empty<byte>(); }
            if (caixa.FOTO_4 == null) { caixa.FOTO_4 = Array.Empty<byte>();}
            if (string.IsNullOrEmpty(caixa.COD_AUTORIZACAO_CONECTCAR_SEMPARAR)) { caixa.COD_AUTORIZACAO_CONECTCAR_SEMPARAR = ""; }
            // Holds the result; stays a default TAB_CAIXA unless the status is a success.
            TAB_CAIXA RET = new TAB_CAIXA();
            var content = new StringContent(JsonConvert.SerializeObject(caixa, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    RET = JsonConvert.DeserializeObject<TAB_CAIXA>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Posts a PEDE_REL_CAIXA with only login and store set and returns the server's bool, or
        /// false on a failed status.
        /// </summary>
        public async Task<bool> DeleteAllCaixa()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool RET = false;
                string url = Nuvem.Url("http://parking-api.example/DeleteAllCaixa");
                var content = new StringContent(JsonConvert.SerializeObject(new PEDE_REL_CAIXA() { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<bool>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;
        }

        /// <summary>
        /// Asks the server for a count of TAB_ENTRADA rows for the current login and store. A
        /// failed status returns 0, which the caller cannot tell apart from a real count of zero.
        /// </summary>
        public async Task<int> GetCountAllEntrada()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/GetCountAllEntrada");
            int ESTACIONADOS = 0;
            // ORDENAR_PLACA is fixed at 0 here, while the list methods below take it from
            // App.PARAMETROS.
            var content = new StringContent(JsonConvert.SerializeObject(new PEDE_REL_CAIXA() { IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA, ORDENAR_PLACA = 0 }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            if (result.IsSuccessStatusCode)
            {
                var readTask = result.Content.ReadAsStringAsync();
                ESTACIONADOS = JsonConvert.DeserializeObject<int>(readTask.Result);
            }
            else
            {
                var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return ESTACIONADOS;
        }

        /// <summary>
        /// Requests one page of entries; OFFSET and FETCH are copied into SQL_OFFSET and SQL_FETCH
        /// unchanged, with no range check here, so negative or zero values go to the server as
        /// given. For example, OFFSET 40 and FETCH 20 are sent as SQL_OFFSET 40 and SQL_FETCH 20.
        /// </summary>
        public async Task<List<TAB_ENTRADA>> GetAllEntradaPaginada(int OFFSET, int FETCH)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/GetAllEntradaPaginada");
                // The empty list is what a failed status returns; a success body of the JSON
                // literal null would instead make the result null.
                List<TAB_ENTRADA> LstEntrada = new List<TAB_ENTRADA>();
                PEDE_REL_CAIXA PEDE = new PEDE_REL_CAIXA();
                PEDE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                PEDE.NUMERO_LOJA = App.LOJA_SELECIONADA;
                PEDE.SQL_FETCH = FETCH;
                PEDE.SQL_OFFSET = OFFSET;
                // Only the exact value 1 selects ORDENAR_PLACA = 1; a setting of 0, 2 or any other
                // number sends 0.
                if (App.PARAMETROS.ENTRADA_POR_PLACA == 1)
                {
                    PEDE.ORDENAR_PLACA = 1;
                }
                else
                {
                    PEDE.ORDENAR_PLACA = 0;
                }
                var content = new StringContent(JsonConvert.SerializeObject(PEDE, Formatting.Indented,
                    new JsonSerializerSettings
                    {
                        DateTimeZoneHandling = DateTimeZoneHandling.Local
                    }), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    LstEntrada = JsonConvert.DeserializeObject<List<TAB_ENTRADA>>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
                return LstEntrada;
        }
        /// <summary>
        /// Builds the same request as GetAllEntradaPaginada without SQL_OFFSET and SQL_FETCH, so
        /// the paging fields keep their defaults in the JSON body.
        /// </summary>
        public async Task<List<TAB_ENTRADA>> GetAllEntrada()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/GetAllEntrada");
            List<TAB_ENTRADA> LstEntrada = new List<TAB_ENTRADA>();
            PEDE_REL_CAIXA PEDE = new PEDE_REL_CAIXA();
            PEDE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            PEDE.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // Same mapping as in the paged method: ENTRADA_POR_PLACA 1 gives ORDENAR_PLACA 1,
            // anything else gives 0.
            if (App.PARAMETROS.ENTRADA_POR_PLACA == 1)
            {
                PEDE.ORDENAR_PLACA = 1;
            }
            else
            {
                PEDE.ORDENAR_PLACA = 0;
            }
            var content = new StringContent(JsonConvert.SerializeObject(PEDE, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    LstEntrada = JsonConvert.DeserializeObject<List<TAB_ENTRADA>>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return LstEntrada;
        }

        /// <summary>
        /// Fetches one entry by ID. No JSON body is sent, and login and store are not added, so the
        /// ID in the query string is the only input.
        /// </summary>
        public async Task<TAB_ENTRADA> GetEntrada(string ID)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            // The ID is appended to the address without escaping, so callers pass a value already
            // fit for a query string.
            string url = Nuvem.Url("http://parking-api.example/GetEntrada?ID=") + ID;
            TAB_ENTRADA LstEntrada = new TAB_ENTRADA();
            // A null content posts an empty body.
            var result = await client.PostAsync(url, null).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    LstEntrada = JsonConvert.DeserializeObject<TAB_ENTRADA>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
                return LstEntrada;
        }
        /// <summary>
        /// Looks up an entry by client document; unlike the other lookups, a failed status returns
        /// null instead of an empty object, so callers must check for null.
        /// </summary>
        public async Task<TAB_ENTRADA> GetEntradaCPFCNPJCLIENTE(string TEM_PEDIDO_DESTE_CPFCNPJ)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/GetEntradaCPFCNPJCLIENTE");
            TAB_ENTRADA ENTRADA = new TAB_ENTRADA();
            ENTRADA.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            ENTRADA.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // The argument goes out as given in CPF_CNPJ_CLIENTE; it is not passed through
            // retira_so_numericos here as it is in InsertEntrada.
            ENTRADA.CPF_CNPJ_CLIENTE = TEM_PEDIDO_DESTE_CPFCNPJ;
            // SEQUENCIAL_ENTRADA is sent as 0 in this lookup, while GetEntradaPlacaSequencial
            // sends the caller's value.
            ENTRADA.SEQUENCIAL_ENTRADA = 0;
            var content = new StringContent(JsonConvert.SerializeObject(ENTRADA, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    ENTRADA = JsonConvert.DeserializeObject<TAB_ENTRADA>(readTask.Result);
                }
                else
                {
                    // Setting null here is what separates this method's failure result from a
                    // default TAB_ENTRADA.
                    ENTRADA = null;
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return ENTRADA;
        }
        /// <summary>
        /// Looks up an entry by plate and sequence number under the current login and store,
        /// returning the server's record or the request object itself on a failed status, which
        /// still holds the stamped PLACA and SEQUENCIAL_ENTRADA.
        /// </summary>
        public async Task<TAB_ENTRADA> GetEntradaPlacaSequencial(string PLACA, int SEQUENCIAL)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/GetEntradaPlacaSequencial");
            TAB_ENTRADA ENTRADA = new TAB_ENTRADA();
            ENTRADA.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            ENTRADA.NUMERO_LOJA = App.LOJA_SELECIONADA;
            ENTRADA.PLACA = PLACA;
            ENTRADA.SEQUENCIAL_ENTRADA = SEQUENCIAL;
            var content = new StringContent(JsonConvert.SerializeObject(ENTRADA, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
                var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    // On success the request object is replaced by the deserialized reply.
                    ENTRADA = JsonConvert.DeserializeObject<TAB_ENTRADA>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return ENTRADA;
        }

        /// <summary>
        /// Retorna o registro de entrada
        /// </summary>
        /// <param name="entrada"></param>
        /// <returns></returns>
        public async Task<TAB_ENTRADA> InsertEntrada(TAB_ENTRADA entrada)
        {
            // InsertEntrada changes the caller's TAB_ENTRADA in place (stamping and defaults),
            // posts it and returns the stored record from the server, or an empty TAB_ENTRADA on a
            // failed status.
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string url = Nuvem.Url("http://parking-api.example/InsertEntrada");
            entrada.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            entrada.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // Every nullable text field gets an empty string and every null photo an empty array,
            // so the JSON body carries no null for any of them.
            if (string.IsNullOrEmpty(entrada.PLACA)) { entrada.PLACA = ""; }
            if (string.IsNullOrEmpty(entrada.NOME_TABELA)) { entrada.NOME_TABELA = ""; }
            if (string.IsNullOrEmpty(entrada.MODELO_CARRO)) { entrada.MODELO_CARRO = ""; }
            if (string.IsNullOrEmpty(entrada.FABRICANTE_CARRO)) { entrada.FABRICANTE_CARRO = ""; }
            if (string.IsNullOrEmpty(entrada.COR_CARRO)) { entrada.COR_CARRO = ""; }
            if (string.IsNullOrEmpty(entrada.NOME_SALA)) { entrada.NOME_SALA = ""; }
            if (string.IsNullOrEmpty(entrada.NOME_EVENTO)) { entrada.NOME_EVENTO = ""; }
            if (string.IsNullOrEmpty(entrada.CPF_CNPJ_MENSALISTA)) { entrada.CPF_CNPJ_MENSALISTA = ""; }
            if (string.IsNullOrEmpty(entrada.CPF_CNPJ_CLIENTE)) { entrada.CPF_CNPJ_CLIENTE = ""; }
            if (string.IsNullOrEmpty(entrada.TAG_RF)) { entrada.TAG_RF = ""; }
            if (string.IsNullOrEmpty(entrada.DECLARACAO_OBJETOS)) { entrada.DECLARACAO_OBJETOS = ""; }
            if (entrada.FOTO_1 == null) { entrada.FOTO_1 = Array.Empty<byte>(); }
            if (entrada.FOTO_2 == null) { entrada.FOTO_2 = Array.Empty<byte>(); }
            if (entrada.FOTO_3 == null) { entrada.FOTO_3 = Array.Empty<byte>(); }
            if (entrada.FOTO_4 == null) { entrada.FOTO_4 = Array.Empty<byte>(); }
            if (string.IsNullOrEmpty(entrada.CONECTCAR_NOME)) { entrada.CONECTCAR_NOME = ""; }
            if (string.IsNullOrEmpty(entrada.SEMPARAR_NOME)) { entrada.SEMPARAR_NOME = ""; }
            // This runs after the empty default above, so retira_so_numericos never receives null
            // for CPF_CNPJ_CLIENTE.
            entrada.CPF_CNPJ_CLIENTE = retira_so_numericos(entrada.CPF_CNPJ_CLIENTE);
            entrada.CPF_CNPJ_CLIENTE = retira_so_numericos(entrada.CPF_CNPJ_CLIENTE);
            // Stays a default TAB_ENTRADA unless the server replies with a success status.
            TAB_ENTRADA RET = new TAB_ENTRADA();
            var content = new StringContent(JsonConvert.SerializeObject(entrada, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    RET = JsonConvert.DeserializeObject<TAB_ENTRADA>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return RET;
        }

        /// <summary>
        /// Sends the entry exactly as the caller passes it, without stamping IDENTIFICADOR or
        /// NUMERO_LOJA as InsertEntrada does, so whatever those fields hold is what goes out.
        /// Returns the server's bool, or false on a failed status.
        /// </summary>
        public async Task<bool> DeleteEntrada(TAB_ENTRADA entrada)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool RET = false;
            string url = Nuvem.Url("http://parking-api.example/DeleteEntrada");
            var content = new StringContent(JsonConvert.SerializeObject(entrada, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    RET = JsonConvert.DeserializeObject<bool>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return RET;
        }

        /// <summary>
        /// Sends the given cpf in CPF_CNPJ with login and store and returns the count the server
        /// answers; a failed status returns 0.
        /// </summary>
        public async Task<int> Pega_Qtos_Carros_Mensalista_Estacionados(string cpf)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            int ESTACIONADOS = 0;
            string url = Nuvem.Url("http://parking-api.example/Pega_Qtos_Carros_Mensalista_Estacionados");
            var content = new StringContent(JsonConvert.SerializeObject(new PEDE_REL_CAIXA() { CPF_CNPJ=cpf, IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            if (result.IsSuccessStatusCode)
            {
                var readTask = result.Content.ReadAsStringAsync();
                ESTACIONADOS = JsonConvert.DeserializeObject<int>(readTask.Result);
            }
            else
            {
                var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return ESTACIONADOS;
        }
        /// <summary>
        /// Asks whether the plate is currently recorded as parked. A failed status returns false,
        /// the same as a "not parked" answer, and the plate is appended to the query string without
        /// escaping.
        /// </summary>
        public async Task<bool> VerificaEstacionado(string PLACA)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool Estacionou = false;
            string url = Nuvem.Url("http://parking-api.example/VerificaEstacionado?PLACA=")+PLACA;
                var result = await client.PostAsync(url, null).ConfigureAwait(true);
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    Estacionou = JsonConvert.DeserializeObject<bool>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            return Estacionou;
        }
        /// <summary>
        /// Sends COD_SALA with login and store and returns the server's count, or 0 on a failed
        /// status.
        /// </summary>
        public async Task<int> PegaQteCarrosNaSala(int COD_SALA)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            int ESTACIONADOS = 0;
            string url = Nuvem.Url("http://parking-api.example/PegaQteCarrosNaSala");
            var content = new StringContent(JsonConvert.SerializeObject(new PEDE_REL_CAIXA() {COD_SALA = COD_SALA, IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ, NUMERO_LOJA = App.LOJA_SELECIONADA }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            if (result.IsSuccessStatusCode)
            {
                var readTask = result.Content.ReadAsStringAsync();
                ESTACIONADOS = JsonConvert.DeserializeObject<int>(readTask.Result);
            }
            else
            {
                var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return ESTACIONADOS;
        }

        /// <summary>
        /// Fetches the TAB_REVENDA list with no login or store data in the request, and uses its
        /// own HttpClient instead of the shared client.
        /// </summary>
        public async Task<List<TAB_REVENDA>> GetAllRevenda()
        {
            await Verifica_Atualizando_Servidor();
            List<TAB_REVENDA> resultado = new List<TAB_REVENDA>();
            string url = Nuvem.Url("http://login-api.example/GetAllRevenda");
            // Serializing null yields the JSON text null, which becomes the whole request body.
            var content = new StringContent(JsonConvert.SerializeObject(null, Formatting.Indented,
            new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            }), Encoding.UTF8, "application/json");
            // This local variable hides the class-level client for the rest of the method, so the
            // call below does not use the shared instance.
            var client = new HttpClient();
            // The post happens before the try block, so a connection failure here still reaches
            // the caller.
            var result = await client.PostAsync(url, content).ConfigureAwait(true);
            // Only reading and parsing the reply are inside the try; if either throws, resultado
            // keeps the empty list created above.
            try
            { 
                if (result.IsSuccessStatusCode)
                {
                    var readTask = result.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<List<TAB_REVENDA>>(readTask.Result);
                }
                else
                {
                    var readTask = await result.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
                return resultado;

            }
            catch (Exception es)
            {
                es.ToString();
            }
            // Reached only after an exception in the try block, so the list returned here is the
            // empty list from the start of the method.
            return resultado;
        }

    }
}
