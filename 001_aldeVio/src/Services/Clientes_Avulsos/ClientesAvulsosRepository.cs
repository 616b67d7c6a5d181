/*
 * Serves TAB_CLIENTES_AVULSOS records by awaiting the DatabaseHelper method of the same name for
 * each call and returning its result. The CPFCNPJ string and the records are not checked before
 * they are passed on. Exceptions from the helper reach callers through the returned task.
 */
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using aldeVio.Helpers;


namespace aldeVio.Services.Clientes_Avulsos
{
    /// <summary>
    /// Has no access modifier, so the class is internal and only reachable from inside this
    /// assembly.
    /// </summary>
    class ClientesAvulsosRepository : IClientesAvulsosRepository
    {
        DatabaseHelper _databaseHelper;

        public ClientesAvulsosRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }


        /// <summary>
        /// The ID parameter is a full TAB_CLIENTES_AVULSOS record and is handed over as is.
        /// </summary>
        public async Task<bool> DeleteClienteAvulso(TAB_CLIENTES_AVULSOS ID)
        {
            return await _databaseHelper.DeleteClienteAvulso(ID);
        }

        public async Task<List<TAB_CLIENTES_AVULSOS>> GetAllClienteAvulso()
        {
            return await _databaseHelper.GetAllClienteAvulso();
        }
        public async Task<TAB_CLIENTES_AVULSOS> GetClienteAvulso(string CPFCNPJ)
        {
            return await _databaseHelper.GetClienteAvulso(CPFCNPJ);
        }

        public async Task<TAB_CLIENTES_AVULSOS> InsertClienteAvulso(TAB_CLIENTES_AVULSOS cli)
        {
            return await _databaseHelper.InsertClienteAvulso(cli);
        }

        public async Task<bool> UpdateClienteAvulso(TAB_CLIENTES_AVULSOS cli)
        {
            return await _databaseHelper.UpdateClienteAvulso(cli);
        }

        public async Task<TAB_CLIENTES_AVULSOS> CriaPadraoClienteAvulso()
        {
            return await _databaseHelper.CriaPadraoClienteAvulso();
        }
        
    }
}
