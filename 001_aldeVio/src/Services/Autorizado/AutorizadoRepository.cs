/*
 * Gives callers one entry point for authorized-device, login and authorized-CNPJ data. Every
 * method awaits the DatabaseHelper method of the same name with the same arguments and returns its
 * result untouched. Nothing here validates input or catches errors, so null or empty values pass
 * straight through, and helper exceptions reach the caller through the returned task.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Autorizado
{
    public class AutorizadoRepository : IAutorizadoRepository
    {
        /// <summary>
        /// Built by the constructor rather than injected, so each AutorizadoRepository owns a
        /// separate DatabaseHelper.
        /// </summary>
        DatabaseHelper _databaseHelper;
        public AutorizadoRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }
        public async Task<List<TAB_AUTORIZADO>> GetFiliais(string CNPJ)
        {
            return await _databaseHelper.GetFiliais(CNPJ);
        }

        public async Task<bool> DeleteAutorizado(TAB_AUTORIZADO autorizado)
        {
            return await _databaseHelper.DeleteAutorizado(autorizado);
        }
        /// <summary>
        /// The ATIVADO flag is forwarded together with the serial, and any filtering it implies
        /// happens in the helper.
        /// </summary>
        public async Task<TAB_AUTORIZADO> GetAutorizado(string SERIAL_APARELHO, bool ATIVADO)
        {
            return await _databaseHelper.GetAutorizado(SERIAL_APARELHO, ATIVADO);
        }

        public async Task<TAB_AUTORIZADO> InsertAutorizado(TAB_AUTORIZADO autorizado)
        {
            return await _databaseHelper.InsertAutorizado(autorizado);
        }

        public async Task<TAB_AUTORIZADO> UpdateAutorizado(TAB_AUTORIZADO autorizado)
        {
            return await _databaseHelper.UpdateAutorizado(autorizado);
        }

        /// <summary>
        /// DeleteAutorizado returns a bool, while this method returns a TAB_AUTORIZADO. Callers
        /// pick the one whose return shape they need; both only forward to the helper.
        /// </summary>
        public async Task<TAB_AUTORIZADO> ExcluirAutorizado(TAB_AUTORIZADO autorizado)
        {
            return await _databaseHelper.ExcluirAutorizado(autorizado);
        }

        public async Task<List<TAB_AUTORIZADO>> GetClientesRevenda()
        {
            return await _databaseHelper.GetClientesRevenda();
        }
        public async Task<TAB_AUTORIZADO> UpdateMensagemLordafenAutorizado(TAB_AUTORIZADO autorizado)
        {
            return await _databaseHelper.UpdateMensagemLordafenAutorizado(autorizado);
        }

        public async Task<DateTime> PegaHoraLocal()
        {
            return await _databaseHelper.PegaHoraLocal();
        }


        public async Task<TAB_LOGIN> LoginExiste(TAB_LOGIN login)
        {
            return await _databaseHelper.LoginExiste(login);
        }

        public async Task<TAB_LOGIN> InsertLogin(TAB_LOGIN login)
        {
            return await _databaseHelper.InsertLogin(login);
        }

        public async Task<bool> UpdateLogin(TAB_LOGIN login)
        {
            return await _databaseHelper.UpdateLogin(login);
        }

        /// <summary>
        /// Returns only an existence flag. InsertCnpjAutorizados does no check of its own, so
        /// callers that must avoid duplicates call this first.
        /// </summary>
        public async Task<bool> ExisteCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value)
        {
            return await _databaseHelper.ExisteCnpjAutorizados(value);
            
        }

        public async Task<TAB_CNPJ_AUTORIZADOS> InsertCnpjAutorizados(TAB_CNPJ_AUTORIZADOS value)
        {
            return await _databaseHelper.InsertCnpjAutorizados(value);

        }
    }
}
