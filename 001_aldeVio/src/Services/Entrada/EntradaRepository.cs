/*
 * Gives the application a repository for TAB_ENTRADA records, each method awaiting one
 * DatabaseHelper call with the same arguments and returning its value as is. Besides lookups by
 * ID, by CPFCNPJ and by plate plus sequence number, it offers a total count and an OFFSET/FETCH
 * page so callers can walk the list in pieces. It also exposes counting queries keyed by plate,
 * cpf or room code.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Entrada
{
    public class EntradaRepository : IEntradaRepository
    {
        /// <summary>
        /// Own helper per instance, created in the constructor before any method can run.
        /// </summary>
        private DatabaseHelper _databaseHelper;

        public EntradaRepository()
        {
            _databaseHelper = new DatabaseHelper();
        }

        public async Task<int> GetCountAllEntrada()
        {
            // ConfigureAwait(true) resumes on the captured context, which is also what a plain
            // await does, so this and the paged call behave like the other methods.
            return await _databaseHelper.GetCountAllEntrada().ConfigureAwait(true);
        }

        public async Task<List<TAB_ENTRADA>> GetAllEntradaPaginada(int OFFSET, int FETCH)
        {
            return await _databaseHelper.GetAllEntradaPaginada(OFFSET, FETCH).ConfigureAwait(true);
        }

        public async Task<bool> DeleteEntrada(TAB_ENTRADA SEQUENCIAL)
        {
            return await _databaseHelper.DeleteEntrada(SEQUENCIAL);
        }

        public async Task<TAB_ENTRADA> GetEntrada(string ID)
        {
            return await _databaseHelper.GetEntrada(ID);
        }

        public async Task<TAB_ENTRADA> GetEntradaCPFCNPJCLIENTE(string CPFCNPJ)
        {
            return await _databaseHelper.GetEntradaCPFCNPJCLIENTE(CPFCNPJ);
        }

        public async Task<TAB_ENTRADA> GetEntradaPlacaSequencial(string PLACA, int SEQ)
        {
            return await _databaseHelper.GetEntradaPlacaSequencial(PLACA, SEQ);
        }

        public async Task<List<TAB_ENTRADA>> GetAllEntrada()
        {
            return await _databaseHelper.GetAllEntrada();
        }

        public async Task<TAB_ENTRADA> InsertEntrada(TAB_ENTRADA entrada)
        {
            return await _databaseHelper.InsertEntrada(entrada);
        }

        public async Task<bool> VerificaEstacionado(string PLACA)
        {
            return await _databaseHelper.VerificaEstacionado(PLACA);
        }

        public async Task<int> Pega_Qtos_Carros_Mensalista_Estacionados(string cpf)
        {
            return await _databaseHelper.Pega_Qtos_Carros_Mensalista_Estacionados(cpf);
        }

        public async Task<int> PegaQteCarrosNaSala(int COD_SALA)
        {
            return await _databaseHelper.PegaQteCarrosNaSala(COD_SALA);
        }
    }
}
