/*
 * Declares asynchronous reads that return TAB_ATUALIZAR, TAB_PRECOS and TAB_VERSOES records plus a
 * DateTime from PegaHoraLocal. Only GetPrecos takes an argument, a string APLICATIVO.
 */
using aldeVio.ModelsRelatorios;
using aldeVio.Models;
using System;
using System.Threading.Tasks;

namespace aldeVio.Services.AtualizandoServidor
{
    public interface IAtualizandoRepository
    {

        Task<TAB_ATUALIZAR> Get_Atualizando();

        Task<TAB_PRECOS> GetPrecos(string APLICATIVO);

        Task<TAB_VERSOES> GetVersoes();

        Task<DateTime> PegaHoraLocal();

    }
}
