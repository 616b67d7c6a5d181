/*
 * Gives the app remote calls for TAB_CONVENIO, TAB_MSG, TAB_SENHAS and TAB_CLIENTES_AVULSOS
 * records, and seeds default parameter, message and password records. Each remote method first
 * awaits Verifica_Atualizando_Servidor. It then serializes a request object stamped with
 * App.AUTORIZADO.CPF_CNPJ and, in most cases, App.LOJA_SELECIONADA, posts it as UTF-8 JSON through
 * the shared client field to an address built by Nuvem.Url, and deserializes the body on a success
 * status. A non-success status throws nothing; the method returns its starting value instead. The
 * three CriaPadrao methods fill a record with fixed defaults and pass it to the matching insert
 * method, so App.AUTORIZADO must be non-null before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;

namespace aldeVio.Helpers
{
    public partial class DatabaseHelper
    {
        #region Cria Parametros
        /// <summary>
        /// Builds the default TAB_PARAMETROS record for the current identifier and store and stores
        /// it through InsertParametro, returning whatever that call returns. The record is created
        /// fresh on every call, so calling this twice posts two inserts with the same INX and key
        /// fields.
        /// </summary>
        public async Task<TAB_PARAMETROS> CriaPadrao()
        {
            TAB_PARAMETROS parametros = new TAB_PARAMETROS();
            parametros.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            parametros.NUMERO_LOJA = App.LOJA_SELECIONADA;
            // INX is fixed at 1 here, as in CriaPadraoMSG and CriaPadraoSenha, so every seeded
            // record of these three kinds carries the same index.
            parametros.INX = 1;
            parametros.EMITE_2_ENTRADAS = 0;
            parametros.EMITE_RECIBO = 1;
            parametros.EMITE_2_RECIBOS = 0;
            parametros.EMITE_RECIBO_DIRETO = 1;
            parametros.EMITE_RECIBO_CONTA_ZERADA = 1;
            parametros.IMPRIME_MSG = 1;
            parametros.USA_PROMOCAO = 0;
            parametros.TEMPO_PROMOCAO = 0;
            parametros.VALOR_DESCONTO_PROMOCAO = 0;
            parametros.PERMITE_DAR_DESCONTO_ACRESCIMO = 0;
            parametros.PERMITE_DAR_CORTESIA = 0;
            parametros.TOLERANCIA_MINUTOS_SAIDA = 0;
            // All seven USA_TABELA_* day flags get the same value 1, so every weekday starts out
            // with an identical setting; to change one day's default, only that property needs
            // editing.
            parametros.USA_TABELA_SEGUNDA = 1;
            parametros.USA_TABELA_TERCA = 1;
            parametros.USA_TABELA_QUARTA = 1;
            parametros.USA_TABELA_QUINTA = 1;
            parametros.USA_TABELA_SEXTA = 1;
            parametros.USA_TABELA_SABADO = 1;
            parametros.USA_TABELA_DOMINGO = 1;
            parametros.TOLERANCIA_ENTRADA = 0;
            parametros.GERA_RPS = 0;
            parametros.GERA_NFSE = 0;
            // SERVICO_RPS is the only text field given a value here, and it is plain ASCII, so no
            // accented characters reach the JSON.
            parametros.SERVICO_RPS = "Servicos de Mao de Obra";
            parametros.CONTROLA_MARCA_MODELO = 0;
            parametros.CONTROLA_COR = 0;
            parametros.CONTROLA_VAGA_SALA = 0;
            parametros.CONTROLA_SERVICO = 0;
            parametros.CONTROLA_BOX = 0;
            parametros.CONTROLA_EVENTO = 0;
            parametros.PEDE_TAB_ENTRADA = 0;
            parametros.PEGA_DADOS_CLIENTE = 0;
            parametros.AVULSOS_SO_SERVICO = 0;
            parametros.IMPRIME_CODIGO_BARRAS = 0;
            parametros.IMPRIME_CODIGO_QRCODE = 0;
            parametros.EVENTO_COM_AVULSO = 0;
            parametros.PEDE_DECLARACAO_OBJETOS = 0;
            parametros.PERGUNTA_IMPRIME = 0;
            parametros.IMPRIME_CUPOM_ABERTURA = 0;
            parametros.ENTRADA_POR_SEQUENCIAL = 1;
            parametros.ENTRADA_POR_PLACA = 0;
            // IMPOSTO_TOTAL is a decimal literal (the M suffix), so 5.00 is held exactly rather
            // than as a binary floating-point approximation.
            parametros.IMPOSTO_TOTAL = 5.00M;
            parametros.PEDE_SO_FABRICANTE = 0;
            parametros.PEDE_AVARIA = 0;
            parametros.TROCA_TABELA_APOS = 0;
            parametros.TABELA_APOS_HORA = 0;
            parametros.QUE_HORA_APOS = 0;
            parametros.ZERA_SEQ_ENTRADA = 0;
            parametros.TIRA_FOTO = 0;
            // ConfigureAwait(true) resumes on the captured synchronization context, which in a
            // Xamarin app is normally the UI thread, so callers may keep touching UI objects after
            // awaiting this.
            return await InsertParametro(parametros).ConfigureAwait(true);
        }
        #endregion

        #region Convenios
        /// <summary>
        /// Fetches every TAB_CONVENIO for the current identifier and store and returns them sorted
        /// by NOME. The request body is a blank TAB_CONVENIO carrying only IDENTIFICADOR and
        /// NUMERO_LOJA, with all other properties at their defaults.
        /// </summary>
        public async Task<List<TAB_CONVENIO>> GetAllConvenio()
        {
            // Awaited before the URL and body are built, so it completes before any request goes
            // out; every remote method here keeps this order.
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetAllConvenio");
            List<TAB_CONVENIO> LstConvenio = new List<TAB_CONVENIO>();
            // Indented output only adds whitespace. RoundtripKind writes DateTime values with
            // their Kind kept (UTC with a Z, local with an offset, unspecified with neither), so
            // any date properties on the model reach the server unchanged.
            var json = JsonConvert.SerializeObject(new TAB_CONVENIO()
            {
                IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ,
                NUMERO_LOJA = App.LOJA_SELECIONADA
            }, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            // StringContent with these arguments sets the Content-Type header to application/json
            // with charset utf-8, matching the encoding of the body bytes.
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // No try/catch surrounds the post, so a network failure or timeout from PostAsync
            // reaches the caller as an exception rather than as an empty list.
            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                // The read is not awaited; .Result on the next line blocks until the body string
                // is available.
                var Json = response.Content.ReadAsStringAsync();
                LstConvenio = JsonConvert.DeserializeObject<List<TAB_CONVENIO>>(Json.Result);
                // OrderBy uses the default string comparer, which is culture-sensitive, and is
                // stable, so entries with equal NOME keep server order. If the server body is the
                // literal null, deserialization yields null and OrderBy throws
                // ArgumentNullException.
                LstConvenio = LstConvenio.OrderBy(s => s.NOME).ToList();
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // On a non-success status the list is still the empty one created above, so callers
            // get zero items and cannot tell an empty result from a failed call.
            return LstConvenio;
        }

        /// <summary>
        /// Looks up one TAB_CONVENIO by its CPF_CNPJ within the current identifier and store.
        /// </summary>
        public async Task<TAB_CONVENIO> GetConvenioCPF(string CPF)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetConvenioCPF");
            // CONV is both the request body and the fallback return value. On a non-success status
            // the caller receives this object with only IDENTIFICADOR, NUMERO_LOJA and CPF_CNPJ
            // filled; for example, a failed lookup for a given CPF returns a record whose NOME is
            // still its default.
            TAB_CONVENIO CONV = new TAB_CONVENIO();
            CONV.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CONV.NUMERO_LOJA = App.LOJA_SELECIONADA;
            CONV.CPF_CNPJ = CPF;
            var json = JsonConvert.SerializeObject(CONV, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                // A success body of null replaces CONV with null, so callers must handle both a
                // null result and a half-filled request object.
                CONV = JsonConvert.DeserializeObject<TAB_CONVENIO>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return CONV;
        }

        /// <summary>
        /// Same lookup as GetConvenioCPF but keyed by NOME; the name travels exactly as passed,
        /// with no trimming or case change here.
        /// </summary>
        public async Task<TAB_CONVENIO> GetConvenio(string NOME)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetConvenio");
            TAB_CONVENIO CONV = new TAB_CONVENIO();
            CONV.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CONV.NUMERO_LOJA = App.LOJA_SELECIONADA;
            CONV.NOME = NOME;
            var json = JsonConvert.SerializeObject(CONV, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                CONV = JsonConvert.DeserializeObject<TAB_CONVENIO>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // Returns the deserialized record on success, or otherwise the request object with
            // only the three key fields set.
            return CONV;
        }

        /// <summary>
        /// Stamps the passed record with the current identifier and store, blanks its optional
        /// address and phone fields, and posts it. The caller's object is changed in place, so
        /// those changes remain after the call even if the post fails.
        /// </summary>
        public async Task<TAB_CONVENIO> InsertConvenio(TAB_CONVENIO convenio)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/InsertConvenio");

            convenio.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            convenio.NUMERO_LOJA = App.LOJA_SELECIONADA;

            // Each of these five checks turns a null into "", so the JSON carries an empty string
            // rather than null for RUA, NUMERO, COMPLEMENTO, TELEFONE and CEP. An existing empty
            // value is reassigned to "" with no effect, and other string fields are sent as they
            // are.
            if (String.IsNullOrEmpty(convenio.RUA))
                convenio.RUA = "";

            if (String.IsNullOrEmpty(convenio.NUMERO))
                convenio.NUMERO = "";

            if (String.IsNullOrEmpty(convenio.COMPLEMENTO))
                convenio.COMPLEMENTO = "";

            if (String.IsNullOrEmpty(convenio.TELEFONE))
                convenio.TELEFONE = "";

            if (String.IsNullOrEmpty(convenio.CEP))
                convenio.CEP = "";

            // RET starts as an empty record, so on a non-success status the caller gets a
            // TAB_CONVENIO with all properties at defaults rather than the object it passed in.
            TAB_CONVENIO RET = new TAB_CONVENIO();
            var json = JsonConvert.SerializeObject(convenio, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_CONVENIO>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return RET;
        }

        /// <summary>
        /// Sends the record as it is, without stamping IDENTIFICADOR or NUMERO_LOJA, so those must
        /// already be set on the object, for example because it came from GetAllConvenio or
        /// GetConvenio.
        /// </summary>
        public async Task<Boolean> DeleteConvenio(TAB_CONVENIO convenio)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/DeleteConvenio");

            var json = JsonConvert.SerializeObject(convenio, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                // The success body must be a JSON boolean such as true or false. Result stays
                // false on any non-success status, so false covers both a refused delete and a
                // failed request.
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Like DeleteConvenio, this posts the object unchanged. Unlike InsertConvenio, it neither
        /// stamps the key fields nor blanks null address fields, so nulls go out as JSON null.
        /// </summary>
        public async Task<Boolean> UpdateConvenio(TAB_CONVENIO convenio)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/UpdateConvenio");

            var json = JsonConvert.SerializeObject(convenio, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // True only when the status was successful and the body deserialized to true.
            return result;
        }
        #endregion

        #region Mensagem
        /// <summary>
        /// Fetches the single TAB_MSG record for the current identifier and store; the result is
        /// one object, not a list.
        /// </summary>
        public async Task<TAB_MSG> GetAllMensagem()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetAllMensagem");

            TAB_MSG MSG = new TAB_MSG();
            MSG.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            MSG.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var json = JsonConvert.SerializeObject(MSG, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                // On success MSG is replaced wholesale by the server record, or by null if the
                // body is null. Otherwise the request object with only the two key fields set is
                // returned.
                MSG = JsonConvert.DeserializeObject<TAB_MSG>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return MSG;
        }

        /// <summary>
        /// Stamps the message record with the current identifier and store, changing the caller's
        /// object, and posts it; unlike InsertConvenio it does not blank null strings.
        /// </summary>
        public async Task<TAB_MSG> InsertMensagem(TAB_MSG mensagem)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/InsertMensagem");
            mensagem.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            mensagem.NUMERO_LOJA = App.LOJA_SELECIONADA;
            TAB_MSG RET = new TAB_MSG();
            var json = JsonConvert.SerializeObject(mensagem, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_MSG>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // Returns the server's record on success, else an empty TAB_MSG.
            return RET;
        }

        /// <summary>
        /// Posts the record as given; key fields are not stamped, so they must come from the object
        /// itself.
        /// </summary>
        public async Task<Boolean> DeleteMensagem(TAB_MSG mensagem)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/DeleteMensagem");

            var json = JsonConvert.SerializeObject(mensagem, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Same flow as DeleteMensagem against a different endpoint; the boolean result is false on
        /// any non-success status.
        /// </summary>
        public async Task<Boolean> UpdateMensagem(TAB_MSG mensagem)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/UpdateMensagem");

            var json = JsonConvert.SerializeObject(mensagem, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Builds a TAB_MSG whose every message, warning, header, footer and RPS text is "" rather
        /// than null, then inserts it through InsertMensagem, which sets IDENTIFICADOR and
        /// NUMERO_LOJA again with the same values.
        /// </summary>
        public async Task<TAB_MSG> CriaPadraoMSG()
        {
            TAB_MSG mensagem = new TAB_MSG();
            mensagem.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            mensagem.NUMERO_LOJA = App.LOJA_SELECIONADA;
            mensagem.INX = 1;
            mensagem.MENSAGEM_1 = "";
            mensagem.MENSAGEM_2 = "";
            mensagem.MENSAGEM_3 = "";
            mensagem.MENSAGEM_4 = "";
            mensagem.MENSAGEM_5 = "";
            mensagem.MENSAGEM_6 = "";
            mensagem.MENSAGEM_7 = "";
            mensagem.MENSAGEM_8 = "";
            mensagem.MENSAGEM_AVISO_1 = "";
            mensagem.MENSAGEM_AVISO_2 = "";
            mensagem.MENSAGEM_AVISO_3 = "";
            mensagem.MENSAGEM_AVISO_4 = "";
            mensagem.MENSAGEM_AVISO_5 = "";
            mensagem.MENSAGEM_AVISO_6 = "";
            mensagem.MENSAGEM_AVISO_7 = "";
            mensagem.MENSAGEM_AVISO_8 = "";
            mensagem.MENSAGEM_AVISO_9 = "";
            mensagem.MENSAGEM_AVISO_10 = "";
            mensagem.MENSAGEM_CABECALHO = "";
            mensagem.MENSAGEM_RODAPE = "";
            mensagem.MSG_RPS1 = "";
            mensagem.MSG_RPS2 = "";
            mensagem.MSG_RPS3 = "";
            mensagem.MSG_RPS4 = "";
            mensagem.MSG_RPS5 = "";
            return await InsertMensagem(mensagem).ConfigureAwait(true);
        }
        #endregion

        #region Senhas
        /// <summary>
        /// Fetches the single TAB_SENHAS record for the current identifier and store, with the same
        /// fallback as GetAllMensagem: the request object on a non-success status, or null if the
        /// body is null.
        /// </summary>
        public async Task<TAB_SENHAS> GetAllSenha()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetAllSenha");

            TAB_SENHAS SENHA = new TAB_SENHAS();
            SENHA.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            SENHA.NUMERO_LOJA = App.LOJA_SELECIONADA;

            var json = JsonConvert.SerializeObject(SENHA, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                SENHA = JsonConvert.DeserializeObject<TAB_SENHAS>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return SENHA;
        }

        /// <summary>
        /// Stamps the caller's object with the current identifier and store before posting; on
        /// failure it returns an empty TAB_SENHAS, not the passed object.
        /// </summary>
        public async Task<TAB_SENHAS> InsertSenha(TAB_SENHAS senha)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/InsertSenha");
            senha.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            senha.NUMERO_LOJA = App.LOJA_SELECIONADA;
            TAB_SENHAS RET = new TAB_SENHAS();
            var json = JsonConvert.SerializeObject(senha, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                RET = JsonConvert.DeserializeObject<TAB_SENHAS>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return RET;
        }

        /// <summary>
        /// Sends the record unchanged; false means either a non-success status or a body of false.
        /// </summary>
        public async Task<Boolean> DeleteSenha(TAB_SENHAS senha)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/DeleteSenha");

            var json = JsonConvert.SerializeObject(senha, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Same request shape as DeleteSenha, sent to the update endpoint.
        /// </summary>
        public async Task<Boolean> UpdateSenha(TAB_SENHAS senha)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            Boolean result = false;
            string URL = Nuvem.Url("http://service.example/UpdateSenha");

            var json = JsonConvert.SerializeObject(senha, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<Boolean>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            return result;
        }

        /// <summary>
        /// Seeds the password record with a fixed six-character master value, supervisor slots 1 to
        /// 6 each set to the digit of its own number as a string, and every numeric SENHA_* field
        /// at 0. The record goes through InsertSenha, whose result is returned.
        /// </summary>
        public async Task<TAB_SENHAS> CriaPadraoSenha()
        {
            TAB_SENHAS senha = new TAB_SENHAS();
            senha.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            senha.NUMERO_LOJA = App.LOJA_SELECIONADA;
            senha.INX = 1;
            senha.SENHA_MESTRE = "123456";
            senha.SENHA_SUPERVISOR_1 = "1";
            senha.SENHA_SUPERVISOR_2 = "2";
            senha.SENHA_SUPERVISOR_3 = "3";
            senha.SENHA_SUPERVISOR_4 = "4";
            senha.SENHA_SUPERVISOR_5 = "5";
            senha.SENHA_SUPERVISOR_6 = "6";
            senha.SENHA_RELATORIOS = 0;
            senha.SENHA_TECLA_CADMENS = 0;
            senha.SENHA_TECLA_CAN = 0;
            senha.SENHA_TECLA_CORTESIA = 0;
            senha.SENHA_TECLA_EXCLUI = 0;
            senha.SENHA_TECLA_PAG = 0;
            senha.SENHA_TECLA_PENDURA = 0;
            senha.SENHA_TECLA_PROG = 0;
            senha.SENHA_TECLA_RECEBE = 0;
            senha.SENHA_RPS = 0;
            senha.SENHA_FECHAMENTO = 0;
            return await InsertSenha(senha).ConfigureAwait(true);
        }
        #endregion

        #region Cliente Avulso
        /// <summary>
        /// Fetches every TAB_CLIENTES_AVULSOS for the current identifier, sorted by NOME. Unlike
        /// the TAB_CONVENIO calls, the request carries no NUMERO_LOJA, so the selected store is not
        /// sent.
        /// </summary>
        public async Task<List<TAB_CLIENTES_AVULSOS>> GetAllClienteAvulso()
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetAllClienteAvulso");
            List<TAB_CLIENTES_AVULSOS> LstClientesAvulsos = new List<TAB_CLIENTES_AVULSOS>();
            var json = JsonConvert.SerializeObject(new TAB_CLIENTES_AVULSOS()
            {
                IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ
            }, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                LstClientesAvulsos = JsonConvert.DeserializeObject<List<TAB_CLIENTES_AVULSOS>>(Json.Result);
                // Same sorting and null behaviour as GetAllConvenio: culture-sensitive, stable,
                // and an ArgumentNullException if the body is null.
                LstClientesAvulsos = LstClientesAvulsos.OrderBy(s => s.NOME).ToList();
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // Empty list on a non-success status.
            return LstClientesAvulsos;
        }

        /// <summary>
        /// Looks up one TAB_CLIENTES_AVULSOS by CPF_CNPJ, sending only IDENTIFICADOR and the given
        /// value, with no store number.
        /// </summary>
        public async Task<TAB_CLIENTES_AVULSOS> GetClienteAvulso(string CPFCNPJ)
        {
            await Verifica_Atualizando_Servidor().ConfigureAwait(true);
            string URL = Nuvem.Url("http://service.example/GetClienteAvulso");
            TAB_CLIENTES_AVULSOS CLIENTE = new TAB_CLIENTES_AVULSOS();
            CLIENTE.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            CLIENTE.CPF_CNPJ = CPFCNPJ;
            var json = JsonConvert.SerializeObject(CLIENTE, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await client.PostAsync(URL, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Json = response.Content.ReadAsStringAsync();
                CLIENTE = JsonConvert.DeserializeObject<TAB_CLIENTES_AVULSOS>(Json.Result);
            }
            else
            {
                var contents = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
            }

            // On failure this is the request object with just IDENTIFICADOR and CPF_CNPJ set, so a
            // non-null result does not by itself mean the lookup succeeded.
            return CLIENTE;
        }
        #endregion
    }
}
