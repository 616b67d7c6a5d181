/*
 * Turns lists of occurrence counters and TAB_CAIXA records into TAB_RELATORIO rows for a
 * five-column grid, where each filled cell carries its own text, span, font size, alignment and
 * colour name. Monta_Ocorrencias writes a title block once. Then, for every occurrence, it writes
 * a block of counter rows followed by sequence rows taken from the TAB_SEQUENCIAL argument, one of
 * them gated by aldeVio.App.PARAMETROS. Monta_HistoricoPlaca writes a title and a column header
 * once, then one row per record with entry time, duration and amount. Both keep their state in
 * locals, await a short delay first and return the rows built so far when an exception occurs.
 */
using aldeVio.Models;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : aldeVio.Helpers.DatabaseHelper
    {


        /// <summary>
        /// Builds the occurrence summary as grid rows of five columns. Every row either spans all
        /// five with COL0 or pairs a label spanning four with a value in COL4. An empty
        /// ListaOcorrencias returns an empty list with no header at all, because the titles are
        /// only added inside the loop.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Ocorrencias(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIAL, DateTime DATA_FINAL, TAB_SEQUENCIAL _sequenciais, List<TAB_OCORRENCIAS> ListaOcorrencias)
        {
            // A 0/1 flag for the date section of each detail block. Like impresso_cabecalho, it
            // lives only for one call and starts at 0 each time the method is entered. The only
            // branch that tests it sits at the head of the detail section inside the loop.
            int impresso_data = 0;
            // Gates the title rows: it is 0 until the first occurrence is reached, then 1 for the
            // rest of the call. Being a local, it restarts at 0 on each call, so two separate
            // calls on the same instance each produce their own titles. Only occurrences passed in
            // one list share one title block. The check below compares against 0 only, so any
            // nonzero value here would suppress the titles entirely.
            int impresso_cabecalho = 0;

            // Rows are appended in the order they are added and are never reordered or removed.
            // Counting the adds below: DIA_PER 0 with EXECUTAR_FECHAMENTO true gives three title
            // rows (FECHAMENTO, OCORRÊNCIAS, POSICAO DO DIA). Every occurrence then adds twelve
            // counter rows and seven sequence rows, or eight when the RPS row is on. So one
            // occurrence with RPS on yields 3 + 12 + 8 = 23 rows. A period report with two
            // occurrences and RPS off yields 3 + 2 × 19 = 41. The list is declared before the try,
            // so the return still sees it after a caught exception.
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            // The catch is bare and empty, so every exception type ends the build silently. A null
            // ListaOcorrencias makes the foreach throw NullReferenceException before any row is
            // added. It therefore returns an empty list, exactly like an empty input, and the
            // caller cannot tell the two apart. A null element fails at its first counter row,
            // after the title rows and any earlier blocks were added. A null _sequenciais fails
            // only after an occurrence's twelve counter rows, so a daily report with closing
            // returns 3 + 12 = 15 rows.
            try
            {
                // Yields once before building, so the caller's await never completes
                // synchronously.
                await Task.Delay(80);


                // Each occurrence gets the complete block of counters and sequence rows. With two
                // entries in the list, every label appears twice, one after the other.
                foreach (var o in ListaOcorrencias)
                {


                    // The titles are added once, before the first occurrence's detail. Every later
                    // occurrence appends only its own detail block below the same titles.
                    if (impresso_cabecalho == 0)
                    {
                        // The flag is raised before the title rows are added. Every title row uses
                        // only the method's parameters, never the occurrence o, so the block is
                        // identical whichever occurrence comes first in the list. Because of the
                        // nesting, the FECHAMENTO row sits above OCORRÊNCIAS and is emitted only
                        // for DIA_PER 0. With any other DIA_PER, EXECUTAR_FECHAMENTO has no effect
                        // on the output. Title rows set BackgroundColor_col0, while the counter
                        // rows later in the loop set no background.
                        impresso_cabecalho = 1;

                        // DIA_PER of zero means the daily position. Any other value is treated as
                        // a period, which adds a date-range line built from DATA_INICIAL and
                        // DATA_FINAL.
                        if (DIA_PER == 0)
                        {
                            // se tem fechamento
                            if (EXECUTAR_FECHAMENTO)
                            {
                                //RELATORIO
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "FECHAMENTO",
                                    ColumnSpan_col0 = "5",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Center,
                                    TextColor_col0 = "Purple",
                                    BackgroundColor_col0 = "LightYellow"

                                });

                            }
                        }

                        // cabeçalho
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "OCORRÊNCIAS",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"

                        });



                        // cabeçalho
                        if (DIA_PER == 0)
                        {
                            // Daily title row. With DIA_PER 0, DATA_INICIAL and DATA_FINAL are not
                            // read anywhere in the method, so their values do not change the
                            // output. It differs from the OCORRÊNCIAS row above only in its text
                            // and in using LightBlue instead of LightYellow as background. Like
                            // every title row, it spans all five columns and leaves COL1 to COL4
                            // unset. Font size comes from Device.GetNamedSize for a Label, so it
                            // follows the platform's Small size rather than a fixed number.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue"

                            });
                        }
                        else
                        {
                            // Period title row, chosen for any DIA_PER other than 0, so negative
                            // values also land here. Both paths emit the OCORRÊNCIAS row and
                            // differ only in what follows it: one row for the day, two rows for
                            // the period. A daily report with closing and a period report
                            // therefore both have three title rows. A daily report without closing
                            // has two, because EXECUTAR_FECHAMENTO is not consulted on this path.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO PERIODO",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue"

                            });

                            // Date-range row. ToShortDateString drops the time of day and uses the
                            // current culture's short pattern, so the same dates read day-first on
                            // a pt-BR device and month-first on en-US. The two dates are printed
                            // in the order given. Nothing here checks that DATA_INICIAL precedes
                            // DATA_FINAL, or that the range matches the occurrences listed. Unlike
                            // the two title rows above, this row sets no background colour and
                            // draws its text in Green.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Entre: " + DATA_INICIAL.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Green"
                            });
                        }


                    }


                    // detalhe

                    // data
                    if (impresso_data == 0)
                    {
                        // On the first occurrence the flag moves from 0 to 1, and for every later
                        // occurrence the condition is false. The branch adds no row of its own.
                        // The detail block that follows is therefore emitted the same way for the
                        // first occurrence and for every one after it.
                        impresso_data = 1;
                    }

                    // Conta



                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas de Serviço",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_COM_SERVICO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });


                    // Convenios
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas de Convênio",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_CONVENIO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });

                    // Desconto
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas que tiveram Desconto",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_COM_DESCONTO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });

                    // Acrescimo
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas que tiveram Acréscimo",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_COM_ACRESCIMO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });

                    // Contas Canceladas
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas Canceladas",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_CANCELADA.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });

                    // Valor Contas Canceladas
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Valor das Contas Canceladas",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = string.Format("{0:N2}", o.VALOR_CONTA_CANCELADA),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Contas Cortesia
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas Cortesia",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CONTA_CORTESIA.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Cupom Perdido
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Contas Cupom Perdido",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_CUPOM_PERDIDO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Relatorio
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Relatórios Emitidos",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_RELATORIO_EMITIDO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Estorno servico
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Estornos de Serviço",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_ESTORNO_SERVICO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // valor estornos
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Valor dos Estornos",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = string.Format("{0:N2}", o.VALOR_ESTORNO),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // recebimento de convenio
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Recebimento de Débito de Convênio",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = o.N_RECEBS_DEBIT_CONVENIO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // The sequence rows read from _sequenciais, not from the current occurrence.
                    // Every occurrence in the list therefore repeats the same sequence values. If
                    // _sequenciais is null, the exception is swallowed below and the rows added
                    // before this point are returned.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial Cupom",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Same layout as the other sequence rows: a label spanning four columns and
                    // the value right-aligned in COL4.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial Abertura",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_ABERTURA.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });
                    // The value comes straight from _sequenciais.SEQUENCIAL_FUNDO through
                    // ToString, with no formatting.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial Fundo Caixa",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_FUNDO.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Same label and value layout as the rows above.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial Relatórios",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_RELATORIOS.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // The RPS row appears only when either parameter equals exactly 1. Any other
                    // value, including 2, leaves it out. Reading App.PARAMETROS here means the
                    // app-wide parameters must be loaded before this runs.
                    if (aldeVio.App.PARAMETROS.GERA_RPS == 1 || aldeVio.App.PARAMETROS.GERA_NFSE == 1)
                    {
                        // COL4 joins the series and the number with a single space. For example,
                        // series "A" and number 15 give "A 15". A null SERIE_RPS concatenates as
                        // empty, giving " 15".
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Sequencial RPS",
                            ColumnSpan_col0 = "4",
                            FontAttributes_col0 = FontAttributes.None,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start,
                            TextColor_col0 = "Black",
                            COL4 = _sequenciais.SERIE_RPS + " " + _sequenciais.SEQUENCIAL_RPS.ToString(),
                            FontAttributes_col4 = FontAttributes.None,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End,
                            TextColor_col4 = "Black"
                        });
                    }

                    // Printed regardless of the RPS/NFSE parameters, unlike the row above.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial RZ",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_RZ.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Printed regardless of the RPS/NFSE parameters, like the RZ row.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Sequencial Sangria",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_SANGRIA.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });

                    // Last row of each occurrence's block. It is labelled as a total but shows
                    // SEQUENCIAL_ZERA_TOTAL as stored.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Zeramentos total",
                        ColumnSpan_col0 = "4",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL4 = _sequenciais.SEQUENCIAL_ZERA_TOTAL.ToString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"
                    });


                }

            }
            catch
            {

            }

            // Any exception thrown while building is swallowed. The caller then receives whatever
            // rows were already added, which may be only part of a block, and has no signal that
            // anything failed.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the plate history as rows of entry date, stay duration and amount. An empty list
        /// returns an empty list with no header.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_HistoricoPlaca(List<TAB_CAIXA> ListaHistoricoPlaca)
        {
            // Same 0/1 title gate as in Monta_Ocorrencias: 0 before the first record, 1
            // afterwards, and reset on each call because it is a local. It controls two rows
            // together, the plate title and the column header, so the output has either both or
            // neither. For a list of n records the result has n + 2 rows, or 0 rows when n is 0.
            // For example, three records give five rows: title, header, then the records as they
            // appear in the list.
            int impresso_cabecalho = 0;

            // Created before the try so that the catch path still returns it. COL1 and COL4 stay
            // unset in every row of this report. COL0 spans 2 in all rows except the title, which
            // spans 5, so this layout differs from the four-column label rows of the occurrence
            // report.
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            // Everything, including the delay, is inside the bare catch. A null
            // ListaHistoricoPlaca throws on entering the foreach and returns an empty list, the
            // same as an empty input. A null record throws at c.PLACA, and the rows of earlier
            // records stay. With the third of five records null, the caller gets the title, the
            // header and two data rows, four in all. This method reads no app-wide parameters, so
            // its output depends only on the list and the current culture.
            try
            {
                // Yields once before building, in the same way as the occurrence report.
                await Task.Delay(80);
                // Records are emitted in list order with no sorting, filtering or grouping, so the
                // caller's ordering decides whether the history reads oldest or newest first.
                // Nothing checks that the records share one plate, and each record contributes
                // exactly one data row whatever its PLACA holds. There is no try around each
                // record, so one failing record ends the whole loop rather than being skipped.
                foreach (var c in ListaHistoricoPlaca)
                {
                    // Only the first record's plate reaches the title. Later records' PLACA values
                    // are never shown or compared.
                    var placa = c.PLACA;

                    
                        // The title row and the column header row are added once, before the first
                        // record's data row.
                        if (impresso_cabecalho== 0)
                    {
                        // The flag is raised before the two header rows are built, as in the
                        // occurrence report. The title uses string concatenation, so a null PLACA
                        // on the first record yields the prefix alone, ending in a space, rather
                        // than throwing. Both header rows use Bold and a LightYellow background.
                        // The data rows below use FontAttributes.None with no background.
                        impresso_cabecalho = 1;

                        // cabeçalho
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "HISTÓRICO DA PLACA " + placa,
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"

                        });


                        // The column header matches the data rows below: date spanning COL0 and
                        // COL1, the time in COL2 and the amount in COL3. COL4 is left empty.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Data Entrada",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL2 = "Tempo",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",
                            COL3 = "Estadia",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow"

                        });


                    }

                    // informações
                    var utilizado = TimeSpan.FromMinutes(c.TOTAL_TEMPO_UTILIZADO);
                    // TOTAL_TEMPO_UTILIZADO is read as minutes. The hours shown are the total
                    // hours, whole days included. For example, 95 minutes gives "01:35", and 1500
                    // minutes (one day and one hour) gives "25:00". A
                    // negative duration prints without a sign.
                    string TT_PERMANENCIA = string.Format("{0:00}:{1:00}", (int)utilizado.Duration().TotalHours, utilizado.Duration().Minutes);
                  


                    // The date and time use the current culture's short patterns, so the text in
                    // COL0 varies with device locale. The amount uses N2: two decimals with group
                    // separators in the current culture, for example 1234.5 as "1,234.50" under
                    // en-US or "1.234,50" under pt-BR.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = c.DATA_ENTRADA.ToShortDateString() + " " + c.DATA_ENTRADA.ToShortTimeString(),
                        ColumnSpan_col0="2",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",

                        COL2 = TT_PERMANENCIA,
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",

                        COL3 = string.Format("{0:N2}", c.A_RECEBER),
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Black"
                    });
                }
            }
            catch
            {

            }

            // Exceptions are swallowed here as well, returning the rows built before the failure.
            return RELATORIO;
        }

    }
}
