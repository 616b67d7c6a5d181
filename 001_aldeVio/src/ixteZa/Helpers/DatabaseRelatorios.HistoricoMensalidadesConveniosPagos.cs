/*
 * Builds display tables from record lists the caller has already loaded; none of these methods
 * reads storage itself. Each of the four methods walks its list in order and produces a
 * List<TAB_RELATORIO>: a title row and a column header row added on the first pass through the
 * loop, one row per record, and a closing total row with the record count and the summed amount.
 * Every row holds up to five cells, COL0 to COL4, and each cell carries its own text, span, font,
 * alignment and colour settings. The methods share no fields, so each call keeps its own running
 * count and total.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using aldeVio.Models;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using Plugin.DeviceInfo;
using Acr.UserDialogs;
using Newtonsoft.Json;
using aldeVio.Utils;
using System.Net.Http;
using aldeVio.Helpers;
using Newtonsoft.Json.Linq;
using DevExpress.XamarinForms.Scheduler;

namespace ixteZa.Helpers {
    public partial class DatabaseRelatorios:DatabaseHelper {
        /// <summary>
        /// Lays out one row per TAB_CAIXA record (plate, entry date and time, time used and amount
        /// to receive) and adds a total row. An empty list yields a single total row showing 0 and
        /// 0.00, with no title or header, because those are only added inside the loop.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_HistoricoNaData(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CAIXA> ListaHistoricoPlaca) {
            // Acts as a first-pass flag: 0 until the title and header rows have been added, then
            // 1, so they appear once above the first data row.
            int impresso_cabecalho = 0;
            // QTE counts the data rows added and TOTAL sums their A_RECEBER amounts; both go into
            // the closing total row.
            int QTE = 0;
            decimal TOTAL = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
            try {
                // This await is the only asynchronous step, and it delays the build by 80
                // milliseconds. It sits inside the try, so the rest of the method runs after the
                // caller has been given back control.
                await Task.Delay(80);
                // Rows are appended in list order, so the caller's sorting decides the order of
                // the printed report.
                foreach(var LINHA in ListaHistoricoPlaca) {
                    // The period text is rebuilt on every pass but only read on the first.
                    // ToShortDateString follows the current culture, so the same dates can print
                    // as dd/MM/yyyy or MM/dd/yyyy depending on device settings.
                    string PERIODO = DATA_INICIAL.ToShortDateString() + " até " + DATA_FINAL.ToShortDateString();

                    // The header rows are added here rather than before the loop, so they only
                    // appear when there is at least one record.
                    if(impresso_cabecalho == 0) {
                        impresso_cabecalho = 1;
                        // The title cell spans all five columns, so only COL0 is set on this row.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "HISTÓRICO DOS Contas " + PERIODO.ToString(),
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"
                        });

                        // Column headers. "Data Entrada" spans COL1 and COL2, which is why COL2 is
                        // never set in this method's rows.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Placa",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL1 = "Data Entrada",
                            ColumnSpan_col1 = "2",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",
                            BackgroundColor_col1 = "LightYellow",

                            COL3 = "Tempo",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Estadia",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });
                    }

                    // The cast reads TOTAL_TEMPO_UTILIZADO as minutes; 135 minutes gives 02:15,
                    // and whole days are counted in the hours, so 1,500 minutes (25 hours) shows
                    // as 25:00.
                    TimeSpan ts = TimeSpan.FromMinutes((double)LINHA.TOTAL_TEMPO_UTILIZADO);
                    string TT_PERMANENCIA = $"{(int)ts.TotalHours:00}:{ts.Minutes:00}";

                    // Data row. The plate is start-aligned, the date and time are centred across
                    // two columns, and the amount is end-aligned so that figures line up at the
                    // right edge.
                    RELATORIO.Add(new TAB_RELATORIO {
                        COL0 = LINHA.PLACA,
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",

                        COL1 = LINHA.DATA_ENTRADA.ToShortDateString() + " " + LINHA.DATA_ENTRADA.ToShortTimeString(),
                        ColumnSpan_col1 = "2",
                        FontAttributes_col1 = FontAttributes.None,
                        FontSize_col1 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col1 = TextAlignment.Center,
                        TextColor_col1 = "Black",

                        COL3 = TT_PERMANENCIA,  // Tempo 
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",

                        COL4 = $"{LINHA.A_RECEBER:N2}",
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black",
                    });

                    // Counting happens only after the row is added. If anything above throws, the
                    // current record is neither counted nor summed.
                    QTE = QTE + 1;
                    // A_RECEBER is added as a decimal, which avoids binary rounding. For example,
                    // 10.00 and 15.50 give TOTAL 25.50, shown as "25.50" by N2 in an en-US culture
                    // or "25,50" in pt-BR.
                    TOTAL = TOTAL + LINHA.A_RECEBER;
                }
            } catch {

            }

            // This row is appended whether the loop finished or the empty catch swallowed an
            // exception part-way. In that case the count and sum cover only the records processed
            // before the failure. The count sits under "Tempo" (COL3) and the sum under "Estadia"
            // (COL4), in green bold.
            RELATORIO.Add(new TAB_RELATORIO {
                COL0 = "Total",
                FontAttributes_col0 = FontAttributes.Bold,
                FontSize_col0 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col0 = TextAlignment.Start,
                TextColor_col0 = "Green",

                COL3 = QTE.ToString(),
                FontAttributes_col3 = FontAttributes.Bold,
                FontSize_col3 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col3 = TextAlignment.Center,
                TextColor_col3 = "Green",

                COL4 = $"{TOTAL:N2}",
                FontAttributes_col4 = FontAttributes.Bold,
                FontSize_col4 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col4 = TextAlignment.End,
                TextColor_col4 = "Green"
            });
            // The list is returned to the caller, who owns it. Each call builds a fresh list, so
            // nothing is shared between calls.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the paid-monthly-fee table from TAB_MENSALIDADE_PAGA records: document number,
        /// name, payment date and amount paid. It closes with a count and a sum of VALOR_PAGO. It
        /// follows the same first-pass header pattern as the method above, so an empty list yields
        /// only the total row.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaMensalidadePaga(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_MENSALIDADE_PAGA> ListaMensalidadePaga) {
            // Set to 1 once the title and column headers have been added, so they appear a single
            // time at the top.
            int impresso_cabecalho = 0;
            int QTE = 0;
            // Holds the running sum of VALOR_PAGO as a decimal, shown with two decimals in the
            // total row.
            decimal TOTAL = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
            try {
                // Waits 80 milliseconds before any row is built; a failure here or in the loop is
                // caught below.
                await Task.Delay(80);
                foreach(var LINHA in ListaMensalidadePaga) {
                    // Only the first pass uses this string, for the title. Both dates use the
                    // current culture's short date pattern.
                    string PERIODO = DATA_INICIAL.ToShortDateString() + " até " + DATA_FINAL.ToShortDateString();

                    // Headers go in only when the list has at least one record.
                    if(impresso_cabecalho == 0) {
                        impresso_cabecalho = 1;
                        // Unlike the history title, this title and the column headers below all
                        // use the Micro font size.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Mensalidades pagas " + PERIODO.ToString(),
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"
                        });

                        // "Cpf / Cnpj" spans COL0 and COL1, so COL1 stays empty on the header and
                        // data rows. The remaining headers fill COL2 to COL4.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Cpf / Cnpj",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL2 = "Nome",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",

                            COL3 = "Pagamento",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Valor Pago",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });
                    }

                    // Chooses a display mask from the raw length. An 11-character value gets the
                    // mask with eleven # placeholders, and any other non-empty length gets the
                    // mask with fourteen. A 12- or 13-character value is therefore also passed to
                    // the fourteen-placeholder mask.
                    string cpf_cpnj2 = "";
                    // Null and empty values both skip the mask and leave the cell blank, so
                    // formatar_string.Formatar is never called with them.
                    if(!string.IsNullOrEmpty(LINHA.CPF_CNPJ_MENSALISTA)) {
                        if(LINHA.CPF_CNPJ_MENSALISTA.Length == (11)) {
                            cpf_cpnj2 = formatar_string.Formatar(LINHA.CPF_CNPJ_MENSALISTA,"###.###.###-##");
                        } else {
                            cpf_cpnj2 = formatar_string.Formatar(LINHA.CPF_CNPJ_MENSALISTA,"##.###.###/####-##");
                        }
                    } else {
                        cpf_cpnj2 = "";
                    }

                    // Data row. The formatted document spans two columns and is start-aligned,
                    // while the name, date and amount are centred.
                    RELATORIO.Add(new TAB_RELATORIO {
                        COL0 = cpf_cpnj2,
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",

                        COL2 = LINHA.NOME,
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",

                        COL3 = LINHA.DATA_PAGAMENTO.ToShortDateString(),
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",

                        COL4 = $"{LINHA.VALOR_PAGO:N2}",
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.Center,
                        TextColor_col4 = "Black",
                    });

                    // Each record adds one to the count and its VALOR_PAGO to the total, after its
                    // row has been added.
                    QTE = QTE + 1;
                    TOTAL = TOTAL + LINHA.VALOR_PAGO;
                }
            } catch {

            }

            // Reached after a normal loop or after the empty catch, so the total reflects the
            // records processed so far. The count is placed under "Pagamento" (COL3) and the
            // amount under "Valor Pago" (COL4), both centred here.
            RELATORIO.Add(new TAB_RELATORIO {
                COL0 = "Total",
                FontAttributes_col0 = FontAttributes.Bold,
                FontSize_col0 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col0 = TextAlignment.Start,
                TextColor_col0 = "Green",

                COL3 = QTE.ToString(),
                FontAttributes_col3 = FontAttributes.Bold,
                FontSize_col3 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col3 = TextAlignment.Center,
                TextColor_col3 = "Green",

                COL4 = $"{TOTAL:N2}",
                FontAttributes_col4 = FontAttributes.Bold,
                FontSize_col4 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col4 = TextAlignment.Center,
                TextColor_col4 = "Green"
            });
            // Returns the new list with at least the total row in it.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the paid room-fee table from TAB_MENSAL_SALA_PAGA records: room number, room
        /// name, payment date, amount paid and valid-until date. It closes with a count and a sum
        /// of VALOR_PAGO. No column spans two cells here, so all of COL0 to COL4 are used on each
        /// data row.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaMensalidadeSalaPaga(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_MENSAL_SALA_PAGA> ListaMensalidadeSalaPaga) {
            // Same first-pass flag as the other methods; the title and headers are written once,
            // before the first record's row.
            int impresso_cabecalho = 0;
            int QTE = 0;
            // Running decimal sum of VALOR_PAGO, reported in the total row.
            decimal TOTAL = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
            try {
                // Delays 80 milliseconds before building. Any exception from here on ends the loop
                // and falls through to the total row.
                await Task.Delay(80);
                foreach(var LINHA in ListaMensalidadeSalaPaga) {
                    // Rebuilt per record but read only when the title is added on the first pass.
                    string PERIODO = DATA_INICIAL.ToShortDateString() + " até " + DATA_FINAL.ToShortDateString();

                    if(impresso_cabecalho == 0) {
                        impresso_cabecalho = 1;
                        // The title uses the same "Mensalidades pagas" text as the monthly-fee
                        // report and spans all five columns.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Mensalidades pagas " + PERIODO.ToString(),
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"
                        });

                        // Five single-column headers. "Valor Pago" is in COL3 and "Válido até" in
                        // COL4, so the amount sits one column further left than in the other
                        // reports.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Número Sala",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL1 = "Sala",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",
                            BackgroundColor_col1 = "LightYellow",

                            COL2 = "Pagamento",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",

                            COL3 = "Valor Pago",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Válido até",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });
                    }

                    // Data row. NUMERO_SALA is turned into text through interpolation, so it needs
                    // no null check here. DATA_VALIDO_ATE is end-aligned at the right edge.
                    RELATORIO.Add(new TAB_RELATORIO {
                        COL0 = $"{LINHA.NUMERO_SALA}",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Center,
                        TextColor_col0 = "Black",

                        COL1 = LINHA.NOME_SALA,
                        FontAttributes_col1 = FontAttributes.None,
                        FontSize_col1 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col1 = TextAlignment.Center,
                        TextColor_col1 = "Black",

                        COL2 = LINHA.DATA_PAGAMENTO.ToShortDateString(),
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",

                        COL3 = $"{LINHA.VALOR_PAGO:N2}",
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",

                        COL4 = LINHA.DATA_VALIDO_ATE.ToShortDateString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black",
                    });

                    // Counted after the row is added. A record whose row throws is neither counted
                    // nor summed.
                    QTE++;
                    // For example, rows paying 100.00, 100.00 and 50.00 leave QTE 3 and TOTAL
                    // 250.00.
                    TOTAL = TOTAL + LINHA.VALOR_PAGO;
                }
            } catch {

            }

            // The total row follows this report's layout. The count goes in COL2 under "Pagamento"
            // and the sum in COL3 under "Valor Pago", end-aligned. COL4 stays empty.
            RELATORIO.Add(new TAB_RELATORIO {
                COL0 = "Total",
                FontAttributes_col0 = FontAttributes.Bold,
                FontSize_col0 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col0 = TextAlignment.Start,
                TextColor_col0 = "Green",

                COL2 = QTE.ToString(),
                FontAttributes_col2 = FontAttributes.Bold,
                FontSize_col2 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col2 = TextAlignment.Center,
                TextColor_col2 = "Green",

                COL3 = $"{TOTAL:N2}",
                FontAttributes_col3 = FontAttributes.Bold,
                FontSize_col3 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col3 = TextAlignment.End,
                TextColor_col3 = "Green"
            });
            // Returns the freshly built list; an empty input gives just the total row with 0 and
            // 0.00.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the paid-agreement table from TAB_CONVENIO_PAGO records, laid out like the
        /// monthly-fee table: document number spanning two columns, name, payment date and amount.
        /// It ends with a count and a VALOR_PAGO sum. An empty list produces only the total row.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaConvenioPago(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_CONVENIO_PAGO> ListaConvenioPago) {
            // Header flag: it switches to 1 on the first record so the title and column headers
            // are written once.
            int impresso_cabecalho = 0;
            int QTE = 0;
            // Decimal running sum of VALOR_PAGO for the total row.
            decimal TOTAL = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
            try {
                // An 80-millisecond delay before the rows are built; it falls inside the try like
                // the loop.
                await Task.Delay(80);
                foreach(var LINHA in ListaConvenioPago) {
                    // Only read on the first pass, to make the title; the dates follow the current
                    // culture.
                    string PERIODO = DATA_INICIAL.ToShortDateString() + " até " + DATA_FINAL.ToShortDateString();

                    if(impresso_cabecalho == 0) {
                        impresso_cabecalho = 1;
                        // Title row spanning all five columns, in bold Micro text on a light
                        // yellow background.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Convênios pagos " + PERIODO.ToString(),
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"
                        });

                        // As in the monthly-fee report, "Cpf / Cnpj" spans COL0 and COL1, leaving
                        // COL1 unset. Name, payment and amount headers take COL2 to COL4.
                        RELATORIO.Add(new TAB_RELATORIO {
                            COL0 = "Cpf / Cnpj",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL2 = "Nome",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",

                            COL3 = "Pagamento",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Valor Pago",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"
                        });
                    }

                    // Mask choice from the raw value's length. Exactly 11 characters gets the
                    // eleven-placeholder mask, and every other non-empty length gets the
                    // fourteen-placeholder mask.
                    string cpf_cpnj3 = "";
                    // A null or empty CPF_CNPJ_CONVENIO leaves the cell blank without calling the
                    // formatter.
                    if(!string.IsNullOrEmpty(LINHA.CPF_CNPJ_CONVENIO)) {
                        if(LINHA.CPF_CNPJ_CONVENIO.Length == (11)) {
                            cpf_cpnj3 = formatar_string.Formatar(LINHA.CPF_CNPJ_CONVENIO,"###.###.###-##");
                        } else {
                            cpf_cpnj3 = formatar_string.Formatar(LINHA.CPF_CNPJ_CONVENIO,"##.###.###/####-##");
                        }
                    } else {
                        cpf_cpnj3 = "";
                    }

                    // Data row. The document cell spans two columns and is start-aligned; the
                    // name, payment date and amount are centred.
                    RELATORIO.Add(new TAB_RELATORIO {
                        COL0 = cpf_cpnj3,
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",

                        COL2 = LINHA.NOME,
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",

                        COL3 = LINHA.DATA_PAGAMENTO.ToShortDateString(),
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",

                        COL4 = $"{LINHA.VALOR_PAGO:N2}",
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro,typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.Center,
                        TextColor_col4 = "Black",
                    });

                    // The count and sum grow only after the row has been added, so they always
                    // match the data rows present.
                    QTE = QTE + 1;
                    TOTAL = TOTAL + LINHA.VALOR_PAGO;
                }
            } catch {

            }

            // Appended even if the catch stopped the loop early. The count sits under "Pagamento"
            // (COL3) and the centred sum under "Valor Pago" (COL4).
            RELATORIO.Add(new TAB_RELATORIO {
                COL0 = "Total",
                FontAttributes_col0 = FontAttributes.Bold,
                FontSize_col0 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col0 = TextAlignment.Start,
                TextColor_col0 = "Green",

                COL3 = QTE.ToString(),
                FontAttributes_col3 = FontAttributes.Bold,
                FontSize_col3 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col3 = TextAlignment.Center,
                TextColor_col3 = "Green",

                COL4 = $"{TOTAL:N2}",
                FontAttributes_col4 = FontAttributes.Bold,
                FontSize_col4 = Device.GetNamedSize(NamedSize.Small,typeof(Label)),
                HorizontalTextAlignment_col4 = TextAlignment.Center,
                TextColor_col4 = "Green"
            });
            // Returns the list, which always ends with the total row.
            return RELATORIO;
        }
    }
}
