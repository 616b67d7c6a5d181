/*
 * Turns lists of cash movements (TAB_CAIXA) into display rows (TAB_RELATORIO) for two report
 * sections. Each row carries its text plus per-column span, font, alignment and color names. Both
 * methods walk the list once in the given order and start a new date group whenever DATA_MOVIMENTO
 * changes between consecutive items, so the input should be sorted by date; an unsorted list
 * splits one day into several groups. A header block is emitted once before the first detail row,
 * and an empty list produces no rows. DIA_PER 0 selects a single-day layout, any other value a
 * period layout, and any exception is swallowed with the rows built so far returned.
 */
using DevExpress.XamarinForms.CollectionView;
using System;
using aldeVio.Helpers;
using aldeVio.Models;

using aldeVio.Views;

using Newtonsoft.Json;

using Xamarin.Essentials;

using System.Collections.Generic;

using Xamarin.Forms;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.Net.Http;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : DatabaseHelper
    {
        /// <summary>
        /// Builds the convênio billing section: title and day/period headers once, then for each
        /// date group an optional date line, a column header and one row per item, closing each
        /// group with "Total Dia" and the whole list with "Total Convênio". For example, with
        /// DIA_PER = 0 and items (day 1, A, 10), (day 1, B, 5), (day 2, C, 7) the rows are title,
        /// POSICAO DO DIA, Data day 1, column header, A, B, Total Dia 15.00, Data day 2, column
        /// header, C, Total Dia 7.00, Total Convênio 22.00.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Faturamento_Convenio(int DIA_PER, DateTime DATA_INICIO, DateTime DATA_FINAL, List<TAB_CAIXA> ListaFatConvenio)
        {
            // Sentinel date meaning no group is open yet, so the first item normally opens the
            // first group. If the first item falls on that exact day, impresso_data is already 0
            // and its headers still appear.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
            // 0 means the current date group still needs its date line and column header; it is
            // reset on every date change.
            int impresso_data = 0;
            // Set to 1 after the title block so that block is printed only once per call.
            int impresso_cabecalho = 0;

            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            try
            {
                // Placeholder only; it is overwritten from each item before it is read.
                DateTime VERIFICA_DATA = Convert.ToDateTime("01/01/01");

                DATA_DIA = Convert.ToDateTime("2000/01/01");
                impresso_cabecalho = 0;

                // Grand total over all items; the day total is cleared only when a group is
                // closed.
                decimal TT_CONVENIO = 0;
                decimal TT_CONVENIO_DIA = 0;

                // Yields to the caller and resumes after an 80 ms delay before any row is built.
                await Task.Delay(80);
                foreach (var x in ListaFatConvenio)
                {
                    VERIFICA_DATA = x.DATA_MOVIMENTO;

                    // Only the calendar date of consecutive items is compared, so movements at
                    // different times of the same day stay in one group.
                    if (VERIFICA_DATA.Date != DATA_DIA.Date)
                    {
                        // Closes the previous group. On the first item the day total is still 0,
                        // so nothing is added. A day whose amounts sum to exactly zero also gets
                        // no Total Dia row.
                        if (TT_CONVENIO_DIA != 0)
                        {
                            // The amount sits in COL3 spanning two columns, covering the Qte and
                            // Total columns of the detail rows.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Total Dia", ColumnSpan_col0 = "2",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green",

                                COL3 = String.Format("{0:N2}", TT_CONVENIO_DIA), ColumnSpan_col3 = "2",
                                FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green",
                            });

                            TT_CONVENIO_DIA = 0;
                        }

                        // Forces the date line and column header to be emitted again for the new
                        // group.
                        impresso_data = 0;
                        DATA_DIA = VERIFICA_DATA;
                    }
                    else
                    {
                        // Same day: grouping is unchanged because only .Date is compared.
                        DATA_DIA = VERIFICA_DATA;
                    }

                    // CONVENIO is cast to decimal, so the sums and the N2 formatting below use
                    // decimal arithmetic.
                    TT_CONVENIO += (decimal)x.CONVENIO;
                    TT_CONVENIO_DIA += (decimal)x.CONVENIO;

                    // Runs on the first iteration only. No day total can precede it there, so for
                    // a non-empty list the title block is always the first rows.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;

                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "FATURAMENTO CONVÊNIO", ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightYellow",
                        });

                        // DIA_PER 0 labels the report as a single day. Any other value labels it
                        // as a period and adds a line with DATA_INICIO and DATA_FINAL as short
                        // dates in the current culture.
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA", ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue",
                            });
                        }
                        else
                        {

                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO PERIODO", ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue",
                            });

                            RELATORIO.Add(new TAB_RELATORIO
                            {

                                COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(), ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Green",
                            });
                        }
                    }

                    // Per-group header. The day layout adds a "Data:" line; the period layout
                    // repeats only the column header, with no date shown for the group.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;

                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Data: " + VERIFICA_DATA.ToShortDateString(), ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Maroon", BackgroundColor_col0 = "LightYellow",
                            });
                        }



                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Nome Convênio", ColumnSpan_col0 = "3",
                            FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black",

                            COL3 = "Qte",
                            FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black",

                            COL4 = "Total",
                            FontAttributes_col4 = FontAttributes.Bold, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black",
                        });

                    }

                    // One detail row per item: the name spans two columns, the quantity comes from
                    // QTE_TIPO_OPERACAO, and the amount uses N2, e.g. 1234.5 becomes 1,234.50
                    // under an en-US culture.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = x.NOME_CONVENIO, ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black",

                        COL3 = x.QTE_TIPO_OPERACAO.ToString(),
                        FontAttributes_col3 = FontAttributes.None, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black",


                        COL4 = String.Format("{0:N2}", x.CONVENIO),
                        FontAttributes_col4 = FontAttributes.None, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black",
                    });

                }


                // Closes the last group. The loop closes a group only on a date change, so the
                // final group would otherwise get no Total Dia row.
                if (TT_CONVENIO_DIA != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Dia", ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green",

                        COL3 = String.Format("{0:N2}", TT_CONVENIO_DIA), ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green",
                    });
                }

                // The grand total is omitted when it is zero, which includes an empty list or
                // amounts that cancel out.
                if (TT_CONVENIO != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Convênio", ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Purple",

                        COL3 = String.Format("{0:N2}", TT_CONVENIO), ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Purple",
                    });
                }
            }
            catch
            {

            }

            // Also reached after a swallowed exception, in which case the list holds only the rows
            // added before the failure.
            return RELATORIO;
        }


        /// <summary>
        /// Builds the events section: an optional FECHAMENTO title, the CONTAS DE EVENTOS title and
        /// day/period headers once, then a column header per date group and one row per item,
        /// ending with a single "Total Listado" row. Unlike the convênio section it has no per-day
        /// totals or date lines. For example, items (day 1, X, qty 2, 30) and (day 2, Y, qty 1, 12)
        /// give the headers, column header, X, column header, Y, then Total Listado with 3 and
        /// 42.00.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_carros_nos_eventos(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaCarrosEvento)
        {
            // Sentinel date, so the first item opens a new group.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
            int impresso_data = 0;
            int impresso_cabecalho = 0;

            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            try
            {
                DateTime VERIFICA_DATA = Convert.ToDateTime("01/01/01");

                // Running totals over the whole list: the amount from EVENTO and the quantity from
                // TIPO_OPERACAO, the same field shown in each row's Qte column.
                decimal TT_EVENTO = 0;
                int TT_QTE_EVENTO = 0;

                // Same 80 ms asynchronous pause as the convênio section before rows are built.
                await Task.Delay(80);
                foreach (var x in ListaCarrosEvento)
                {
                    VERIFICA_DATA = x.DATA_MOVIMENTO;

                    // A date change only re-arms the column header; this section has no per-day
                    // total to flush.
                    if (VERIFICA_DATA.Date != DATA_DIA.Date)
                    {
                        impresso_data = 0;
                        DATA_DIA = VERIFICA_DATA;
                    }
                    else
                    {
                        DATA_DIA = VERIFICA_DATA;
                    }

                    TT_EVENTO += (decimal)x.EVENTO;
                    TT_QTE_EVENTO += x.TIPO_OPERACAO;

                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;


                        // FECHAMENTO appears only in the day layout with EXECUTAR_FECHAMENTO true;
                        // in the period layout the flag has no effect.
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO)
                            {
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "FECHAMENTO", ColumnSpan_col0 = "5",
                                    FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Purple", BackgroundColor_col0 = "LightYellow",
                                });
                            }
                        }

                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "CONTAS DE EVENTOS", ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightYellow",
                        });

                        // Same day/period choice as the convênio section, with the range taken
                        // from DATA_INICIAL and DATA_FINAL.
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA", ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue",
                            });
                        }
                        else
                        {

                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO PERIODO", ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue",
                            });

                            RELATORIO.Add(new TAB_RELATORIO
                            {

                                COL0 = "Entre: " + DATA_INICIAL.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(), ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Green",
                            });
                        }
                    }

                    // The column header repeats at the start of each date group, but no date is
                    // printed, so groups are set apart only by the repeated header.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;

                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Evento", ColumnSpan_col0 = "3",
                            FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black",

                            COL3 = "Qte",
                            FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black",

                            COL4 = "Total",
                            FontAttributes_col4 = FontAttributes.Bold, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black",
                        });

                    }

                    // Detail row: the event name spans two columns, TIPO_OPERACAO is the quantity
                    // and EVENTO is formatted with N2.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = x.NOME_EVENTO, ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black",

                        COL3 = x.TIPO_OPERACAO.ToString(),
                        FontAttributes_col3 = FontAttributes.None, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black",


                        COL4 = String.Format("{0:N2}", x.EVENTO),
                        FontAttributes_col4 = FontAttributes.None, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black",
                    });

                }


                // The footer depends only on the amount total. When the amounts sum to zero, the
                // quantity total is not shown either.
                if (TT_EVENTO != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total Listado", ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Purple",

                        COL3 = TT_QTE_EVENTO.ToString(),
                        FontAttributes_col3 = FontAttributes.None, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Purple",

                        COL4 = String.Format("{0:N2}", TT_EVENTO),
                        FontAttributes_col4 = FontAttributes.Bold, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Purple",
                    });
                }
            }
            catch
            {

            }

            // After a swallowed exception, only the rows built before the failure are returned.
            return RELATORIO;
        }

    }
}
