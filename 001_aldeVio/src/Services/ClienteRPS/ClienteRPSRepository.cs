/*
 * Wraps TAB_CLIENTE_RPS access around a DatabaseHelper that it creates. The operations are get,
 * insert, update and delete, an email lookup by CNPJ, and creation of a default record. Each one
 * awaits the helper and returns its value unchanged.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System;
using System.Threading.Tasks;

namespace aldeVio.Services.ClienteRPS
{
    public class ClienteRPSRepository : IClienteRPSRepository
    {
        DatabaseHelper _databaseHelper;

        public ClienteRPSRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        /// <summary>
        /// Despite its name, ID is a whole TAB_CLIENTE_RPS object, and it is passed to the helper
        /// as given.
        /// </summary>
        public async Task<bool> DeleteClienteRPS(TAB_CLIENTE_RPS ID)
        {
            return await _databaseHelper.DeleteClienteRPS(ID);
        }

        /// <summary>
        /// Takes no key, unlike GetEmailClienteRPS, so the helper alone decides which record comes
        /// back.
        /// </summary>
        public async Task<TAB_CLIENTE_RPS> GetClienteRPS()
        {
            return await _databaseHelper.GetClienteRPS ();
        }

        public async Task<TAB_CLIENTE_RPS> InsertClienteRPS(TAB_CLIENTE_RPS cli)
        {
            return await _databaseHelper.InsertClienteRPS(cli);
        }

        public async Task<bool> UpdateClienteRPS(TAB_CLIENTE_RPS cli)
        {
            return await _databaseHelper.UpdateClienteRPS(cli);
        }

        public async Task<TAB_CLIENTE_RPS> CriaPadraoClienteRPS()
        {
            return await _databaseHelper.CriaPadraoClienteRPS();
        }

        public async Task<TAB_CLIENTE_RPS> GetEmailClienteRPS(string CNPJ)
        {
            return await _databaseHelper.GetEmailClienteRPS(CNPJ);
        }

    }
}
