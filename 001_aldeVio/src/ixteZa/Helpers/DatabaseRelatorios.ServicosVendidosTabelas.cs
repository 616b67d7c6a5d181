/*
 * Turns two already-loaded lists, sold services and cashier records charged by table, into flat
 * lists of styled report rows that a Xamarin.Forms view can lay out column by column. Both methods
 * walk their input once in the given order. On the first record they emit a block of title rows.
 * Whenever the record date changes they emit a date and column-header block, plus a "Total Dia"
 * row when the finished day has a nonzero sum, and after the last record they emit a grand total.
 * DIA_PER switches between a single-day layout, with an optional closing banner and per-day date
 * labels, and a period layout that prints the date range instead. Neither method queries the
 * database; all state is local to each call.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using aldeVio.Models;
using Xamarin.Forms;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : aldeVio.Helpers.DatabaseHelper
    {
        //===========================================================================================================
        public async Task<List<TAB_RELATORIO>> Monta_Servicos_Vendidos(int DIA_PER,
                                                                       bool EXECUTAR_FECHAMENTO,
                                                                       DateTime DATA_INICIO,
                                                                       DateTime DATA_FINAL,
                                                                       List<TAB_SERVICOS_VENDIDOS> ListaServicoVendido)
        {
            // Builds the sold-services section from ListaServicoVendido. DATA_DIA holds the date
            // of the day block now open. Its start value only has to differ from real data: even a
            // first record dated on it still gets its date label, because impresso_data and the
            // day sum both start at 0.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");

            // 0 means the current day's date label and column-header row are still to be written;
            // it is reset to 0 at every date change and set to 1 once they are written.
            Int32 impresso_data = 0;
            // Set to 1 on the first record and never reset, so the title block appears once per
            // call; with an empty list it stays 0 and no row at all is added.
            Int32 impresso_cabecalho = 0;

            // Rows are appended in display order; an empty input list returns this list empty.
            List <TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO> ();

            // Any exception inside, including the NullReferenceException foreach throws on a null
            // list, is discarded by the empty catch below and the rows added so far are returned.
            try
            {
                DateTime DATA_DIA_TABELA;
                // Replaced by each record's date at the top of the loop before it is read.
                DATA_DIA_TABELA = Convert.ToDateTime("01/01/01");

                Decimal TT_SERVICO;
                // Grand total of TOTAL_SERVICO over every record, written once after the loop.
                TT_SERVICO = 0;

                Decimal TT_SERVICO_DIA;
                // Sum of the day block now open; it is cleared only after its "Total Dia" row is
                // written.
                TT_SERVICO_DIA = 0;

                // The only awaited step; all row building that follows runs synchronously after
                // the 80 ms delay, so a caller always waits at least that long.
                await Task.Delay(80);
                // Days are grouped by consecutive runs of equal dates, not by sorting. Input
                // ordered by DATA_SERVICO yields one block per day, while a date that reappears
                // after a different one opens a second block with its own headers and total.
                foreach (TAB_SERVICOS_VENDIDOS oDad in ListaServicoVendido)
                {
                    DATA_DIA_TABELA = oDad.DATA_SERVICO;
                    // Only the date part is compared, so records at different times of the same
                    // day stay in one block.
                    if (DATA_DIA_TABELA.Date != DATA_DIA.Date)
                    {
                        // Writes the finished day's total before anything of the new day is added.
                        // It is skipped on the first record, where the sum is still 0, and for a
                        // day whose services sum to zero, which then gets no total row.
                        if (TT_SERVICO_DIA != 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Total Dia",
                                ColumnSpan_col0 = "2",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Green",

                                COL3 = String.Format("{0:N2}", TT_SERVICO_DIA),
                                ColumnSpan_col3 = "2",
                                FontAttributes_col3 = FontAttributes.Bold,
                                FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col3 = TextAlignment.End,
                                TextColor_col3 = "Green",
                            });
                            // The current record is added only after this reset, so its value
                            // counts toward the new day, not the one just closed.
                            TT_SERVICO_DIA = 0;
                        }
                        // Makes the new day print its date label and column headers again.
                        impresso_data = 0;
                        // Both branches store the record's full date and time; the comparison
                        // above ignores the time.
                        DATA_DIA = DATA_DIA_TABELA;
                    }
                    else { DATA_DIA = DATA_DIA_TABELA; }

                    // The grand total takes every record, including those of days whose sum is
                    // zero and so show no day total.
                    TT_SERVICO += oDad.TOTAL_SERVICO;
                    TT_SERVICO_DIA += oDad.TOTAL_SERVICO;

                    // Runs on the first record only, placing the title block above the first date
                    // label.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;

                        // The closing banner needs both single-day mode (DIA_PER 0) and
                        // EXECUTAR_FECHAMENTO; any nonzero DIA_PER takes the period layout.
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO)
                            {
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "FECHAMENTO",
                                    ColumnSpan_col0 = "5",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Center,
                                    TextColor_col0 = "Purple",
                                    BackgroundColor_col0 = "LightYellow",
                                });
                            }
                        }

                        // Title rows use a span of "5" so COL0 covers all five columns, COL0 to
                        // COL4.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "SERVIÇOS VENDIDOS",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",
                        });
                        if (DIA_PER == 0)
                        {
                            // Single-day subtitle; the actual date is shown per block by the date
                            // label further down.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue",
                            });
                        }
                        else
                        {
                            // Period layout adds a second row with DATA_INICIO and DATA_FINAL in
                            // the current culture's short date format. These parameters are used
                            // only for this text and do not filter the records.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO PERIODO",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue",
                            });

                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Green",
                            });
                        }
                    }

                    // Per-day block. In period mode no date label is written, but the
                    // column-header row is still repeated at each date change.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;

                        if (DIA_PER == 0)
                        {
                            // The label uses the record's date, which equals DATA_DIA at this
                            // point.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Data: " + DATA_DIA_TABELA.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Maroon",
                                BackgroundColor_col0 = "LightYellow",
                            });
                        }

                        // Header row for the detail rows below: code, description, quantity and
                        // total, in Small bold.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Código",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start,
                            TextColor_col0 = "Black",
                            COL1 = "Descrição",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Start,
                            TextColor_col1 = "Black",
                            COL3 = "Qte",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.End,
                            TextColor_col3 = "Black",
                            COL4 = "Total",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End,
                            TextColor_col4 = "Black"
                        });

                    }

                    // One detail row per record, in Micro size. Quantity uses N0 (no decimals,
                    // with group separators) and the total uses N2. In an en-US culture, 1234
                    // becomes "1,234" and 1234.5 becomes "1,234.50".
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = oDad.CODIGO_SERVICO.ToString(),
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL1 = oDad.DESCRICAO_SERVICO,
                        ColumnSpan_col1 = "2",
                        FontAttributes_col1 = FontAttributes.None,
                        FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col1 = TextAlignment.Start,
                        TextColor_col1 = "Black",
                        COL3 = String.Format("{0:N0}", oDad.QTE_SERVICO),
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Black",
                        COL4 = String.Format("{0:N2}", oDad.TOTAL_SERVICO),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });
                }

                // The last day's total is still pending after the loop, because totals are only
                // written on a date change; it goes here, before the grand total.
                if (TT_SERVICO_DIA != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Dia",
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Green",
                        COL3 = String.Format("{0:N2}", TT_SERVICO_DIA),
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Green",
                    });
                }

                // Omitted when the list is empty or all records sum to zero. Worked example: with
                // DIA_PER 0, EXECUTAR_FECHAMENTO true and records D1 10.00, D1 5.50, D2 3.00, the
                // rows are FECHAMENTO, the section title, POSICAO DO DIA, the D1 label, the
                // headers, two details, Total Dia 15.50, the D2 label, the headers, one detail,
                // Total Dia 3.00, and Total Servicos 18.50.
                if (TT_SERVICO != 0)
                {
                    // Purple sets the grand total apart from the green day totals; COL3 with span
                    // "2" covers the quantity and total columns.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Servicos",
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Purple",

                        COL3 = String.Format("{0:N2}", TT_SERVICO),
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Purple",
                    });
                }
            }
            catch { }

            // Reached on both the normal path and after a discarded exception, so the list may
            // hold only the rows added before a failure.
            return RELATORIO;
        }
        //===========================================================================================================
        public async Task<List<TAB_RELATORIO>> Monta_Fat_Tabelas(int DIA_PER,
                                                                 bool EXECUTAR_FECHAMENTO,
                                                                 DateTime DATA_INICIO,
                                                                 DateTime DATA_FINAL,
                                                                 List<TAB_CAIXA> ListaFatTabelas)
        {
            // Builds the per-table billing section from ListaFatTabelas with the same pass as
            // Monta_Servicos_Vendidos. Records are grouped by DATA_MOVIMENTO and A_RECEBER is
            // summed. Each detail row shows the table name, TABELA_COBRADA and
            // TOTAL_PERIODO_UTILIZADO. DATA_DIA's start value plays the same role as there.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");

            // Cleared at each change of DATA_MOVIMENTO so the new day gets its date label and
            // headers.
            Int32 impresso_data = 0;
            // Set on the first record only; an empty list leaves it 0 and returns no rows.
            Int32 impresso_cabecalho = 0;

            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            // An exception, including a null list, is discarded by the empty catch below, and the
            // rows built up to that point are returned.
            try
            {
                DateTime DATA_DIA_TABELA;
                DATA_DIA_TABELA = Convert.ToDateTime("01/01/01");

                // Grand total of A_RECEBER across all records, written after the loop as "Total
                // Tabelas".
                Decimal TT_TABELAS;
                TT_TABELAS = 0;

                // A_RECEBER sum of the day block now open.
                Decimal TT_TABELAS_DIA;
                TT_TABELAS_DIA = 0;

                // Same 80 ms wait as the services method before any row is built.
                await Task.Delay(80);
                // Grouping follows consecutive equal dates, so input ordered by DATA_MOVIMENTO
                // yields one block per day.
                foreach (TAB_CAIXA oDad in ListaFatTabelas)
                {
                    DATA_DIA_TABELA = oDad.DATA_MOVIMENTO;
                    // Date part only; times within one day do not split a block.
                    if (DATA_DIA_TABELA.Date != DATA_DIA.Date)
                    {
                        // Flushes the previous day's total first; a day summing to zero writes
                        // none.
                        if (TT_TABELAS_DIA != 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Total Dia",
                                ColumnSpan_col0 = "2",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Green",

                                COL3 = String.Format("{0:N2}", TT_TABELAS_DIA),
                                ColumnSpan_col3 = "2",
                                FontAttributes_col3 = FontAttributes.Bold,
                                FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col3 = TextAlignment.End,
                                TextColor_col3 = "Green",
                            });
                            // Cleared before the current record is added, so that record's amount
                            // opens the new day's sum.
                            TT_TABELAS_DIA = 0;
                        }
                            // Forces the date label and column headers for the day that starts
                            // with this record.
                            impresso_data = 0;
                        DATA_DIA = DATA_DIA_TABELA;
                    }
                    else { DATA_DIA = DATA_DIA_TABELA; }

                    // Accumulated after the flush, so each amount lands in the day it belongs to
                    // and in the grand total.
                    TT_TABELAS += oDad.A_RECEBER;
                    TT_TABELAS_DIA += oDad.A_RECEBER;

                    // Title block, once per call, above the first date label.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;

                        // Closing banner only when DIA_PER is 0 and EXECUTAR_FECHAMENTO is true.
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO)
                            {
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "FECHAMENTO",
                                    ColumnSpan_col0 = "5",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Center,
                                    TextColor_col0 = "Purple",
                                    BackgroundColor_col0 = "LightYellow",
                                });
                            }
                        }

                        // Section title spanning all five columns.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "FATURAMENTO POR TABELAS AVULSO",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",
                        });
                        // DIA_PER 0 gives the single-day subtitle; any other value gives the
                        // period subtitle and date range.
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue",
                            });
                        }
                        else
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO PERIODO",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue",
                            });
                            
                            // DATA_INICIO and DATA_FINAL appear only in this text and do not
                            // restrict which records are listed.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Green",
                            });
                        }
                    }

                    // In period mode only the column-header row is repeated at each date change,
                    // with no date label.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;

                        if (DIA_PER == 0)
                        {
                            // Shows this record's date, in the current culture's short format.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Data: " + DATA_DIA_TABELA.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Maroon",
                                BackgroundColor_col0 = "LightYellow",
                            });
                        }

                        // Header columns: table name across two columns, then quantity, periods
                        // and total.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Tabela",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start,
                            TextColor_col0 = "Black",
                            COL2 = "Qte",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            COL3 = "Periodos",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            COL4 = "Total",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End,
                            TextColor_col4 = "Black"
                        });

                    }

                    // Detail rows here use Small size, not Micro. COL2 and COL3 use plain
                    // ToString(), so their text follows those values' default formatting, while
                    // A_RECEBER gets N2, for example 80 as "80.00" in en-US.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = oDad.NOME_TABELA,
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL2 = oDad.TABELA_COBRADA.ToString(),
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",
                        COL3 = oDad.TOTAL_PERIODO_UTILIZADO.ToString(),
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",
                        COL4 = String.Format("{0:N2}", oDad.A_RECEBER),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });
                }

                // Writes the last day's pending total, which no later date change would flush.
                if (TT_TABELAS_DIA != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Dia",
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Green",
                        COL3 = String.Format("{0:N2}", TT_TABELAS_DIA),
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Green",
                    });
                }

                // Grand total row, skipped when the list is empty or all A_RECEBER values sum to
                // zero; for day sums of 120.00 and 45.50 it shows 165.50.
                if (TT_TABELAS != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Tabelas",
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Purple",

                        COL3 = String.Format("{0:N2}", TT_TABELAS),
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Purple",
                    });
                }
            }
            catch { }

            // Returned both normally and after a discarded exception, possibly holding only part
            // of the section.
            return RELATORIO;
        }
        //===========================================================================================================
    }
}
