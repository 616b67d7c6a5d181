/*
 * Wraps two remote services. Four methods call an external gateway, choosing between a QA base and
 * a production base by App.ConectCar.PRODUCAO_TESTE. Four more call a backend that stores the
 * per-store settings record TAB_CONECTCAR, and CriaPadraoConectCar stores a default record through
 * InsertConectCar. The gateway calls take the agreement code, user and password from App.ConectCar
 * and the CPF/CNPJ from App.AUTORIZADO, so those must be loaded before any of them runs. Each
 * gateway method builds a fresh result, sends one request on a new HttpClient, deserializes the
 * JSON body on success and catches exceptions. The backend methods first await
 * Database.Verifica_Atualizando_Servidor, catch nothing, and return an empty record or false on a
 * non-success status.
 */
using aldeVio.ModelConectCar;
using aldeVio.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace aldeVio.Helpers
{
    public class ConectCarHelper
    {
        /// <summary>
        /// Looks up a customer by plate with a GET and returns the gateway's answer, or a default
        /// ConectCar_Retorno when the request throws.
        /// </summary>
        public async Task<ConectCar_Retorno> ConsultarCliente(string PLACA)
        {
            ConectCar_Retorno RETORNO = new ConectCar_Retorno();
            string server = "";

            // False selects the QA base and true selects the production base; every gateway method
            // repeats this same choice.
            if (!App.ConectCar.PRODUCAO_TESTE)
            {
                server = Nuvem.Url("https://conectcarapigateway-qa.azure-api.net/autorizador/estacionamento/api/v1/"); // CASO ESTEJAM TESTANDO USAR ESSE LINK
            }
            else
            {
                server = Nuvem.Url("https://gateway.ConectCar.com/estacionamento/api/v1/"); // CASO ESTEJAM EM PRODUCAO USAR ESSE LINK
            }
            // The values are interpolated into the query string as they are; for example, plate
            // ABC1D23 and agreement code 123 give
            // "clientes?Placa=ABC1D23&codigoConveniado=123&identificador=" followed by the
            // CPF/CNPJ.
            string parametros = $"clientes?Placa={PLACA}&codigoConveniado={App.ConectCar.CODIGOCONVENIADO.ToString()}&identificador={App.AUTORIZADO.CPF_CNPJ}";
            server += parametros;
            try
            {
                // A new client is created on each call, and the Usuario and Senha headers carry
                // the App.ConectCar credentials on every gateway request.
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Add("Usuario", App.ConectCar.USUARIO);
                client.DefaultRequestHeaders.Add("Senha", App.ConectCar.SENHA);
                // HTTP GET
                HttpResponseMessage response = await client.GetAsync(server).ConfigureAwait(true);
                // On success RETORNO is replaced by the deserialized body, and Result.Result waits
                // synchronously for the read started just above it.
                if (response.IsSuccessStatusCode)
                {
                    Task<string> Result = response.Content.ReadAsStringAsync();
                    RETORNO = JsonConvert.DeserializeObject<ConectCar_Retorno>(Result.Result);
                }
                else
                {
                    // On a non-success status the raw response body is stored as the first
                    // notification and Sucesso is set to false, so the caller can show the
                    // gateway's own message.
                    var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    RETORNO.Sucesso = false;
                    RETORNO.Notificacoes[0] = resultType;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown by the request, the header setup or the deserialization
                // ends here, and the method returns RETORNO as it stood at that point.
                string erro = ex.ToString();
            }

            return RETORNO;
        }

        /// <summary>
        /// Asks the gateway to authorize a charge for one parking entry, POSTing a body built from
        /// the entry, the caller's customer token and the App settings.
        /// </summary>
        public async Task<ConectCar_Retorno_Autorizacao> SolicitarAutorizacao(TAB_ENTRADA _entrada, int TOKEN_CLIENTE)
        {
            ConectCar_Retorno_Autorizacao RETORNO = new ConectCar_Retorno_Autorizacao();
            string server = "";
            if (!App.ConectCar.PRODUCAO_TESTE)
            {
                server = Nuvem.Url("https://conectcarapigateway-qa.azure-api.net/autorizador/estacionamento/api/v1/pagamentosPorPlaca/solicitarAutorizacao"); // CASO ESTEJAM TESTANDO USAR ESSE LINK
            }
            else
            {
                server = Nuvem.Url("https://gateway.ConectCar.com/estacionamento/api/v1/pagamentosPorPlaca/solicitarAutorizacao"); // CASO ESTEJAM EM PRODUCAO USAR ESSE LINK
            }

            ConectCar_Pede_Autorizacao PEDIR = new ConectCar_Pede_Autorizacao();

            PEDIR.PLACA = _entrada.PLACA;

            PEDIR.CodigoConveniado = App.ConectCar.CODIGOCONVENIADO.ToString();
            // The entry time comes from the record; the exit time is the moment this request is
            // built.
            PEDIR.DataHoraEntrada = _entrada.DATA_ENTRADA;
            PEDIR.DataHoraSaida = DateTime.Now;
            // The amount charged is the stay plus the services, for example TOTAL_ESTADIA 10.00
            // plus TOTAL_SERVICO 2.50 gives ValorCobrado 12.50, and the discount value and its
            // reason are both sent as 0.
            PEDIR.ValorCobrado = _entrada.TOTAL_ESTADIA + _entrada.TOTAL_SERVICO;
            PEDIR.ValorDeDesconto = 0;
            PEDIR.MotivoDesconto = 0;
            PEDIR.TempoDePermanencia = _entrada.TOTAL_TEMPO_UTILIZADO;

            PEDIR.EhMensalista = false;
            PEDIR.MotivoDesconto = 0;
            // The entry's sequential number is used as the ticket, and CapturarTransacao sends
            // this same value for the same entry.
            PEDIR.Ticket = _entrada.SEQUENCIAL_ENTRADA.ToString();

            PEDIR.Token = TOKEN_CLIENTE.ToString();
            PEDIR.Identificador = App.AUTORIZADO.CPF_CNPJ;

            // The body is indented JSON written with DateTimeZoneHandling.Local, so
            // DataHoraEntrada and DataHoraSaida are serialized as local times.
            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Add("Usuario", App.ConectCar.USUARIO);
                client.DefaultRequestHeaders.Add("Senha", App.ConectCar.SENHA);
                // Serializa a requisicao em Json com o StringContent
                StringContent contentPost = new StringContent(JsonConvert.SerializeObject(PEDIR, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local }), Encoding.UTF8, "application/json");
                // HTTP POST
                HttpResponseMessage response = await client.PostAsync(server, contentPost).ConfigureAwait(true);
                // Handles success, failure and exceptions the same way as ConsultarCliente.
                if (response.IsSuccessStatusCode)
                {
                    Task<string> Result = response.Content.ReadAsStringAsync();
                    RETORNO = JsonConvert.DeserializeObject<ConectCar_Retorno_Autorizacao>(Result.Result);
                }
                else
                {
                    var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    RETORNO.Sucesso = false;
                    RETORNO.Notificacoes[0] = resultType;
                }
            }
            catch (Exception ex)
            {
                string erro = ex.ToString();
            }

            return RETORNO;
        }

        /// <summary>
        /// Captures an authorized payment with a PUT: the authorization code goes into the path,
        /// and the body repeats the plate, ticket, agreement code and CPF/CNPJ of the entry.
        /// </summary>
        public async Task<ConectCarRetornoCapturarTransacao> CapturarTransacao(TAB_ENTRADA _entrada, string CODIGOAUTORIZACAO)
        {
            ConectCarRetornoCapturarTransacao RETORNO = new ConectCarRetornoCapturarTransacao();
            string server = "";

            if (!App.ConectCar.PRODUCAO_TESTE)
            {
                server = Nuvem.Url("https://conectcarapigateway-qa.azure-api.net/autorizador/estacionamento/api/v1/"); // CASO ESTEJAM TESTANDO USAR ESSE LINK
            }
            else
            {
                server = Nuvem.Url("https://gateway.ConectCar.com/estacionamento/api/v1/"); // CASO ESTEJAM EM PRODUCAO USAR ESSE LINK
            }


            // With code "A1" the base is extended by "pagamentosPorPlaca/A1/Capturar"; this runs
            // before the try, so a null code throws to the caller instead of being caught.
            server += $"pagamentosPorPlaca/{CODIGOAUTORIZACAO.ToString()}/Capturar";

            ConectCar_Capturar_Transacao Capturar = new ConectCar_Capturar_Transacao();
            Capturar.CodigoConveniado = App.ConectCar.CODIGOCONVENIADO.ToString();
            Capturar.Placa = _entrada.PLACA;
            Capturar.Ticket = _entrada.SEQUENCIAL_ENTRADA.ToString();

            Capturar.Identificador = App.AUTORIZADO.CPF_CNPJ;

            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Add("Usuario", App.ConectCar.USUARIO);
                client.DefaultRequestHeaders.Add("Senha", App.ConectCar.SENHA);
                // Serializa a requisicao em Json com o StringContent
                StringContent contentPost = new StringContent(JsonConvert.SerializeObject(Capturar, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local }), Encoding.UTF8, "application/json");
                // HTTP PUT
                HttpResponseMessage response = await client.PutAsync(server, contentPost).ConfigureAwait(true);
                // Uses the same success and failure handling as the other gateway calls.
                if (response.IsSuccessStatusCode)
                {
                    Task<string> Result = response.Content.ReadAsStringAsync();
                    RETORNO = JsonConvert.DeserializeObject<ConectCarRetornoCapturarTransacao>(Result.Result);
                }
                else
                {
                    var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    RETORNO.Sucesso = false;
                    RETORNO.Notificacoes[0] = resultType;
                }
            }
            catch (Exception ex)
            {
                string erro = ex.ToString();
            }

            return RETORNO;
        }

        /// <summary>
        /// Lists the gateway's payments for one day; unlike the other gateway calls, a failed
        /// status leaves RETORNO empty and records no notification.
        /// </summary>
        public async Task<ConectCar_Transacoes> ConsultarTransacoes(DateTime _data)
        {
            ConectCar_Transacoes RETORNO = new ConectCar_Transacoes();
            string server = "";

            if (!App.ConectCar.PRODUCAO_TESTE)
            {
                server = Nuvem.Url("https://conectcarapigateway-qa.azure-api.net/autorizador/estacionamento/api/v1/"); // CASO ESTEJAM TESTANDO USAR ESSE LINK
            }
            else
            {
                server = Nuvem.Url("https://gateway.ConectCar.com/estacionamento/api/v1/"); // CASO ESTEJAM EM PRODUCAO USAR ESSE LINK
            }


            // The date is written day/month/year with a two-digit day and month and a four-digit
            // year, followed by the CPF/CNPJ and the agreement code.
            server += $"/pagamentosPorPlaca?data={String.Format("{0:dd/MM/yyyy}", _data)}&Identificador={App.AUTORIZADO.CPF_CNPJ}&codigoConveniado={App.ConectCar.CODIGOCONVENIADO.ToString()}";

            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Add("Usuario", App.ConectCar.USUARIO);
                client.DefaultRequestHeaders.Add("Senha", App.ConectCar.SENHA);
                // HTTP GET
                HttpResponseMessage response = await client.GetAsync(server).ConfigureAwait(true);
                if (response.IsSuccessStatusCode)
                {
                    Task<string> Result = response.Content.ReadAsStringAsync();
                    RETORNO = JsonConvert.DeserializeObject<ConectCar_Transacoes>(Result.Result);
                }
                else
                {
                    var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                string erro = ex.ToString();
            }

            return RETORNO;
        }

        /// <summary>
        /// Reads the settings record for the current store from the backend, sending only
        /// IDENTIFICADOR and NUMERO_LOJA as the key.
        /// </summary>
        public async Task<TAB_CONECTCAR> GetConectCar()
        {
            // Começa verificando se nao esta atualizando no servidor
            DatabaseHelper Database = new DatabaseHelper();
            // This is awaited before any request is built, so the backend call starts only after
            // the check completes.
            await Database.Verifica_Atualizando_Servidor().ConfigureAwait(true);

            string server = Nuvem.Url(@"https://nfse-backend.example/GetConectCar");
            HttpClient client = new HttpClient();

            TAB_CONECTCAR CLIENTE = new TAB_CONECTCAR();
            CLIENTE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CLIENTE.NUMERO_LOJA = App.AUTORIZADO.LOJA_SELECIONADA;
            // The backend calls serialize with DateTimeZoneHandling.Unspecified, unlike the
            // gateway calls, which use Local.
            var contentPost = new StringContent(JsonConvert.SerializeObject(CLIENTE, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(server, contentPost).ConfigureAwait(true);
            // On a non-success status the request object itself is returned, so the caller gets a
            // record holding only the two key fields.
            if (response.IsSuccessStatusCode)
            {
                Task<string> Result = response.Content.ReadAsStringAsync();
                CLIENTE = JsonConvert.DeserializeObject<TAB_CONECTCAR>(Result.Result);
            }
            else
            {
                var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return CLIENTE;
        }

        /// <summary>
        /// Saves a settings record and changes the caller's instance: the key fields are
        /// overwritten with the current CPF/CNPJ and store, and null credentials become empty
        /// strings before serialization.
        /// </summary>
        public async Task<TAB_CONECTCAR> InsertConectCar(TAB_CONECTCAR ConectCar)
        {
            // Começa verificando se nao esta atualizando no servidor
            DatabaseHelper Database = new DatabaseHelper();
            await Database.Verifica_Atualizando_Servidor().ConfigureAwait(true);

            string server = Nuvem.Url(@"https://nfse-backend.example/InsertConectCar");
            HttpClient client = new HttpClient();

            ConectCar.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            ConectCar.NUMERO_LOJA = App.AUTORIZADO.LOJA_SELECIONADA;

            if (ConectCar.USUARIO == null)
            {
                ConectCar.USUARIO = "";
            }

            if (ConectCar.SENHA == null)
            {
                ConectCar.SENHA = "";
            }

            // This empty record is what the caller gets back when the backend answers with a
            // non-success status.
            TAB_CONECTCAR RET = new TAB_CONECTCAR();

            var contentPost = new StringContent(JsonConvert.SerializeObject(ConectCar, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(server, contentPost).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> Result = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_CONECTCAR>(Result.Result);
            }
            else
            {
                var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return RET;
        }

        /// <summary>
        /// Deletes a record by sending the instance exactly as it was passed, without refreshing
        /// the key fields, and reads the backend's answer as a JSON boolean.
        /// </summary>
        public async Task<bool> DeleteConectCar(TAB_CONECTCAR ConectCar)
        {
            // Começa verificando se nao esta atualizando no servidor
            DatabaseHelper Database = new DatabaseHelper();
            await Database.Verifica_Atualizando_Servidor().ConfigureAwait(true);

            // Stays false unless a success response deserializes to true.
            bool result = false;

            string server = Nuvem.Url(@"https://nfse-backend.example/DeleteConectCar");
            HttpClient client = new HttpClient();

            var contentPost = new StringContent(JsonConvert.SerializeObject(ConectCar, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(server, contentPost).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> Result = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<bool>(Result.Result);
            }
            else
            {
                var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Updates a record using the same key overwrite and null-credential handling as
        /// InsertConectCar, returning the backend's boolean answer or false on a failed status.
        /// </summary>
        public async Task<bool> UpdateConectCar(TAB_CONECTCAR ConectCar)
        {
            // Começa verificando se nao esta atualizando no servidor
            DatabaseHelper Database = new DatabaseHelper();
            await Database.Verifica_Atualizando_Servidor().ConfigureAwait(true);

            bool result = false;

            string server = Nuvem.Url(@"https://nfse-backend.example/UpdateConectCar");
            HttpClient client = new HttpClient();

            ConectCar.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            ConectCar.NUMERO_LOJA = App.AUTORIZADO.LOJA_SELECIONADA;

            if (ConectCar.USUARIO == null)
            {
                ConectCar.USUARIO = "";
            }

            if (ConectCar.SENHA == null)
            {
                ConectCar.SENHA = "";
            }

            var contentPost = new StringContent(JsonConvert.SerializeObject(ConectCar, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(server, contentPost).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                Task<string> Result = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<bool>(Result.Result);
            }
            else
            {
                var resultType = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Builds a blank record for the current store, with feature use and PRODUCAO_TESTE off and
        /// no credentials, and returns whatever InsertConectCar gives back for it.
        /// </summary>
        public async Task<TAB_CONECTCAR> CriaPadraoConectCar()
        {
            TAB_CONECTCAR RET = new TAB_CONECTCAR();
            RET.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            RET.NUMERO_LOJA = App.AUTORIZADO.LOJA_SELECIONADA;
            RET.USUARIO = "";
            RET.SENHA = "";
            RET.CODIGOCONVENIADO = 0;
            RET.USA_CONECTCAR = false;
            RET.PRODUCAO_TESTE = false;
            RET.ERRO = "";

            return await InsertConectCar(RET).ConfigureAwait(true);
        }
    }
}
