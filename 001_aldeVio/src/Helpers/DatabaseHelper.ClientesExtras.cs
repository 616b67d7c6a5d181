/*
 * Client-side create, read, update and delete calls for three record kinds: TAB_CLIENTES_AVULSOS,
 * TAB_CLIENTE_RPS and TAB_EXTRAS. Each record is sent as indented JSON in a POST to an address
 * built by Nuvem.Url, and the JSON reply is deserialized into the return value. Every network
 * method first awaits Verifica_Atualizando_Servidor, then prepares or sends the record, then posts
 * through the shared client field. Most insert and update methods write IDENTIFICADOR (and
 * NUMERO_LOJA for the RPS and extras records) from the static App.AUTORIZADO and
 * App.LOJA_SELECIONADA state, and turn null strings into empty ones on the caller's own object.
 * The CriaPadrao methods build a blank default record and hand it to the matching insert, and a
 * non-success status code yields an empty new record or false instead of the server's answer.
 */
using aldeVio.Models;
using aldeVio.Utils;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace aldeVio.Helpers
{
    
    public partial class DatabaseHelper
    {
        /// <summary>
        /// Returns the server's copy of the inserted loose client. It stamps the owner, replaces
        /// null text with "", passes CPF_CNPJ and CEP through retira_so_numericos, and posts the
        /// record.
        /// </summary>
        public async Task<TAB_CLIENTES_AVULSOS> InsertClienteAvulso(TAB_CLIENTES_AVULSOS cliente)
        {


            // Awaited before anything else, so the request is only built once that call completes;
            // ConfigureAwait(true) makes the code after each await resume on the caller's captured
            // synchronization context.
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string uri = Nuvem.Url(@"http://nfse-api.example/InsertClienteAvulso");

            // The caller's object is changed in place: IDENTIFICADOR is overwritten with the
            // authorized CPF_CNPJ and null text fields become empty strings, and these changes
            // stay visible to the caller after the call.
            cliente.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            // IsNullOrEmpty only changes null here, since empty is already empty, so the JSON
            // carries "" instead of null for these seven fields; whitespace-only values such as "
            // " pass through unchanged.
            if (string.IsNullOrEmpty(cliente.CPF_CNPJ))
                cliente.CPF_CNPJ = "";
            if (string.IsNullOrEmpty(cliente.NOME))
                cliente.NOME = "";
            if (string.IsNullOrEmpty(cliente.RUA))
                cliente.RUA = "";
            if (string.IsNullOrEmpty(cliente.NUMERO))
                cliente.NUMERO = "";
            if (string.IsNullOrEmpty(cliente.COMPLEMENTO))
                cliente.COMPLEMENTO = "";
            if (string.IsNullOrEmpty(cliente.CEP))
                cliente.CEP = "";
            if (string.IsNullOrEmpty(cliente.TELEFOME))
                cliente.TELEFOME = "";

            // Runs after the null replacement above, so retira_so_numericos always receives a
            // non-null string; only CPF_CNPJ and CEP go through it, while TELEFOME and NUMERO are
            // posted as entered.
            cliente.CPF_CNPJ = formatar_string.retira_so_numericos(cliente.CPF_CNPJ);
            cliente.CEP = formatar_string.retira_so_numericos(cliente.CEP);
            // Returned as this empty instance when the server answers with a non-success status
            // code.
            TAB_CLIENTES_AVULSOS RET = new TAB_CLIENTES_AVULSOS();
            // DateTimeZoneHandling.Local makes Json.NET convert DateTime values to local time when
            // writing them; Formatting.Indented only adds whitespace to the body.
            var values = JsonConvert.SerializeObject(cliente, Formatting.Indented, new JsonSerializerSettings(){ DateTimeZoneHandling = DateTimeZoneHandling.Local }); 
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            // Transport failures such as an unreachable host come out of PostAsync as exceptions;
            // only HTTP status codes are handled by the branch below.
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                // The read task is not awaited; .Result on the next line blocks until the body has
                // been read, and a literal JSON null body makes the return value null.
                var result = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_CLIENTES_AVULSOS>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;

        }

        /// <summary>
        /// Unlike insert and update, it neither stamps IDENTIFICADOR nor replaces nulls, and the
        /// record is otherwise posted as given. The result is the boolean the server sends back, or
        /// false on a non-success status.
        /// </summary>
        public async Task<bool> DeleteClienteAvulso(TAB_CLIENTES_AVULSOS cliente)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/DeleteClienteAvulso");
            // Rewrites CPF_CNPJ in place on the caller's object; no null guard precedes this call,
            // so retira_so_numericos receives whatever the caller left in the field.
            cliente.CPF_CNPJ = formatar_string.retira_so_numericos(cliente.CPF_CNPJ);
            var values = JsonConvert.SerializeObject(cliente, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                // The body must read as a JSON boolean; one that cannot be converted to bool makes
                // DeserializeObject throw, and the method does not return false in that case.
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Applies the same stamping, null replacement and retira_so_numericos steps as
        /// InsertClienteAvulso. It answers with the server's boolean instead of the stored record,
        /// and with false on a non-success status.
        /// </summary>
        public async Task<bool> UpdateClienteAvulso(TAB_CLIENTES_AVULSOS cliente)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/UpdateClienteAvulso");
            cliente.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            if (string.IsNullOrEmpty(cliente.CPF_CNPJ))
                cliente.CPF_CNPJ = "";
            if (string.IsNullOrEmpty(cliente.NOME))
                cliente.NOME = "";
            if (string.IsNullOrEmpty(cliente.RUA))
                cliente.RUA = "";
            if (string.IsNullOrEmpty(cliente.NUMERO))
                cliente.NUMERO = "";
            if (string.IsNullOrEmpty(cliente.COMPLEMENTO))
                cliente.COMPLEMENTO = "";
            if (string.IsNullOrEmpty(cliente.CEP))
                cliente.CEP = "";
            if (string.IsNullOrEmpty(cliente.TELEFOME))
                cliente.TELEFOME = "";

            // Same order as in the insert: null becomes "" first, then the two fields are
            // rewritten by retira_so_numericos.
            cliente.CPF_CNPJ = formatar_string.retira_so_numericos(cliente.CPF_CNPJ);
            cliente.CEP = formatar_string.retira_so_numericos(cliente.CEP);

            var values = JsonConvert.SerializeObject(cliente, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Builds a blank loose client whose document is the authorized party's own and inserts it;
        /// all network work happens inside InsertClienteAvulso, which also reassigns IDENTIFICADOR
        /// and rewrites CPF_CNPJ and CEP.
        /// </summary>
        public async Task<TAB_CLIENTES_AVULSOS> CriaPadraoClienteAvulso()
        {
            TAB_CLIENTES_AVULSOS padrao = new TAB_CLIENTES_AVULSOS();
            padrao.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            // The authorized CPF_CNPJ fills both the owner and the client document;
            // InsertClienteAvulso later passes only this copy through retira_so_numericos, while
            // IDENTIFICADOR keeps the value exactly as stored in App.AUTORIZADO.
            padrao.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
            padrao.NOME = "";
            padrao.RUA = "";
            padrao.NUMERO = "";
            padrao.COMPLEMENTO = "";
            padrao.CEP = "";
            padrao.TELEFOME = "";
            return await InsertClienteAvulso(padrao).ConfigureAwait(true);
        }

        /// <summary>
        /// Fetches the RPS client for the authorized party and selected store: a query object
        /// carrying only IDENTIFICADOR and NUMERO_LOJA is posted as the body, and the reply
        /// replaces it.
        /// </summary>
        public async Task<TAB_CLIENTE_RPS> GetClienteRPS()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string uri = Nuvem.Url(@"http://nfse-api.example/GetClienteRPS");
            // Serves as both the request filter and the fallback result: on a non-success status
            // this same object, with only the two key fields set, is returned after the
            // normalization below.
            TAB_CLIENTE_RPS CLIENTE = new TAB_CLIENTE_RPS();
            CLIENTE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CLIENTE.NUMERO_LOJA = App.LOJA_SELECIONADA;
            var values = JsonConvert.SerializeObject(CLIENTE, Formatting.Indented,new JsonSerializerSettings(){ DateTimeZoneHandling = DateTimeZoneHandling.Local }); 
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                CLIENTE = JsonConvert.DeserializeObject<TAB_CLIENTE_RPS>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            // Runs on both the success and failure paths. IsNullOrWhiteSpace also clears
            // whitespace-only values, so a CELULAR of "   " comes back as "". Dereferencing
            // CLIENTE here requires the reply not to be a JSON null.
            if (string.IsNullOrWhiteSpace(CLIENTE.CELULAR))
                CLIENTE.CELULAR = string.Empty ;
            if (string.IsNullOrWhiteSpace(CLIENTE.numero))
                CLIENTE.numero = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.codigoCidade))
                CLIENTE.codigoCidade = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.codigoCidade))
                CLIENTE.codigoCidade = string.Empty ;
            if (string.IsNullOrWhiteSpace(CLIENTE.logradouro))
                CLIENTE.logradouro = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.MUNICIPIO))
                CLIENTE.MUNICIPIO = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.estado))
                CLIENTE.estado = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.cep))
                CLIENTE.cep = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.EMAIL_CONTATO))
                CLIENTE.EMAIL_CONTATO = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.EMAIL))
                CLIENTE.EMAIL = string.Empty;
            return CLIENTE;
        }

        /// <summary>
        /// Same flow and trailing normalization as GetClienteRPS, except that CNPJ is also sent in
        /// the query string; the body still carries the authorized IDENTIFICADOR and the selected
        /// NUMERO_LOJA.
        /// </summary>
        public async Task<TAB_CLIENTE_RPS> GetEmailClienteRPS(string CNPJ)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            // CNPJ is concatenated after the Nuvem.Url result without URL encoding, so it must
            // already be query-safe. For CNPJ "12345678000199" the address ends in
            // ?CNPJ=12345678000199, and a null CNPJ leaves the parameter empty.
            string uri = Nuvem.Url(@"http://nfse-api.example/GetEmailClienteRPS?CNPJ=") + CNPJ;
            TAB_CLIENTE_RPS CLIENTE = new TAB_CLIENTE_RPS();
            CLIENTE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CLIENTE.NUMERO_LOJA = App.LOJA_SELECIONADA;
            var values = JsonConvert.SerializeObject(CLIENTE, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                CLIENTE = JsonConvert.DeserializeObject<TAB_CLIENTE_RPS>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            if (string.IsNullOrWhiteSpace(CLIENTE.CELULAR))
                CLIENTE.CELULAR = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.numero))
                CLIENTE.numero = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.codigoCidade))
                CLIENTE.codigoCidade = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.codigoCidade))
                CLIENTE.codigoCidade = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.logradouro))
                CLIENTE.logradouro = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.MUNICIPIO))
                CLIENTE.MUNICIPIO = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.estado))
                CLIENTE.estado = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.cep))
                CLIENTE.cep = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.EMAIL_CONTATO))
                CLIENTE.EMAIL_CONTATO = string.Empty;
            if (string.IsNullOrWhiteSpace(CLIENTE.EMAIL))
                CLIENTE.EMAIL = string.Empty;
            return CLIENTE;
        }

        /// <summary>
        /// Stamps IDENTIFICADOR and NUMERO_LOJA, replaces null in the text fields with "", posts
        /// the record and returns the server's copy, or an empty instance on a non-success status.
        /// Unlike the loose-client insert, no field is passed through retira_so_numericos, so
        /// CPF_CNPJ and cep are posted exactly as entered.
        /// </summary>
        public async Task<TAB_CLIENTE_RPS> InsertClienteRPS(TAB_CLIENTE_RPS clienterps)
        {

            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string uri = Nuvem.Url(@"http://nfse-api.example/InsertClienteRPS");

            // Overwrites whatever owner and store the caller set, so the request always names the
            // authorized party and the store selected at call time.
            clienterps.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            clienterps.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // Null-only replacement on twenty string fields; numeric fields such as COD_IBGE or
            // IMPOSTO are left as the caller set them.
            if (string.IsNullOrEmpty(clienterps.NOME_REVENDA))
                clienterps.NOME_REVENDA = "";
            if (string.IsNullOrEmpty(clienterps.CPF_CNPJ))
                clienterps.CPF_CNPJ = "";
            if (string.IsNullOrEmpty(clienterps.NOME))
                clienterps.NOME = "";
            if (string.IsNullOrEmpty(clienterps.IM))
                clienterps.IM = "";
            if (string.IsNullOrEmpty(clienterps.COD_SERVICO))
                clienterps.COD_SERVICO = "";
            if (string.IsNullOrEmpty(clienterps.DESCRICAO_SERVICO))
                clienterps.DESCRICAO_SERVICO = "";
            if (string.IsNullOrEmpty(clienterps.COD_TRIB_MUNICIPIO))
                clienterps.COD_TRIB_MUNICIPIO = "";
            if (string.IsNullOrEmpty(clienterps.CNAE))
                clienterps.CNAE = "";
            if (string.IsNullOrEmpty(clienterps.MUNICIPIO))
                clienterps.MUNICIPIO = "";
            if (string.IsNullOrEmpty(clienterps.EMAIL))
                clienterps.EMAIL = "";
            if (string.IsNullOrEmpty(clienterps.EMAIL_CONTATO))
                clienterps.EMAIL_CONTATO = "";
            if (string.IsNullOrEmpty(clienterps.CELULAR))
                clienterps.CELULAR = "";
            if (string.IsNullOrEmpty(clienterps.TOKEN_TECNOSPEED))
                clienterps.TOKEN_TECNOSPEED = "";
            if (string.IsNullOrEmpty(clienterps.logradouro))
                clienterps.logradouro = "";
            if (string.IsNullOrEmpty(clienterps.numero))
                clienterps.numero = "";
            if (string.IsNullOrEmpty(clienterps.complemento))
                clienterps.complemento = "";
            if (string.IsNullOrEmpty(clienterps.bairro))
                clienterps.bairro = "";
            if (string.IsNullOrEmpty(clienterps.codigoCidade))
                clienterps.codigoCidade = "";
            if (string.IsNullOrEmpty(clienterps.estado))
                clienterps.estado = "";
            if (string.IsNullOrEmpty(clienterps.cep))
                clienterps.cep = "";
            // Returned unchanged, as an empty instance, when the status code is not a success.
            TAB_CLIENTE_RPS RET = new TAB_CLIENTE_RPS();
            var values = JsonConvert.SerializeObject(clienterps, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_CLIENTE_RPS>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;

        }

        /// <summary>
        /// Posts the record exactly as the caller holds it, with no stamping, no null replacement
        /// and no call to retira_so_numericos. The identity and store fields it sends are the ones
        /// it already carries, such as those of a record returned by GetClienteRPS.
        /// </summary>
        public async Task<bool> DeleteClienteRPS(TAB_CLIENTE_RPS clienterps)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/DeleteClienteRPS");
            var values = JsonConvert.SerializeObject(clienterps, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Same preparation as InsertClienteRPS, including the overwrite of NUMERO_LOJA with the
        /// currently selected store. The update is therefore sent under App.LOJA_SELECIONADA even
        /// if the record was loaded while another store was selected.
        /// </summary>
        public async Task<bool> UpdateClienteRPS(TAB_CLIENTE_RPS clienterps)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/UpdateClienteRPS");
            clienterps.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            clienterps.NUMERO_LOJA = App.LOJA_SELECIONADA;
            if (string.IsNullOrEmpty(clienterps.NOME_REVENDA))
                clienterps.NOME_REVENDA = "";
            if (string.IsNullOrEmpty(clienterps.CPF_CNPJ))
                clienterps.CPF_CNPJ = "";
            if (string.IsNullOrEmpty(clienterps.NOME))
                clienterps.NOME = "";
            if (string.IsNullOrEmpty(clienterps.IM))
                clienterps.IM = "";
            if (string.IsNullOrEmpty(clienterps.COD_SERVICO))
                clienterps.COD_SERVICO = "";
            if (string.IsNullOrEmpty(clienterps.DESCRICAO_SERVICO))
                clienterps.DESCRICAO_SERVICO = "";
            if (string.IsNullOrEmpty(clienterps.COD_TRIB_MUNICIPIO))
                clienterps.COD_TRIB_MUNICIPIO = "";
            if (string.IsNullOrEmpty(clienterps.CNAE))
                clienterps.CNAE = "";
            if (string.IsNullOrEmpty(clienterps.MUNICIPIO))
                clienterps.MUNICIPIO = "";
            if (string.IsNullOrEmpty(clienterps.EMAIL))
                clienterps.EMAIL = "";
            if (string.IsNullOrEmpty(clienterps.EMAIL_CONTATO))
                clienterps.EMAIL_CONTATO = "";
            if (string.IsNullOrEmpty(clienterps.CELULAR))
                clienterps.CELULAR = "";
            if (string.IsNullOrEmpty(clienterps.TOKEN_TECNOSPEED))
                clienterps.TOKEN_TECNOSPEED = "";
            if (string.IsNullOrEmpty(clienterps.logradouro))
                clienterps.logradouro = "";
            if (string.IsNullOrEmpty(clienterps.numero))
                clienterps.numero = "";
            if (string.IsNullOrEmpty(clienterps.complemento))
                clienterps.complemento = "";
            if (string.IsNullOrEmpty(clienterps.bairro))
                clienterps.bairro = "";
            if (string.IsNullOrEmpty(clienterps.codigoCidade))
                clienterps.codigoCidade = "";
            if (string.IsNullOrEmpty(clienterps.estado))
                clienterps.estado = "";
            if (string.IsNullOrEmpty(clienterps.cep))
                clienterps.cep = "";
            var values = JsonConvert.SerializeObject(clienterps, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Builds a default RPS client for the authorized party and selected store, with empty
        /// text, zero in the numeric tax and flag fields, and CPF_CNPJ equal to the authorizing
        /// party's, then inserts it through InsertClienteRPS.
        /// </summary>
        public async Task<TAB_CLIENTE_RPS> CriaPadraoClienteRPS()
        {
            TAB_CLIENTE_RPS padrao = new TAB_CLIENTE_RPS();
            padrao.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            padrao.NUMERO_LOJA = App.LOJA_SELECIONADA;
            padrao.NOME = "";
            padrao.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
            padrao.COD_SERVICO = "";
            padrao.DESCRICAO_SERVICO = "";
            padrao.COD_TRIB_MUNICIPIO = "";
            padrao.CNAE = "";
            padrao.MUNICIPIO = "";
            // Fields not assigned here, such as NOME_REVENDA, IM, EMAIL or CELULAR, keep the
            // constructor's values; any of those left null are turned into "" by InsertClienteRPS
            // before posting.
            padrao.COD_IBGE = 0;
            padrao.codigoCidade = "";
            padrao.IMPOSTO = 0;
            padrao.ISS_RETIDO = 0;
            padrao.INCENTIVO_CULTURAL = 0;
            padrao.REGIME_TRIBUTACAO = 0;
            padrao.PRODUCAO_TESTE = 0;
            padrao.logradouro = "";
            padrao.numero = "";
            padrao.complemento = "";
            padrao.bairro = "";
            padrao.estado = "";
            padrao.cep = "";


            return await InsertClienteRPS(padrao).ConfigureAwait(true);
        }

        /// <summary>
        /// Posts a query object holding only IDENTIFICADOR and NUMERO_LOJA and returns the single
        /// TAB_EXTRAS the server sends back. On a non-success status the query object itself is
        /// returned. Unlike the RPS getters, no field is normalized afterwards, so strings keep
        /// whatever the reply or the constructor left in them.
        /// </summary>
        public async Task<TAB_EXTRAS> GetAllExtra()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string uri = Nuvem.Url(@"http://nfse-api.example/GetAllExtra");
            TAB_EXTRAS EXTRA = new TAB_EXTRAS();
            EXTRA.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            EXTRA.NUMERO_LOJA = App.LOJA_SELECIONADA;
            var values = JsonConvert.SerializeObject(EXTRA, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                EXTRA = JsonConvert.DeserializeObject<TAB_EXTRAS>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return EXTRA;
        }

        /// <summary>
        /// Stamps owner and store, replaces null in EXTRA_S1 to EXTRA_S9 with "", and returns the
        /// server's stored copy, or an empty instance on failure. Numeric and date fields are
        /// posted untouched, with dates written as local time by the serializer settings.
        /// </summary>
        public async Task<TAB_EXTRAS> InsertExtra(TAB_EXTRAS extra)
        {

            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string uri = Nuvem.Url(@"http://nfse-api.example/InsertExtra");
            // The request always names the store selected at call time, whatever NUMERO_LOJA the
            // caller had set.
            extra.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            extra.NUMERO_LOJA = App.LOJA_SELECIONADA;
            if (string.IsNullOrEmpty(extra.EXTRA_S1))
                extra.EXTRA_S1 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S2))
                extra.EXTRA_S2 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S3))
                extra.EXTRA_S3 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S4))
                extra.EXTRA_S4 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S5))
                extra.EXTRA_S5 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S6))
                extra.EXTRA_S6 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S7))
                extra.EXTRA_S7 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S8))
                extra.EXTRA_S8 = "";
            if (string.IsNullOrEmpty(extra.EXTRA_S9))
                extra.EXTRA_S9 = "";
            TAB_EXTRAS RET = new TAB_EXTRAS();
            var values = JsonConvert.SerializeObject(extra, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_EXTRAS>(result.Result);
            }
            else
            {

                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return RET;

        }

        /// <summary>
        /// Posts the record as given, with no stamping, so the key fields sent are those already on
        /// the object, for example from a record returned by GetAllExtra or InsertExtra; false
        /// comes back on a non-success status.
        /// </summary>
        public async Task<bool> DeleteExtra(TAB_EXTRAS extra)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/DeleteExtra");
            var values = JsonConvert.SerializeObject(extra, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Unlike the other update methods, it neither stamps IDENTIFICADOR and NUMERO_LOJA nor
        /// replaces null strings. A null EXTRA_S field is therefore posted as JSON null, and the
        /// record keeps whatever store it already carries.
        /// </summary>
        public async Task<bool> UpdateExtra(TAB_EXTRAS extra)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool retorno = false;
            string uri = Nuvem.Url(@"http://nfse-api.example/UpdateExtra");
            var values = JsonConvert.SerializeObject(extra, Formatting.Indented, new JsonSerializerSettings() { DateTimeZoneHandling = DateTimeZoneHandling.Local });
            var content = new StringContent(values, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(uri, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                retorno = JsonConvert.DeserializeObject<bool>(result.Result);
            }
            else
            {
                var responseMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }
            return retorno;
        }

        /// <summary>
        /// Builds a default extras record for the current day and inserts it: INX starts at 1,
        /// every numeric extra is 0, every string extra "" and every date extra the current local
        /// time.
        /// </summary>
        public async Task<TAB_EXTRAS> CriaPadraoExtras()
        {
            TAB_EXTRAS padrao = new TAB_EXTRAS();
            padrao.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            padrao.NUMERO_LOJA = App.LOJA_SELECIONADA;
            padrao.INX = 1;
            // DateTime.Now.Day is the day of the month, 1 to 31, not a full date: on the 7th both
            // DIA_MOVIMENTO and DIA become 7, whatever the month.
            padrao.DIA_MOVIMENTO = DateTime.Now.Day;

            padrao.EXTRA_D1 = 0;
            padrao.EXTRA_D2 = 0;
            padrao.EXTRA_D3 = 0;
            padrao.EXTRA_D4 = 0;
            padrao.EXTRA_D5 = 0;
            padrao.EXTRA_D6 = 0;
            padrao.EXTRA_D7 = 0;
            padrao.EXTRA_D8 = 0;
            padrao.EXTRA_D9 = 0;

            // Each DateTime.Now call reads the clock again, so the five dates can differ by a few
            // ticks; all are local times, matching the Local handling used when the record is
            // serialized.
            padrao.EXTRA_DT1 = DateTime.Now;
            padrao.EXTRA_DT2 = DateTime.Now;
            padrao.EXTRA_DT3 = DateTime.Now;
            padrao.EXTRA_DT4 = DateTime.Now;
            padrao.EXTRA_DT5 = DateTime.Now;

            padrao.EXTRA_I1 = 0;
            padrao.EXTRA_I2 = 0;
            padrao.EXTRA_I3 = 0;
            padrao.EXTRA_I4 = 0;
            padrao.EXTRA_I5 = 0;
            padrao.EXTRA_I6 = 0;
            padrao.EXTRA_I7 = 0;
            padrao.EXTRA_I8 = 0;
            padrao.EXTRA_I9 = 0;

            padrao.EXTRA_S1 = "";
            padrao.EXTRA_S2 = "";
            padrao.EXTRA_S3 = "";
            padrao.EXTRA_S4 = "";
            padrao.EXTRA_S5 = "";
            padrao.EXTRA_S6 = "";
            padrao.EXTRA_S7 = "";
            padrao.EXTRA_S8 = "";
            padrao.EXTRA_S9 = "";
            padrao.DIA = DateTime.Now.Day;
            padrao.CARROS = 0;
            // InsertExtra reassigns IDENTIFICADOR and NUMERO_LOJA to the same values set above and
            // leaves the already empty strings alone, so the posted body is exactly this default
            // record.
            return await InsertExtra(padrao).ConfigureAwait(true);
        }

    }
}
