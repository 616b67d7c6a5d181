/*
 * Declares asynchronous storage for TAB_AUTORIZADO records, together with TAB_LOGIN and
 * TAB_CNPJ_AUTORIZADOS records. Authorized records are listed by a CNPJ string or as a
 * resale-client list, fetched by serial and an Ativo flag, and inserted or updated. Logins are
 * checked, inserted and updated, and CNPJ entries are checked for existence and then inserted.
 */
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Autorizado
{
    public interface IAutorizadoRepository
    {
        Task<List<TAB_AUTORIZADO>> GetFiliais(string CNPJ);

        Task<bool> DeleteAutorizado(TAB_AUTORIZADO AUT);

        /// <summary>
        /// Both a serial string and a Boolean Ativo are passed, so a caller must supply the flag on
        /// every lookup.
        /// </summary>
        Task<TAB_AUTORIZADO> GetAutorizado(string SERIAL, Boolean Ativo);

        Task<TAB_AUTORIZADO> InsertAutorizado(TAB_AUTORIZADO AUT);

        Task<TAB_AUTORIZADO> UpdateAutorizado(TAB_AUTORIZADO AUT);

        /// <summary>
        /// Unlike DeleteAutorizado, which yields a bool, this returns a TAB_AUTORIZADO.
        /// </summary>
        Task<TAB_AUTORIZADO> ExcluirAutorizado(TAB_AUTORIZADO AUT);

        Task<List<TAB_AUTORIZADO>> GetClientesRevenda();

        Task<TAB_AUTORIZADO> UpdateMensagemLordafenAutorizado(TAB_AUTORIZADO autorizado);

        Task<DateTime> PegaHoraLocal();

        /// <summary>
        /// Returns a TAB_LOGIN rather than a bool, so a caller gets a record back from this check.
        /// </summary>
        Task<TAB_LOGIN> LoginExiste(TAB_LOGIN login);

        Task<TAB_LOGIN> InsertLogin(TAB_LOGIN login);

        Task<bool> UpdateLogin(TAB_LOGIN login);

        Task<bool> ExisteCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value);

        Task<TAB_CNPJ_AUTORIZADOS> InsertCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value);
    }
}
