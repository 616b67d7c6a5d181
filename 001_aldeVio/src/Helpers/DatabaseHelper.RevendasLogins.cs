/*
 * Client-side calls to an account backend for resellers, logins and authorized CNPJ records, each
 * turning one JSON POST into a model or a bool. Each method builds the endpoint through Nuvem.Url,
 * serializes its argument (or null) with Newtonsoft using unspecified date-time handling, posts it
 * with a new HttpClient and deserializes the body on a success status. Only the five reseller
 * methods first await Verifica_Atualizando_Servidor from elsewhere in this partial class; the
 * login and CNPJ methods post directly. Failures come back as a default value, except for errors
 * thrown by PostAsync, which lies outside every try block.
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
        /// Looks up one reseller by CNPJ, which is appended directly after "CNPJ=" in the query
        /// string; the lookup key travels only in the URL. A non-success status or a malformed body
        /// returns the new, empty TAB_REVENDA built below, so callers tell "not found" apart by its
        /// fields. A server reply of the JSON null deserializes to null instead.
        /// </summary>
        public async Task<TAB_REVENDA> GetRevendaByCNPJ(string CNPJ)
        {
            // Awaited before the request is built, so the POST starts only after this task
            // completes.
            await Verifica_Atualizando_Servidor();
            var resultado = new TAB_REVENDA();
            var client = new HttpClient();
            var url = Nuvem.Url("https://account-backend.example/GetRevendaByCNPJ?CNPJ=") + CNPJ;
            // Serializing null produces the literal text null, which becomes the request body.
            var jsonSend = JsonConvert.SerializeObject(null, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            // PostAsync sits outside the try, so a connection failure or timeout propagates to the
            // caller instead of yielding the empty default.
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    // The content task is read through .Result rather than awaited, so this line
                    // blocks until the body is available.
                    var Res = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<TAB_REVENDA>(Res.Result);
                    return resultado;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                // Reached when the success body is not valid JSON for TAB_REVENDA; the method then
                // falls back to the empty object created before the request.
                ex.ToString();
                return resultado;
            }
        }
        /// <summary>
        /// Same request shape and fallback as GetRevendaByCNPJ, keyed by reseller name in the
        /// NOME_REVENDA query parameter. The name is concatenated into the URL as given, with no
        /// encoding step in this method.
        /// </summary>
        public async Task<TAB_REVENDA> GetRevenda(string NOME_REVENDA)
        {
            await Verifica_Atualizando_Servidor();
            // Default result, returned unchanged on any non-success status or malformed body.
            var resultado = new TAB_REVENDA();
            var client = new HttpClient();
            var url = Nuvem.Url("https://account-backend.example/GetRevenda?NOME_REVENDA=") + NOME_REVENDA;
            var jsonSend = JsonConvert.SerializeObject(null, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<TAB_REVENDA>(Res.Result);
                    return resultado;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return resultado;
            }
        }
        /// <summary>
        /// Creates a reseller by posting the whole TAB_REVENDA and expects a JSON boolean back.
        /// False is returned both when the server answers false and when the status is unsuccessful
        /// or the body is not a boolean, so false alone does not say which happened.
        /// </summary>
        public async Task<bool> IncluirRevenda(TAB_REVENDA revenda)
        {
            await Verifica_Atualizando_Servidor();
            var resultado = false;
            var client = new HttpClient();
            var url = Nuvem.Url("https://account-backend.example/IncluirRevenda");
            var jsonSend = JsonConvert.SerializeObject(revenda, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    // A body of true or false maps directly; any other body throws here and is
                    // caught below, leaving false.
                    resultado = JsonConvert.DeserializeObject<bool>(Res.Result);
                    return resultado;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return resultado;
            }
        }
        /// <summary>
        /// Same contract as IncluirRevenda against the UpdateRevenda endpoint: the full object is
        /// sent and a JSON boolean is read back, with false on each failure path.
        /// </summary>
        public async Task<bool> UpdateRevenda(TAB_REVENDA revenda)
        {
            await Verifica_Atualizando_Servidor();
            var resultado = false;
            var client = new HttpClient();
            var url = Nuvem.Url("https://account-backend.example/UpdateRevenda");
            var jsonSend = JsonConvert.SerializeObject(revenda, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<bool>(Res.Result);
                    return resultado;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return resultado;
            }
        }
        /// <summary>
        /// Deletion also sends the complete TAB_REVENDA, not just a key field. Returns the server's
        /// boolean, or false on an unsuccessful status or unparseable body.
        /// </summary>
        public async Task<bool> DeleteRevenda(TAB_REVENDA revenda)
        {
            await Verifica_Atualizando_Servidor();
            var resultado = false;
            var client = new HttpClient();
            var url = Nuvem.Url("https://account-backend.example/DeleteRevenda");
            var jsonSend = JsonConvert.SerializeObject(revenda, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<bool>(Res.Result);
                    return resultado;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                return resultado;
            }
        }

        /// <summary>
        /// Posts the login object and returns the TAB_LOGIN the server sends back. It does not
        /// await Verifica_Atualizando_Servidor first. A failed status, or any exception in the bare
        /// catch, returns a new empty TAB_LOGIN rather than the object passed in.
        /// </summary>
        public async Task<TAB_LOGIN> LoginExiste(TAB_LOGIN login)
        {
            var url = string.Empty;
            var LST = new TAB_LOGIN();
            url = Nuvem.Url("https://account-backend.example/LoginExiste");
            var json = JsonConvert.SerializeObject(login, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(json, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    LST = JsonConvert.DeserializeObject<TAB_LOGIN>(Res.Result);
                    return LST;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return LST;
                }
            }
            catch
            {
                return LST;
            }
        }

        /// <summary>
        /// Inserts a login and returns the TAB_LOGIN deserialized from the reply. On failure the
        /// caller gets a new empty TAB_LOGIN, not its own argument back.
        /// </summary>
        public async Task<TAB_LOGIN> InsertLogin(TAB_LOGIN login)
        {
            var url = string.Empty;
            var LST = new TAB_LOGIN();
            url = Nuvem.Url("https://account-backend.example/InsertLogin");
            var json = JsonConvert.SerializeObject(login, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(json, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    LST = JsonConvert.DeserializeObject<TAB_LOGIN>(Res.Result);
                    return LST;
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    return LST;
                }
            }
            catch
            {
                return LST;
            }
        }

        /// <summary>
        /// Unlike the other methods the try block never returns; every path falls through to the
        /// single return below, so the result is false unless a success body parses as a boolean.
        /// </summary>
        public async Task<bool> UpdateLogin(TAB_LOGIN login)
        {
            var resultado = false;
            var url = string.Empty;
            url = Nuvem.Url("https://account-backend.example/UpdateLogin");
            var jsonSend = JsonConvert.SerializeObject(login, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(jsonSend, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    var Res = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<bool>(Res.Result);
                }
                else
                {
                    var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                }
            }
            catch { }
            return resultado;
        }

        /// <summary>
        /// Asks whether an authorization record exists and returns the server's boolean; a
        /// non-success status returns false. With no try block here, a success body that is not a
        /// boolean throws to the caller instead of yielding false.
        /// </summary>
        public async Task<bool> ExisteCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value)
        {
            var url = string.Empty;
            bool ret = false;
            url = Nuvem.Url("https://account-backend.example/ExisteCnpjAutorizados");
            var json = JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(json, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Res = response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(Res.Result);
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Inserts an authorization record and returns the object deserialized from the reply. A
        /// failed status yields a new empty TAB_CNPJ_AUTORIZADOS; deserialization errors are not
        /// caught and reach the caller.
        /// </summary>
        public async Task<TAB_CNPJ_AUTORIZADOS> InsertCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value)
        {
            var url = string.Empty;
            var AUT = new TAB_CNPJ_AUTORIZADOS();
            url = Nuvem.Url("https://account-backend.example/InsertCnpjAutorizados");
            var json = JsonConvert.SerializeObject(value, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            });
            var Send_Data = new StringContent(json, Encoding.UTF8, "application/json");
            var client = new HttpClient();
            var response = await client.PostAsync(url, Send_Data).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                var Res = response.Content.ReadAsStringAsync();
                AUT = JsonConvert.DeserializeObject<TAB_CNPJ_AUTORIZADOS>(Res.Result);
            }
            else
            {
                var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return AUT;
            }
            return AUT;
        }
    }
}
