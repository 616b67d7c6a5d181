/*
 * Declares asynchronous storage and queries for TAB_ENTRADA records. Records are fetched by ID,
 * CPF/CNPJ or plate plus sequence, listed whole or by page, inserted and deleted. Counts come back
 * as ints for parked monthly-customer cars and cars in a room.
 */
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Entrada
{
    public interface IEntradaRepository
    {
        Task<bool> DeleteEntrada(TAB_ENTRADA SEQUENCIAL);

        Task<TAB_ENTRADA> GetEntrada(string ID);

        Task<int> GetCountAllEntrada();

        /// <summary>
        /// OFFSET and FETCH are ints for paging. GetCountAllEntrada returns the total that a caller
        /// can page through.
        /// </summary>
        Task<List<TAB_ENTRADA>> GetAllEntradaPaginada(int OFFSET, int FETCH);

        Task<TAB_ENTRADA> GetEntradaCPFCNPJCLIENTE(string CPFCNPJ);

        /// <summary>
        /// Needs both the PLACA string and the int SEQ.
        /// </summary>
        Task<TAB_ENTRADA> GetEntradaPlacaSequencial(string PLACA, int SEQ);

        Task<List<TAB_ENTRADA>> GetAllEntrada();

        Task<TAB_ENTRADA> InsertEntrada(TAB_ENTRADA entrada);

        Task<bool> VerificaEstacionado(string PLACA);

        Task<int> Pega_Qtos_Carros_Mensalista_Estacionados(string cpf);

        Task<int> PegaQteCarrosNaSala(int COD_SALA);
    }
}
