/*
 * Wraps a remote HTTP service with create, read, update and delete calls for four record kinds:
 * TAB_CARTOES, TAB_OPERADORES, TAB_SERVICOS and TAB_PARAMETROS. Every method first awaits
 * Verifica_Atualizando_Servidor. It then serializes a request object to indented JSON with local
 * time-zone handling and POSTs it through the shared client field to baseAddress plus an action
 * name. The reply is deserialized only on a success status. The fetch and insert calls stamp the
 * request with the authorized CPF_CNPJ and the selected store from App, while delete and update
 * send the caller's object unchanged. An HTTP error status never throws; the method returns a
 * default value instead, and exceptions raised by PostAsync are not caught.
 */
using aldeVio.Models;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace aldeVio.Helpers
{
    public partial class DatabaseHelper
    {
        /// <summary>
        /// Computed once, when the class is first used. Each method appends a slash and its action
        /// name to it, so changing this value redirects every call in this file.
        /// </summary>
        static readonly string baseAddress = Nuvem.Url("http://nfse-service.example");

        /// <summary>
        /// Asks the server for all cards of the authorized identifier and selected store, sending
        /// only those two keys on an otherwise empty TAB_CARTOES. On an error status the empty list
        /// created below is returned, so a caller cannot tell a failure from a store with no cards.
        /// A success body of JSON null yields null instead of a list.
        /// </summary>
        public async Task<List<TAB_CARTOES>> GetAllCartao()
        {
            // Awaited before the request is built, so whatever it waits for or checks is finished
            // before the POST starts.
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetAllCartao";
            TAB_CARTOES cartao = new TAB_CARTOES();

            List<TAB_CARTOES> LstCartao = new List<TAB_CARTOES>();

            // These two fields scope the server's query to one identifier and one store. If
            // App.AUTORIZADO is null, this line throws a NullReferenceException before any request
            // is sent.
            cartao.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            cartao.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Indented formatting only adds whitespace. DateTimeZoneHandling.Local converts UTC
            // DateTime values to local time before they are written, so dates are sent with the
            // device's offset. The same settings are used by every call here.
            var content = new StringContent(JsonConvert.SerializeObject(cartao, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            // Network failures and timeouts surface as exceptions from this await because nothing
            // in the method catches them.
            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                // The read is started without await, and its Result is taken on the next line.
                // That blocks the calling thread until the whole body has been read.
                var responseBody = response.Content.ReadAsStringAsync();
                LstCartao = JsonConvert.DeserializeObject<List<TAB_CARTOES>>(responseBody.Result);
            }
            else
            {
                // The error body is read and then dropped, so control falls through to return the
                // empty list.
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return LstCartao;
        }

        /// <summary>
        /// Fetches one card by COD_CARTAO within the current identifier and store. On an error
        /// status it returns the request object itself, which holds just the three key fields. A
        /// caller that only checks for null will therefore treat a failed lookup as a found card
        /// with blank data.
        /// </summary>
        public async Task<TAB_CARTOES> GetCartao(int COD_CARTAO)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetCartao";
            TAB_CARTOES CARTAO = new TAB_CARTOES();
            CARTAO.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CARTAO.NUMERO_LOJA = App.LOJA_SELECIONADA;
            CARTAO.COD_CARTAO = COD_CARTAO;

            var content = new StringContent(JsonConvert.SerializeObject(CARTAO, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // Replaces the request object with the server's reply. A success body of JSON null
                // makes the method return null.
                CARTAO = JsonConvert.DeserializeObject<TAB_CARTOES>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return CARTAO;
        }

        /// <summary>
        /// Creates a card on the server and returns the object the server sends back, not the
        /// argument. The argument is changed in place: its identifier and store are overwritten
        /// with the current session values before sending.
        /// </summary>
        public async Task<TAB_CARTOES> InsertCartao(TAB_CARTOES cartao)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/InsertCartao";
            // Returned untouched, with every field at its default, when the server answers with an
            // error status.
            TAB_CARTOES RETORNO = new TAB_CARTOES();

            cartao.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            cartao.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Null and empty both become an empty string, so the JSON carries CNPJ_CREDENCIADORA
            // and NOME_CREDENCIADORA as strings rather than null. Example: a card with
            // NOME_CREDENCIADORA null is sent with that property as an empty string.
            if (string.IsNullOrEmpty(cartao.CNPJ_CREDENCIADORA))
            {
                cartao.CNPJ_CREDENCIADORA = "";
            }
            if (string.IsNullOrEmpty(cartao.NOME_CREDENCIADORA))
            {
                cartao.NOME_CREDENCIADORA = "";
            }

            var content = new StringContent(JsonConvert.SerializeObject(cartao, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                RETORNO = JsonConvert.DeserializeObject<TAB_CARTOES>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return RETORNO;
        }
        /// <summary>
        /// Sends the card exactly as given, without stamping identifier or store, so the caller's
        /// object must already carry any key fields the server needs. The result is the server's
        /// boolean. An error status also gives false, so false alone does not show whether the
        /// server refused or failed.
        /// </summary>
        public async Task<bool> DeleteCartao(TAB_CARTOES cartao)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/DeleteCartao";

            var content = new StringContent(JsonConvert.SerializeObject(cartao, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // The body is expected to be a JSON boolean. A body that Newtonsoft cannot convert
                // to bool raises an exception that reaches the caller.
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Same contract as DeleteCartao, against the UpdateCartao action: the object is sent
        /// unchanged, and false covers both a server refusal and an error status.
        /// </summary>
        public async Task<bool> UpdateCartao(TAB_CARTOES cartao)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/UpdateCartao";

            var content = new StringContent(JsonConvert.SerializeObject(cartao, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Lists the operators of the current identifier and store. It uses the same request shape
        /// and failure behavior as GetAllCartao: an empty list on an error status, and null if the
        /// success body is JSON null.
        /// </summary>
        public async Task<List<TAB_OPERADORES>> GetAllOperador()
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetAllOperador";
            List<TAB_OPERADORES> LstOper = new List<TAB_OPERADORES>();
            TAB_OPERADORES operador = new TAB_OPERADORES();

            operador.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            operador.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var content = new StringContent(JsonConvert.SerializeObject(operador, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                LstOper = JsonConvert.DeserializeObject<List<TAB_OPERADORES>>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return LstOper;
        }

        /// <summary>
        /// Looks up an operator by the password value passed in, which travels in the JSON body
        /// together with the identifier and store. As in GetCartao, a failed call returns the
        /// request object, which still holds the password that was sent. A non-null result
        /// therefore does not prove a match.
        /// </summary>
        public async Task<TAB_OPERADORES> GetOperadorPelaSenha(string SENHA_OPERADOR)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetOperadorPelaSenha";
            TAB_OPERADORES OPER = new TAB_OPERADORES();

            OPER.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            OPER.NUMERO_LOJA = App.LOJA_SELECIONADA;
            OPER.SENHA_OPERADOR = SENHA_OPERADOR;

            var content = new StringContent(JsonConvert.SerializeObject(OPER, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                OPER = JsonConvert.DeserializeObject<TAB_OPERADORES>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return OPER;
        }

        /// <summary>
        /// Fetches one operator by CODIGO_OPERADOR. On an error status, the request object with
        /// only its three key fields set comes back instead of a server record.
        /// </summary>
        public async Task<TAB_OPERADORES> GetOperador(int CODIGO_OPERADOR)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetOperador";
            TAB_OPERADORES OPER = new TAB_OPERADORES();

            OPER.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            OPER.NUMERO_LOJA = App.LOJA_SELECIONADA;
            OPER.CODIGO_OPERADOR = CODIGO_OPERADOR;

            var content = new StringContent(JsonConvert.SerializeObject(OPER, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // A success body of JSON null makes this method return null rather than the
                // request object.
                OPER = JsonConvert.DeserializeObject<TAB_OPERADORES>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return OPER;
        }

        /// <summary>
        /// Stamps the session identifier and store onto the caller's object, then posts it. Unlike
        /// InsertCartao, no string fields are normalized, so null properties are serialized as JSON
        /// null.
        /// </summary>
        public async Task<TAB_OPERADORES> InsertOperador(TAB_OPERADORES operador)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/InsertOperador";
            operador.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            operador.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Returned as a default TAB_OPERADORES when the status is not a success; otherwise it
            // is replaced by the server's reply.
            TAB_OPERADORES RETORNO = new TAB_OPERADORES();

            var content = new StringContent(JsonConvert.SerializeObject(operador, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                RETORNO = JsonConvert.DeserializeObject<TAB_OPERADORES>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return RETORNO;
        }
        /// <summary>
        /// Posts the operator as given and returns the server's boolean. Identifier and store are
        /// not set here, and an error status yields false.
        /// </summary>
        public async Task<bool> DeleteOperador(TAB_OPERADORES operador)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/DeleteOperador";

            var content = new StringContent(JsonConvert.SerializeObject(operador, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Same pattern as DeleteOperador, against the UpdateOperador action: no stamping, and
        /// false for both a server refusal and an error status.
        /// </summary>
        public async Task<bool> UpdateOperador(TAB_OPERADORES operador)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/UpdateOperador";

            var content = new StringContent(JsonConvert.SerializeObject(operador, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Lists the services of the current identifier and store. An error status returns the
        /// empty list created below, and a JSON null body returns null.
        /// </summary>
        public async Task<List<TAB_SERVICOS>> GetAllServico()
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetAllServico";
            List<TAB_SERVICOS> LstServicos = new List<TAB_SERVICOS>();
            TAB_SERVICOS servico = new TAB_SERVICOS();
            servico.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            servico.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var content = new StringContent(JsonConvert.SerializeObject(servico, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                LstServicos = JsonConvert.DeserializeObject<List<TAB_SERVICOS>>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return LstServicos;
        }

        /// <summary>
        /// Fetches one service by CODIGO_SERVICO. On an error status the request object, holding
        /// only identifier, store and code, is returned.
        /// </summary>
        public async Task<TAB_SERVICOS> GetServico(int CODIGO_SERVICO)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetServico";
            TAB_SERVICOS SERV = new TAB_SERVICOS();
            SERV.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            SERV.NUMERO_LOJA = App.LOJA_SELECIONADA;
            SERV.CODIGO_SERVICO = CODIGO_SERVICO;

            var content = new StringContent(JsonConvert.SerializeObject(SERV, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // The request object is discarded here in favor of the server's copy, which may be
                // null if the body is JSON null.
                SERV = JsonConvert.DeserializeObject<TAB_SERVICOS>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return SERV;
        }

        /// <summary>
        /// Creates a service record and returns the server's reply, or a default TAB_SERVICOS on an
        /// error status. Before sending, it overwrites the identifier and store on the caller's
        /// object and normalizes two string fields, as InsertCartao does for its two.
        /// </summary>
        public async Task<TAB_SERVICOS> InsertServico(TAB_SERVICOS servico)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/InsertServico";
            servico.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            servico.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Example: a service built with CODIGO_SERVICO_PREFEITURA left null is sent with that
            // property as an empty string; a non-empty value passes through unchanged.
            if (string.IsNullOrEmpty(servico.CODIGO_EXTRA_PREFEITURA))
            {
                servico.CODIGO_EXTRA_PREFEITURA = "";
            }
            if (string.IsNullOrEmpty(servico.CODIGO_SERVICO_PREFEITURA))
            {
                servico.CODIGO_SERVICO_PREFEITURA = "";
            }


            TAB_SERVICOS RETORNO = new TAB_SERVICOS();

            var content = new StringContent(JsonConvert.SerializeObject(servico, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // The argument was already changed in place above, even if this branch is not
                // reached.
                RETORNO = JsonConvert.DeserializeObject<TAB_SERVICOS>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return RETORNO;
        }
        /// <summary>
        /// Posts the service unchanged and returns the server's boolean. It does not stamp
        /// identifier or store, and returns false on an error status.
        /// </summary>
        public async Task<bool> DeleteServico(TAB_SERVICOS servico)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/DeleteServico";

            var content = new StringContent(JsonConvert.SerializeObject(servico, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Same contract as DeleteServico, against the UpdateServico action; false does not
        /// separate a server refusal from an error status.
        /// </summary>
        public async Task<bool> UpdateServico(TAB_SERVICOS servico)
        {
            await Verifica_Atualizando_Servidor();
            bool retorno = false;
            string uri = baseAddress + "/UpdateServico";

            var content = new StringContent(JsonConvert.SerializeObject(servico, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return retorno;
        }

        /// <summary>
        /// Returns a single parameter record for the current identifier and store. The request body
        /// is a PEDE_REL_CAIXA carrying only those two keys instead of a TAB_PARAMETROS, so the
        /// server receives that type's set of properties. On an error status, a default
        /// TAB_PARAMETROS is returned.
        /// </summary>
        public async Task<TAB_PARAMETROS> GetAllParametro()
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/GetAllParametro";
            TAB_PARAMETROS PARAM = new TAB_PARAMETROS();
            PEDE_REL_CAIXA REL = new PEDE_REL_CAIXA();
            REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            REL.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                PARAM = JsonConvert.DeserializeObject<TAB_PARAMETROS>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            // Runs after both branches, so every object this method returns has GERA_NFSE set to
            // 0, whatever value the server stored. This includes the default object returned on an
            // error status.
            PARAM.GERA_NFSE = 0; //NUNCA GERA AUTOMATICAMENTE
            return PARAM;
        }

        /// <summary>
        /// Stamps identifier and store on the argument and posts it. The server's reply is
        /// returned, or a default TAB_PARAMETROS on an error status. GERA_NFSE is not forced here,
        /// so whatever value the caller set is sent as is.
        /// </summary>
        public async Task<TAB_PARAMETROS> InsertParametro(TAB_PARAMETROS parametro)
        {
            await Verifica_Atualizando_Servidor();
            string uri = baseAddress + "/InsertParametro";
            parametro.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            parametro.NUMERO_LOJA = App.LOJA_SELECIONADA;

            TAB_PARAMETROS RET = new TAB_PARAMETROS();

            var content = new StringContent(JsonConvert.SerializeObject(parametro, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // The reply object is returned unchanged; unlike in GetAllParametro, its GERA_NFSE
                // is not overwritten.
                RET = JsonConvert.DeserializeObject<TAB_PARAMETROS>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return RET;
        }
        /// <summary>
        /// Posts the TAB_PARAMETROS itself, unchanged and without stamping identifier or store. It
        /// returns the server's boolean, or false on an error status.
        /// </summary>
        public async Task<bool> DeleteParametro(TAB_PARAMETROS parametro)
        {
            await Verifica_Atualizando_Servidor();
            bool result = false;
            string uri = baseAddress + "/DeleteParametro";

            var content = new StringContent(JsonConvert.SerializeObject(parametro, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return result;
        }

        /// <summary>
        /// Same contract as DeleteParametro, against the UpdateParametro action. A record loaded
        /// through GetAllParametro has GERA_NFSE set to 0, so sending it back here sends that 0.
        /// </summary>
        public async Task<bool> UpdateParametro(TAB_PARAMETROS parametro)
        {
            await Verifica_Atualizando_Servidor();
            bool result = false;
            string uri = baseAddress + "/UpdateParametro";

            var content = new StringContent(JsonConvert.SerializeObject(parametro, Formatting.Indented,
                new JsonSerializerSettings()
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                }),
                Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(uri, content);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = response.Content.ReadAsStringAsync();
                // Like the other boolean calls, a body that cannot be read as bool throws instead
                // of returning false.
                result = JsonConvert.DeserializeObject<bool>(responseBody.Result);
            }
            else
            {
                var responseBody = await response.Content.ReadAsStringAsync();
            }
            return result;
        }
    }
}
