/*
 * Turns lists into report lines by forwarding each Monta_ call, with its arguments in the same
 * order, to one DatabaseRelatorios instance created in the constructor. Most methods share the
 * leading DIA_PER, EXECUTAR_FECHAMENTO and date-range arguments. The historico, convenio and ALPR
 * methods drop some of these, and Monta_Faturamento_Convenio drops EXECUTAR_FECHAMENTO.
 */
using ixteZa.Helpers;
using aldeVio.Models;
using aldeVio.ModelsRelatorios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace aldeVio.Services.Relatorios
{
    /// <summary>
    /// Report builder that forwards every call to DatabaseReportos, which comes from the
    /// ixteZa.Helpers namespace rather than aldeVio.Helpers. Each method returns a list of
    /// TAB_RELATORIO lines built from source lists the caller has already loaded, so this class
    /// runs no query of its own.
    /// </summary>
    public class RelatorioRepository : IRelatorioRepository
    {
        /// <summary>
        /// Single instance per repository, and every method below goes through it, so any state it
        /// keeps carries across calls on the same repository.
        /// </summary>
        private DatabaseRelatorios _databaseRelatorios;

        public RelatorioRepository()
        {
            _databaseRelatorios = new DatabaseRelatorios();
        }

        /// <summary>
        /// Takes two lists, TAB_CAIXA rows and TAB_RPS rows, and passes them together in one call.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Movimento_do_Caixa(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL ,
            List<TAB_CAIXA> rel, List<TAB_RPS> ListaRPS)
        {
            return await _databaseRelatorios.Monta_Movimento_do_Caixa(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIO, DATA_FINAL, rel, ListaRPS);
        }

        /// <summary>
        /// The source here is REL_OPERADOR rows rather than TAB_CAIXA. The date range and flag pass
        /// through unchanged.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Movimento_do_Operador(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL,
                                                                           List<REL_OPERADOR> ListaOperador)
        {
            return await _databaseRelatorios.Monta_Movimento_do_Operador(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIO, DATA_FINAL, ListaOperador);
        }

        /// <summary>
        /// Built from TAB_SERVICOS_VENDIDOS rows, the same type that ServicoVendidoRepository
        /// inserts.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Servicos_Vendidos(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL,
                                                                       List<TAB_SERVICOS_VENDIDOS> ListaServicoVendido)
        {
            return await _databaseRelatorios.Monta_Servicos_Vendidos(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIO, DATA_FINAL, ListaServicoVendido);
        }

        /// <summary>
        /// The source list is TAB_CAIXA, as in Monta_Faturamento_Cartao and
        /// Monta_carros_nos_eventos. Only the parameter name, not the type, tells these three
        /// apart, so the caller must pass the rows meant for this report.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Fat_Tabelas(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL,
                                                                 List<TAB_CAIXA> ListaFatTabelas)
        {
            return await _databaseRelatorios.Monta_Fat_Tabelas(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIO, DATA_FINAL, ListaFatTabelas);
        }

        public async Task<List<TAB_RELATORIO>> Monta_Lista_RPS(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, 
                                                               List<TAB_RPS> ListaRPS)
        {
            return await _databaseRelatorios.Monta_Lista_RPS(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIO, DATA_FINAL, ListaRPS);
        }

        /// <summary>
        /// Parameters are named DATA_INICIAL rather than DATA_INICIO here, but they map to the same
        /// positions in the forwarded call.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Faturamento_Cartao(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL,
                                                                        List<TAB_CAIXA> ListaFatCrtConv)
        {
            return await _databaseRelatorios.Monta_Faturamento_Cartao(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaFatCrtConv);
        }

        /// <summary>
        /// The only method that takes DIA_PER without EXECUTAR_FECHAMENTO.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Faturamento_Convenio(int DIA_PER, DateTime DATA_INICIAL, DateTime DATA_FINAL,
                                                                          List<TAB_CAIXA> ListaFatCrtConv)
        {
            return await _databaseRelatorios.Monta_Faturamento_Convenio(DIA_PER, DATA_INICIAL, DATA_FINAL, ListaFatCrtConv);
        }

        /// <summary>
        /// Although its list parameter is named ListaOcorrencias, its type is TAB_CAIXA, unlike
        /// Monta_Ocorrencias, which takes TAB_OCORRENCIAS.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_carros_nos_eventos(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL,
                                                                        List<TAB_CAIXA> ListaOcorrencias)
        {
            return await _databaseRelatorios.Monta_carros_nos_eventos(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaOcorrencias);
        }

        /// <summary>
        /// Also receives a TAB_SEQUENCIAL named TZT, the same type that SequencialRepository reads
        /// and updates, alongside the occurrence rows.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Ocorrencias(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL,
                                                                 TAB_SEQUENCIAL TZT, List<TAB_OCORRENCIAS> ListaOcorrencias)
        {
            return await _databaseRelatorios.Monta_Ocorrencias(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, TZT, ListaOcorrencias);
        }

        /// <summary>
        /// Takes only the list: no DIA_PER, flag or date range is passed on.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_HistoricoPlaca(List<TAB_CAIXA> ListaHistoricoPlaca)
        {
            return await _databaseRelatorios.Monta_HistoricoPlaca(ListaHistoricoPlaca);
        }

        /// <summary>
        /// Uses the same TAB_CAIXA list type as Monta_HistoricoPlaca, but also forwards a date
        /// range.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_HistoricoNaData(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaHistoricoPlaca)
        {
            return await _databaseRelatorios.Monta_HistoricoNaData(DATA_INICIAL, DATA_FINAL, ListaHistoricoPlaca);
        }

        public async Task<List<TAB_RELATORIO>> Monta_ListaConvenioPago(DateTime DATA_INICIAL,
                                                                       DateTime DATA_FINAL, List<TAB_CONVENIO_PAGO> ListaConvenioPago)
        {
            return await _databaseRelatorios.Monta_ListaConvenioPago(DATA_INICIAL, DATA_FINAL, ListaConvenioPago);
        }

        /// <summary>
        /// Debit list only, with no dates forwarded, unlike Monta_ListaConvenioPago.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaConvenioDebito(List<TAB_CONVENIO_DEBITOS> ListaConvenioDebito)
        {
            return await _databaseRelatorios.Monta_ListaConvenioDebito(ListaConvenioDebito);
        }

        /// <summary>
        /// Takes dates plus TAB_ALPR rows, with no DIA_PER or closing flag.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaALPR(DateTime DATA_INICIAL, DateTime DATA_FINAL, 
                                                               List<TAB_ALPR> ListaALPR)
        {
            return await _databaseRelatorios.Monta_ListaALPR(DATA_INICIAL, DATA_FINAL, ListaALPR);
        }
    }
}
