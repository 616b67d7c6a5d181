using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using aldeVio.Models;
using aldeVio.ModelsRelatorios;
using aldeVio.Services.AtualizandoServidor;
using Newtonsoft.Json;

namespace aldeVio.Helpers
{
    public partial class DatabaseHelper
    {
        /// <summary>
        /// Shared client used by the Ibge, Filiais, Autorizado, Excluir and ClientesRevenda
        /// methods. PegaHoraLocal, GetVersoes, GetPrecos, Get_Atualizando, BuscaCEP and
        /// UpdateMensagemLordafenAutorizado each create their own HttpClient on every call instead.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Has three possible results. A success status gives the DateTime read from the response
        /// body. Any other status gives the local clock minus one day. An exception thrown while
        /// posting or parsing is caught, and the default DateTime built below is returned
        /// unchanged.
        /// </summary>
        public async Task<DateTime> PegaHoraLocal()
        {
            var operation = string.Empty;
            operation = Nuvem.Url("https://billing.example/PegaHoraLocal");

            // Stays as the default DateTime value unless one of the branches below assigns it,
            // which is what the catch path returns.
            DateTime RESP = new DateTime();

            var content = new StringContent(JsonConvert.SerializeObject(Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");
            HttpClient http = new HttpClient();

            try
            {
                // ConfigureAwait(true) resumes on the captured context, so code after the await
                // runs where the caller started, for example the UI thread.
                HttpResponseMessage response = await http.PostAsync(operation, content).ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    Task<string> task = response.Content.ReadAsStringAsync();
                    // The body is read synchronously through Result and must hold a JSON date
                    // string; a body that does not parse throws into the catch below.
                    RESP = JsonConvert.DeserializeObject<DateTime>(task.Result);
                }
                else
                {
                    //there was error
                    await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
                    // With a failing status the value is one day behind the device clock. For
                    // example, a call made at 10:00 local time returns 10:00 of the previous day,
                    // not a server time.
                    RESP = DateTime.Now.AddDays(-1);
                }
            }
            catch (Exception w)
            {
                // The exception text is produced and then dropped, so RESP keeps the default value
                // set above.
                w.ToString();
            }

            return RESP;
        }

        /// <summary>
        /// Callers can get three shapes back. A success status gives the deserialized versions
        /// record, a failing status gives null, and an exception gives the empty TAB_VERSOES
        /// created below. All three need handling.
        /// </summary>
        public async Task<TAB_VERSOES> GetVersoes()
        {
            var operation = string.Empty;
            operation = Nuvem.Url("https://updates.example/GetVersoes");

            // This empty instance is returned only when an exception reaches the catch block.
            TAB_VERSOES RESP = new TAB_VERSOES();



            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");
            HttpClient http = new HttpClient();

            try
            {
                HttpResponseMessage response = await http.PostAsync(operation, content).ConfigureAwait(true);

                if (response.IsSuccessStatusCode)
                {
                    Task<string> task = response.Content.ReadAsStringAsync();
                    // A body containing the JSON literal null also deserializes to null here.
                    RESP = JsonConvert.DeserializeObject<TAB_VERSOES>(task.Result);
                }
                else
                {
                    //there was error
                    await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
                    RESP = null;
                }
            }
            catch (Exception w)
            {
                w.ToString();
            }

            return RESP;

        }

        /// <summary>
        /// Has no try block, so network or parse exceptions reach the caller. A failing status
        /// returns null and a success returns the deserialized price table. The POST carries no
        /// body; the application name travels only in the query string.
        /// </summary>
        public async Task<TAB_PRECOS> GetPrecos(string APLICATIVO)
        {
            var operation = string.Empty;
            // The name is percent-encoded before being appended, so "meu app" becomes "meu%20app".
            // A null APLICATIVO sends an empty parameter value instead of throwing.
            operation = Nuvem.Url("https://billing.example/GetPrecos?APLICATIVO=") + Uri.EscapeDataString(APLICATIVO ?? string.Empty);

            TAB_PRECOS RESP = new TAB_PRECOS();
            HttpClient httpClient = new HttpClient();

            // Passing null content sends a POST with no request body.
            HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(operation, null).ConfigureAwait(true);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                // The body is read synchronously through Result before it is deserialized.
                RESP = JsonConvert.DeserializeObject<TAB_PRECOS>(httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                //there was error
                httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
                // Reached only for a non-success status. Exceptions are not caught here and
                // propagate to the caller.
                RESP = null;
            }

            return RESP;

        }

        /// <summary>
        /// Has no try block, so exceptions from the POST or the deserialization reach the caller. A
        /// failing status returns null immediately, without the erro check below.
        /// </summary>
        public async Task<TAB_ATUALIZAR> Get_Atualizando()
        {
            var operation = string.Empty;
            operation = Nuvem.Url("https://updates.example/Get");

            TAB_ATUALIZAR RESP = new TAB_ATUALIZAR();
            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");
            HttpClient httpClient = new HttpClient();

            // The request body is built the same way as in GetVersoes and carries no caller data.
            HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(operation, content).ConfigureAwait(true);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                RESP = JsonConvert.DeserializeObject<TAB_ATUALIZAR>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                // A response body is kept only when its erro field equals "lordafen". Any other
                // value gives null, just as a failed status does, so callers cannot tell the two
                // cases apart.
                if (RESP.erro != "lordafen")
                {
                    RESP = null;
                }
            }
            else
            {
                //there was error
                httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
                return null;
            }

            return RESP;

        }

        /// <summary>
        /// Holds the caller until the server flag read through the repository is no longer 1. It
        /// polls once per second and shows a loading dialog for the duration. Every network method
        /// here except PegaHoraLocal, GetVersoes, GetPrecos, Get_Atualizando and
        /// UpdateMensagemLordafenAutorizado awaits this first. For example, if the flag reads 1, 1,
        /// 0, the dialog appears at the first poll, two one-second delays pass, and the dialog is
        /// then hidden.
        /// </summary>
        public async Task Verifica_Atualizando_Servidor()
        {
            // The flag comes from the repository's Get_Atualizando, not from the Get_Atualizando
            // method of this class.
            IAtualizandoRepository ATX = new AtualizandoRepository();
            TAB_ATUALIZAR ATUALIZANDO = new TAB_ATUALIZAR();

            // Makes sure ShowLoading runs once per wait instead of on every poll.
            bool mostrei_aviso = false;

            while (true)
            {
                ATUALIZANDO = await ATX.Get_Atualizando();
                // Any value other than 1, including 0, ends the wait.
                if (ATUALIZANDO.ATUALIZAR_INFSE != 1)
                {
                    break;
                }
                else
                {
                    if (mostrei_aviso == false)
                    {
                        mostrei_aviso = true;
                        UserDialogs.Instance.ShowLoading("Um momento, Servidor Nuvem sendo atualizado");
                    }
                    // Spaces the polls one second apart. There is no attempt limit, so the loop
                    // keeps running for as long as the flag stays 1.
                    await Task.Delay(1000).ConfigureAwait(true);
                }
            }
            // Runs even when the first poll already ended the loop and no dialog was shown.
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Mutates the caller's object. After the update wait it blanks Id, zeroes CODIGO and
        /// stamps the logged-in identity and the selected store onto value itself. On a success
        /// status it returns the server's object; otherwise it returns that same mutated input.
        /// </summary>
        public async Task<TAB_IBGE> ProcuraCodigoIbge(TAB_IBGE value)
        {
            await Verifica_Atualizando_Servidor();

            var operation = string.Empty;
            operation = Nuvem.Url("https://notes-service.example/ProcuraCodigoIbge");

            TAB_IBGE Ibge = new TAB_IBGE();
            // This assignment makes Ibge an alias of value, so every change below is visible to
            // the caller and the TAB_IBGE created on the line above is discarded.
            Ibge = value;
            // Whatever the caller had here, the server always receives an empty Id and a zero
            // CODIGO.
            Ibge.Id = string.Empty;
            Ibge.CODIGO = 0;
            // Requires App.AUTORIZADO to be set. If it is null, reading CPF_CNPJ throws a
            // NullReferenceException before any request is sent.
            Ibge.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            Ibge.NUMERO_LOJA = App.LOJA_SELECIONADA;

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(Ibge, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            // Uses the shared static client, so requests from these methods reuse the same
            // HttpClient instance.
            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // Only on success does Ibge stop referring to the caller's object; it then points
                // to the server's copy.
                Ibge = JsonConvert.DeserializeObject<TAB_IBGE>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            // A failing status returns the caller's own instance, now carrying the identity fields
            // stamped above.
            return Ibge;

        }

        /// <summary>
        /// Works like ProcuraCodigoIbge, but keeps the caller's Id and CODIGO. Only IDENTIFICADOR
        /// and NUMERO_LOJA are overwritten on the passed object before it is posted.
        /// </summary>
        public async Task<TAB_IBGE> GetIbge(TAB_IBGE value)
        {
            await Verifica_Atualizando_Servidor();

            var operation = string.Empty;
            operation = Nuvem.Url("https://notes-service.example/GetIbge");

            TAB_IBGE Ibge = new TAB_IBGE();
            // The alias means the stamping below changes the caller's instance.
            Ibge = value;
            Ibge.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            Ibge.NUMERO_LOJA = App.LOJA_SELECIONADA;

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(Ibge, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // On success the server's record replaces the caller's reference; on failure the
                // stamped input is returned.
                Ibge = JsonConvert.DeserializeObject<TAB_IBGE>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return Ibge;

        }

        /// <summary>
        /// Posts the caller's record, stamped with the logged-in identity and the selected store,
        /// for insertion. It returns the server's reply on success or the stamped input on a
        /// failing status.
        /// </summary>
        public async Task<TAB_IBGE> InsertIbge(TAB_IBGE value)
        {
            await Verifica_Atualizando_Servidor();

            var operation = string.Empty;
            operation = Nuvem.Url("https://notes-service.example/InsertIbge");

            TAB_IBGE Ibge = new TAB_IBGE();
            Ibge = value;
            Ibge.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            Ibge.NUMERO_LOJA = App.LOJA_SELECIONADA;

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(Ibge, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // The returned object comes from the server, so fields it fills in appear only in
                // this copy.
                Ibge = JsonConvert.DeserializeObject<TAB_IBGE>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return Ibge;
        }

        /// <summary>
        /// Returns the boolean parsed from the server body. A failing status keeps the initial
        /// false, so a refused delete and a failed request look the same. value must not be null,
        /// because its fields are written before the request.
        /// </summary>
        public async Task<bool> DeleteAllIbge(TAB_IBGE value)
        {
            await Verifica_Atualizando_Servidor();

            bool retorno = false;
            var operation = string.Empty;
            operation = Nuvem.Url("https://notes-service.example/DeleteAllIbge");
            value.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            value.NUMERO_LOJA = App.LOJA_SELECIONADA;

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(value, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // The body must be a JSON true or false; any other body makes DeserializeObject
                // throw to the caller.
                retorno = JsonConvert.DeserializeObject<bool>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return retorno;

        }

        /// <summary>
        /// Waits out any server update, then looks up a CEP through a query string. A failing
        /// status returns the empty TAB_CEP created below rather than null. Exceptions are not
        /// caught.
        /// </summary>
        public async Task<TAB_CEP> BuscaCEP(string CEP)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            TAB_CEP result = new TAB_CEP();
            HttpClient httpClient = new HttpClient();
            // The raw CEP goes through Utils.formatar_string.retira_so_numericos before being
            // placed in the URL.
            var cep = Utils.formatar_string.retira_so_numericos(CEP);
            // The helper's result is appended to the query as is, with no further encoding.
            var url = Nuvem.Url("https://service.example/") + $"GetCEP?CEP={cep}";

            HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(url, null).ConfigureAwait(true);
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                Task<string> task = httpResponseMessage.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<TAB_CEP>(task.Result);
            }
            else
            {
                //there was error
                await httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return result;
        }

        /// <summary>
        /// Sends a TAB_AUTORIZADO in which only CPF_CNPJ, taken from the argument, and NUMERO_LOJA,
        /// taken from App.LOJA_SELECIONADA, depend on input or state. Every other field is a fixed
        /// value. A failing status returns an empty list.
        /// </summary>
        public async Task<List<TAB_AUTORIZADO>> GetFiliais(string CNPJ)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/GetFiliais");

            List<TAB_AUTORIZADO> AUTORIZADOS = new List<TAB_AUTORIZADO>();
            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(new TAB_AUTORIZADO {
                CPF_CNPJ = CNPJ,
                NUMERO_LOJA = App.LOJA_SELECIONADA,
                ATIVO = false,
                BLOQUEADO_PAGAMENTO = false,
                DATA_INCLUIDO = DateTime.Now,
                DATA_ULTIMO_ACESSO = DateTime.Now,
                DATA_VALIDADE = DateTime.Now,
                LOJA_SELECIONADA = 1,
                NOME_LOJA = "",
                PERMITE_VER_LOJAS = 1,
                SERIAL_APARELHO = "",
                SOLICITADO_POR = "",
                SOU_REVENDA = true
            }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");
            

            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // If the body is the JSON literal null, the method returns null rather than the
                // empty list.
                AUTORIZADOS = JsonConvert.DeserializeObject<List<TAB_AUTORIZADO>>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return AUTORIZADOS;

        }


        /// <summary>
        /// Builds a fresh request from the logged-in CPF_CNPJ, the selected store, the given serial
        /// and the ATIVADO flag, with fixed values for the rest. It returns the server's record on
        /// success or this request object on a failing status.
        /// </summary>
        public async Task<TAB_AUTORIZADO> GetAutorizado(string SERIAL_APARELHO, bool ATIVADO)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/GetAutorizado");

            TAB_AUTORIZADO REL = new TAB_AUTORIZADO();
            // Depends on App.AUTORIZADO already being set. Calling this before login state exists
            // throws here.
            REL.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
            REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
            REL.ATIVO = ATIVADO;
            REL.BLOQUEADO_PAGAMENTO = false;
            // Every date field is sent as the current local time, with no time zone marker because
            // of the serializer settings below.
            REL.DATA_INCLUIDO = DateTime.Now;
            REL.DATA_ULTIMO_ACESSO = DateTime.Now;
            REL.DATA_VALIDADE = DateTime.Now;
            REL.LOJA_SELECIONADA = 1;
            REL.NOME_LOJA = "";
            REL.PERMITE_VER_LOJAS = 1;
            REL.SERIAL_APARELHO = SERIAL_APARELHO;
            REL.SOLICITADO_POR = "";
            REL.SOU_REVENDA = true;
            REL.DESBLOQUEADO_PELO_CNPJ = "";
            REL.DESBLOQUEADO_PELO_NOME = "";
            REL.DESBLOQUEADO_PELO_SERIAL = "";
            REL.NOME_REVENDA_DESBLOQUEOU = "";
            REL.DATA_DESBLOQUEADO = DateTime.Now;

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                REL = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return REL;

        }

        /// <summary>
        /// Mutates the caller's record before posting it. The four unlock text fields are blanked,
        /// DATA_DESBLOQUEADO is set to now, and both VERSAOAPP and VERSAOATUAL are set to
        /// App.VERSAO. It returns the server's record on success or the mutated input otherwise.
        /// </summary>
        public async Task<TAB_AUTORIZADO> InsertAutorizado(TAB_AUTORIZADO autorizado)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/InsertAutorizado");

            TAB_AUTORIZADO REL = new TAB_AUTORIZADO();
            // This assignment makes REL an alias of autorizado, so the blanking below also clears
            // any unlock data the caller held.
            REL = autorizado;
            REL.DESBLOQUEADO_PELO_CNPJ = "";
            REL.DESBLOQUEADO_PELO_NOME = "";
            REL.DESBLOQUEADO_PELO_SERIAL = "";
            REL.NOME_REVENDA_DESBLOQUEOU = "";
            REL.DATA_DESBLOQUEADO = DateTime.Now;
            // Both version fields get the same value on insert, while UpdateAutorizado sets only
            // VERSAOAPP.
            REL.VERSAOAPP = App.VERSAO;
            REL.VERSAOATUAL = App.VERSAO; 

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                REL = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return REL;

        }

        /// <summary>
        /// Normalizes the caller's record in place and posts it. The result is the boolean from the
        /// server body, or false on a failing status.
        /// </summary>
        public async Task<bool> DeleteAutorizado(TAB_AUTORIZADO autorizado)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            bool ret = false;

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/DeleteAutorizado");


            TAB_AUTORIZADO REL = new TAB_AUTORIZADO();
            REL = autorizado;
            // A null or empty value becomes "", so the JSON carries an empty string instead of
            // null. Fields that already have text are left unchanged.
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_CNPJ))
            {
                REL.DESBLOQUEADO_PELO_CNPJ = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_NOME))
            {
                REL.DESBLOQUEADO_PELO_NOME = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_SERIAL))
            {
                REL.DESBLOQUEADO_PELO_SERIAL = "";
            }
            if (string.IsNullOrEmpty(REL.NOME_REVENDA_DESBLOQUEOU))
            {
                REL.NOME_REVENDA_DESBLOQUEOU = "";
            }
            // A year below 2019, such as the default DateTime with year 1, is replaced by the
            // current local time. Later dates are kept.
            if (REL.DATA_DESBLOQUEADO.Year < 2019)
            {
                REL.DATA_DESBLOQUEADO = DateTime.Now;
            }


            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return ret;

        }

        /// <summary>
        /// Applies the same in-place normalization as DeleteAutorizado. It then stamps VERSAOAPP
        /// with App.VERSAO and passes DESBLOQUEADO_PELO_CNPJ through retira_so_numericos before
        /// posting.
        /// </summary>
        public async Task<TAB_AUTORIZADO> UpdateAutorizado(TAB_AUTORIZADO autorizado)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/UpdateAutorizado");


            TAB_AUTORIZADO REL = new TAB_AUTORIZADO();
            REL = autorizado;
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_CNPJ))
            {
                REL.DESBLOQUEADO_PELO_CNPJ = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_NOME))
            {
                REL.DESBLOQUEADO_PELO_NOME = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_SERIAL))
            {
                REL.DESBLOQUEADO_PELO_SERIAL = "";
            }
            if (string.IsNullOrEmpty(REL.NOME_REVENDA_DESBLOQUEOU))
            {
                REL.NOME_REVENDA_DESBLOQUEOU = "";
            }
            // The same year cutoff as in DeleteAutorizado replaces unset or early unlock dates
            // with the current time.
            if (REL.DATA_DESBLOQUEADO.Year < 2019)
            {
                REL.DATA_DESBLOQUEADO = DateTime.Now;
            }
            REL.VERSAOAPP = App.VERSAO;
            // Runs after the empty-string normalization above, so the helper always receives a
            // non-null string.
            REL.DESBLOQUEADO_PELO_CNPJ = Utils.formatar_string.retira_so_numericos(REL.DESBLOQUEADO_PELO_CNPJ);

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // On success the server's copy is returned; on a failing status it is the caller's
                // normalized object.
                REL = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return REL;

        }

        /// <summary>
        /// Uses the same normalization as DeleteAutorizado but returns a TAB_AUTORIZADO instead of
        /// a boolean. It adds no version stamp and does not reformat the CNPJ.
        /// </summary>
        public async Task<TAB_AUTORIZADO> ExcluirAutorizado(TAB_AUTORIZADO autorizado)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/ExcluirAutorizado");


            TAB_AUTORIZADO REL = new TAB_AUTORIZADO();
            REL = autorizado;
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_CNPJ))
            {
                REL.DESBLOQUEADO_PELO_CNPJ = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_NOME))
            {
                REL.DESBLOQUEADO_PELO_NOME = "";
            }
            if (string.IsNullOrEmpty(REL.DESBLOQUEADO_PELO_SERIAL))
            {
                REL.DESBLOQUEADO_PELO_SERIAL = "";
            }
            if (string.IsNullOrEmpty(REL.NOME_REVENDA_DESBLOQUEOU))
            {
                REL.NOME_REVENDA_DESBLOQUEOU = "";
            }
            if (REL.DATA_DESBLOQUEADO.Year < 2019)
            {
                // As in the other variants, an unset or pre-2019 unlock date is replaced with the
                // current time.
                REL.DATA_DESBLOQUEADO = DateTime.Now;
            }

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);

            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                REL = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return REL;

        }

        /// <summary>
        /// Asks the server for records whose DESBLOQUEADO_PELO_CNPJ field is set to the logged-in
        /// CPF_CNPJ; every other request field keeps its default value. A failing status returns an
        /// empty list.
        /// </summary>
        public async Task<List<TAB_AUTORIZADO>> GetClientesRevenda()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);

            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/GetClientesRevenda");

            List<TAB_AUTORIZADO> AUTORIZADOS = new List<TAB_AUTORIZADO>();
            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(new TAB_AUTORIZADO {
                DESBLOQUEADO_PELO_CNPJ = App.AUTORIZADO.CPF_CNPJ
            }, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await client.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                AUTORIZADOS = JsonConvert.DeserializeObject<List<TAB_AUTORIZADO>>(task.Result);
                // Sorts ascending by NOME_LOJA with the default string comparer. Null names come
                // first, and records with equal names keep the order the server sent them in.
                AUTORIZADOS = AUTORIZADOS.OrderBy(s => s.NOME_LOJA).ToList();
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return AUTORIZADOS;

        }

        /// <summary>
        /// Unlike the other Autorizado methods, this one neither waits for the server update check
        /// nor normalizes fields. It posts the given record unchanged with a per-call HttpClient. A
        /// failing status returns an empty TAB_AUTORIZADO, not the input.
        /// </summary>
        public async Task<TAB_AUTORIZADO> UpdateMensagemLordafenAutorizado(TAB_AUTORIZADO autorizado)
        {
            HttpClient httpClient = new HttpClient();
            var operation = string.Empty;
            operation = Nuvem.Url("https://service.example/UpdateMensagemLordafenAutorizado");

            TAB_AUTORIZADO RET = new TAB_AUTORIZADO();

            //Cria um objeto JSON para converter os valores. 
            var content = new StringContent(JsonConvert.SerializeObject(autorizado, Formatting.Indented,
                new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                }), System.Text.Encoding.UTF8, "application/json");


            HttpResponseMessage response = await httpClient.PostAsync(operation, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> task = response.Content.ReadAsStringAsync();
                // On success the server's record replaces the empty placeholder created above.
                RET = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(task.Result);
            }
            else
            {
                //there was error
                await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            return RET;

        }




    }


}
