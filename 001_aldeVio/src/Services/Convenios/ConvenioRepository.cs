/*
 * Serves TAB_CONVENIO records and the related TAB_CONVENIO_DEBITOS and TAB_CONVENIO_PAGO records
 * through one DatabaseHelper that the constructor creates. Each method awaits the helper method of
 * the same name and returns its result unchanged. Filtering, matching on CPF_CNPJ_CODIGO_CONV and
 * any failures are therefore decided in the helper.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Convenios
{
    public class ConvenioRepository : IConvenioRepository
    {
        DatabaseHelper _databaseHelper;

        public ConvenioRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        /// <summary>
        /// Unlike the other methods here, this returns a plain Task, so callers learn of failure
        /// only through an exception, not a result flag.
        /// </summary>
        public async Task DeleteConvenio(TAB_CONVENIO ID)
        {
            await _databaseHelper.DeleteConvenio(ID);
        }

        public async Task<List<TAB_CONVENIO>> GetAllConvenio()
        {
            return await _databaseHelper.GetAllConvenio();
        }

        public async Task<TAB_CONVENIO> GetConvenio(string NOME)
        {
            return await _databaseHelper.GetConvenio(NOME);
        }

        public async Task<TAB_CONVENIO> InsertConvenio(TAB_CONVENIO Convenio)
        {
            return await _databaseHelper.InsertConvenio(Convenio);
        }

        public async Task<bool> UpdateConvenio(TAB_CONVENIO Convenio)
        {
            return await _databaseHelper.UpdateConvenio(Convenio);
        }

        /// <summary>
        /// Takes the same key as DeleteAllConvenioDebito. A caller can therefore list, then remove,
        /// the TAB_CONVENIO_DEBITOS rows for one CPF_CNPJ_CODIGO_CONV value using matching
        /// arguments.
        /// </summary>
        public async Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebitoCPFCNPJ(string CPF_CNPJ_CODIGO_CONV)
        {
            return await _databaseHelper.GetAllConvenioDebitoCPFCNPJ(CPF_CNPJ_CODIGO_CONV);
        }
        public async Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebito()
        {
            return await _databaseHelper.GetAllConvenioDebito();
        }
        public async Task<TAB_CONVENIO_DEBITOS> InsertConvenioDebito(TAB_CONVENIO_DEBITOS convdebito)
        {

            return await _databaseHelper.InsertConvenioDebito(convdebito);
        }

        public async Task<bool> DeleteAllConvenioDebito(string CPF_CNPJ_CODIGO_CONV)
        {
            return await _databaseHelper.DeleteAllConvenioDebito(CPF_CNPJ_CODIGO_CONV);
        }

        /// <summary>
        /// Takes no key, so unlike DeleteAllConvenioDebito nothing here limits it to one
        /// CPF_CNPJ_CODIGO_CONV.
        /// </summary>
        public async Task<bool> ZeraAllConvenioDebito()
        {
            return await _databaseHelper.ZeraAllConvenioDebito();
        }

        public async Task<TAB_CONVENIO_PAGO> InsertConvenioPago(TAB_CONVENIO_PAGO convpago)
        {

            return await _databaseHelper.InsertConvenioPago(convpago);
        }
    }
}
