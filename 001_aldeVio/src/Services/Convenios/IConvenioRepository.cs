/*
 * Declares asynchronous storage for TAB_CONVENIO records and two related types. Debits are listed
 * whole or by a CPF_CNPJ_CODIGO_CONV string, inserted, deleted by that string, or reset in bulk by
 * ZeraAllConvenioDebito. Paid entries can only be inserted through this interface.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Convenios
{
    public interface IConvenioRepository
    {
        /// <summary>
        /// Returns a plain Task, so the caller gets no success flag, unlike UpdateConvenio's bool.
        /// </summary>
        Task DeleteConvenio(TAB_CONVENIO ID);

        Task<List<TAB_CONVENIO>> GetAllConvenio();

        Task<TAB_CONVENIO> GetConvenio(string NOME);

        Task<TAB_CONVENIO> InsertConvenio(TAB_CONVENIO Convenio);

        Task<bool> UpdateConvenio(TAB_CONVENIO Convenio);

        Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebitoCPFCNPJ(string CPF_CNPJ_CODIGO_CONV );

        Task<List<TAB_CONVENIO_DEBITOS>> GetAllConvenioDebito();

        Task<TAB_CONVENIO_DEBITOS> InsertConvenioDebito(TAB_CONVENIO_DEBITOS convdebito);

        Task<bool> DeleteAllConvenioDebito(string CPF_CNPJ_CODIGO_CONV);

        Task<bool> ZeraAllConvenioDebito();

        Task<TAB_CONVENIO_PAGO> InsertConvenioPago(TAB_CONVENIO_PAGO convpago);

        
    }
}
