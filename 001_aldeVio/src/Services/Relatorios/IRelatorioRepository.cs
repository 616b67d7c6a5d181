/*
 * Builds report rows: each method asynchronously turns a caller-supplied source list into a List
 * of TAB_RELATORIO. Most also take a DIA_PER int, an EXECUTAR_FECHAMENTO flag and a start and end
 * DateTime. The signatures differ, so a caller must match each one, for example passing a
 * TAB_SEQUENCIAL only to Monta_Ocorrencias.
 */
using aldeVio.Models;
using aldeVio.ModelsRelatorios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Relatorios
{
    public interface IRelatorioRepository
    {
        /// <summary>
        /// The only builder that takes two source lists, TAB_CAIXA rows and TAB_RPS rows.
        /// </summary>
        Task<List<TAB_RELATORIO>> Monta_Movimento_do_Caixa(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL,
            List<TAB_CAIXA> rel, List<TAB_RPS> ListaRPS);

        Task<List<TAB_RELATORIO>> Monta_Movimento_do_Operador(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<REL_OPERADOR> ListaOperador);

        Task<List<TAB_RELATORIO>> Monta_Servicos_Vendidos(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<TAB_SERVICOS_VENDIDOS> ListaServicoVendido);

        Task<List<TAB_RELATORIO>> Monta_Fat_Tabelas(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<TAB_CAIXA> ListaFatTabelas);

        Task<List<TAB_RELATORIO>> Monta_Lista_RPS(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<TAB_RPS> ListaRPS);

        Task<List<TAB_RELATORIO>> Monta_Faturamento_Cartao(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaFatCrtConv);

        /// <summary>
        /// Unlike its neighbours, this takes no EXECUTAR_FECHAMENTO flag.
        /// </summary>
        Task<List<TAB_RELATORIO>> Monta_Faturamento_Convenio(int DIA_PER, DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaFatCrtConv);
        /// <summary>
        /// Needs an extra TAB_SEQUENCIAL TZT besides the date range and the occurrence list.
        /// </summary>
        Task<List<TAB_RELATORIO>> Monta_Ocorrencias(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL, TAB_SEQUENCIAL TZT, List<TAB_OCORRENCIAS> ListaOcorrencias);

        Task<List<TAB_RELATORIO>> Monta_carros_nos_eventos(int DIA_PER, Boolean EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL,
            List<TAB_CAIXA> ListaOcorrencias);

        /// <summary>
        /// Takes only the source list. Monta_ListaConvenioDebito likewise has no date range or
        /// flags.
        /// </summary>
        Task<List<TAB_RELATORIO>> Monta_HistoricoPlaca(List<TAB_CAIXA> ListaHistoricoPlaca);

        Task<List<TAB_RELATORIO>> Monta_HistoricoNaData(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaHistoricoPlaca);

        Task<List<TAB_RELATORIO>> Monta_ListaConvenioPago(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CONVENIO_PAGO> ListaConvenioPago);

        Task<List<TAB_RELATORIO>> Monta_ListaConvenioDebito(List<TAB_CONVENIO_DEBITOS> ListaConvenioDebito);

        /// <summary>
        /// Takes a date range and a TAB_ALPR list, but no DIA_PER or EXECUTAR_FECHAMENTO.
        /// </summary>
        Task<List<TAB_RELATORIO>> Monta_ListaALPR(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_ALPR> ListaALPR);
    }
}
