/*
 * Two report builders turn date-sorted lists into rows of TAB_RELATORIO cells for a five-column
 * grid: one for RPS/NFSe records, one for card billing entries. Each walks its list once and
 * groups consecutive items by calendar date. On a date change it emits the previous day's "Total
 * Dia" and then, for the new day, a date heading (day mode only) and a column header row. A banner
 * block is written once, just before the first item's rows, and after the loop the last day's
 * subtotal and a grand total are appended. Both swallow any exception and return the rows built so
 * far, so the caller never sees a failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using aldeVio.Utils;
using Xamarin.Forms;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : aldeVio.Helpers.DatabaseHelper
    {
        /// <summary>
        /// DIA_PER == 0 selects the day layout (optional FECHAMENTO banner, "POSICAO DO DIA" and a
        /// "Data:" heading per date); any other value selects the period layout, where DATA_INICIO
        /// and DATA_FINAL are used only for the "Entre:" caption and never to filter items. Every
        /// row, headers included, is written inside the loop, so an empty ListaRPS gives an empty
        /// list; a null list throws in the foreach, the catch swallows it, and the empty list is
        /// returned.
        /// </summary>
        public async Task<List<aldeVio.Models.TAB_RELATORIO>> Monta_Lista_RPS(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<aldeVio.Models.TAB_RPS> ListaRPS)
        {
            // Sentinel "previous day" so the first item counts as a date change. If the first item
            // is itself dated 2000-01-01 the change branch is skipped, but impresso_data already
            // starts at 0, so its headers still print.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
            // Flag set to 1 once the current day's column header is written; reset to 0 at each
            // date change so every day gets its own header.
            int impresso_data = 0;
            // Set once and never reset, so the banner block appears only before the first item.
            int impresso_cabecalho = 0;
            List<aldeVio.Models.TAB_RELATORIO> RELATORIO = new List<aldeVio.Models.TAB_RELATORIO>();
            try
            {
                // Overwritten from the first item before any use, so this starting value never
                // reaches the output.
                DateTime data_movto = Convert.ToDateTime("01/01/01");
                decimal TT_RPS = 0;
                decimal TT_RPS_DIA = 0;
                // This is the method's only await; everything after it runs synchronously.
                await Task.Delay(80);
                foreach (aldeVio.Models.TAB_RPS x in ListaRPS)
                {
                    data_movto = x.DATA_RPS;
                    // Only the date part is compared, so times within one day stay in one group.
                    // Example: values 10 and 20 dated 05/03 at 10:00 and 15:30, then 5 dated
                    // 06/03: the third item emits "Total Dia" 30.00, resets the subtotal and
                    // starts the 06/03 header. The list must arrive sorted by date; a date seen
                    // again later opens a second group with its own subtotal.
                    if (data_movto.Date != DATA_DIA.Date)
                    {
                        // A day whose values sum to exactly zero gets no "Total Dia" row; its
                        // subtotal is already zero, so nothing carries into the next day.
                        if (TT_RPS_DIA != 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total Dia", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green", COL3 = string.Format("{0:N2}", TT_RPS_DIA), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green" });
                            TT_RPS_DIA = 0;
                        }
                        impresso_data = 0;
                        DATA_DIA = data_movto;
                    }
                    else
                    {
                        // Same calendar day: reassigning keeps the latest time, which has no
                        // effect because comparisons use only the date.
                        DATA_DIA = data_movto;
                    }
                    // Both totals are updated before any rows for this item are added; that order
                    // changes no row, it only keeps the sums current.
                    TT_RPS = TT_RPS + x.VALOR;
                    TT_RPS_DIA = TT_RPS_DIA + x.VALOR;
                    // Banner: "FECHAMENTO" only in day mode with EXECUTAR_FECHAMENTO set, then the
                    // list title, then the day or period caption.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO == true)
                                RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "FECHAMENTO", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Purple", BackgroundColor_col0 = "LightYellow" });
                        }
                        // The global GERA_NFSE parameter picks the wording; the same check picks
                        // the grand-total label after the loop.
                        if (aldeVio.App.PARAMETROS.GERA_NFSE == 1)
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "RELAÇÃO DAS NFSe", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightYellow" });
                        else
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "RELAÇÃO DOS RPS", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightYellow" });
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "POSICAO DO DIA", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue" });
                        }
                        else
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "POSICAO DO PERIODO", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue" });
                            // Dates are rendered with ToShortDateString, so the text follows the
                            // current culture.
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(), ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Green" });
                        }
                    }
                    // Per-day header block. In period mode no "Data:" heading is written, yet the
                    // column header still repeats at each date change.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Data: " + data_movto.ToShortDateString(), ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Maroon", BackgroundColor_col0 = "LightYellow" });
                        }
                        // Column layout: Serie in column 0, Seq in 1, Cpf / Cnpj spanning 2–3,
                        // Valor in 4; the detail row below uses the same positions.
                        RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Serie", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black", COL1 = "Seq", FontAttributes_col1 = FontAttributes.Bold, FontSize_col1 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col1 = "Black", COL2 = "Cpf / Cnpj", ColumnSpan_col2 = "2", FontAttributes_col2 = FontAttributes.Bold, FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col2 = TextAlignment.Center, TextColor_col2 = "Black", COL4 = "Valor", FontAttributes_col4 = FontAttributes.Bold, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black" });
                    }
                    string cpf_cnpj = "";
                    // An 11-character value takes the CPF pattern; any other non-empty length, not
                    // only 14, takes the CNPJ pattern. Null or empty gives a blank cell.
                    if (!string.IsNullOrEmpty(x.CPF_CNPJ))
                    {
                        if (x.CPF_CNPJ.Length == 11)
                        {
                            cpf_cnpj = formatar_string.Formatar(x.CPF_CNPJ, "###.###.###-##");
                        }
                        else
                        {
                            cpf_cnpj = formatar_string.Formatar(x.CPF_CNPJ, "##.###.###/####-##");
                        }
                    }
                    else
                    {
                        cpf_cnpj = "";
                    }

                    // "{0:N2}" formats with two decimals and the current culture's group
                    // separator, e.g. 1234.5 becomes "1,234.50" under en-US.
                    RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = x.SERIE, FontAttributes_col0 = FontAttributes.None, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black", COL1 = x.NUMERO.ToString(), FontAttributes_col1 = FontAttributes.None, FontSize_col1 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col1 = "Black", COL2 = cpf_cnpj, ColumnSpan_col2 = "2", FontAttributes_col2 = FontAttributes.None, FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col2 = TextAlignment.Center, TextColor_col2 = "Black", COL4 = string.Format("{0:N2}", x.VALOR), FontAttributes_col4 = FontAttributes.None, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black" });
                }
                // The last day never meets a following date change, so its subtotal is emitted
                // here; skipped when it sums to zero or the list was empty.
                if (TT_RPS_DIA != 0)
                {
                    RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total Dia", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green", COL3 = string.Format("{0:N2}", TT_RPS_DIA), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green" });
                }
                // The grand total sits in columns 3–4, so it lines up under Valor. It is omitted
                // when the values cancel out to zero, even if rows were printed.
                if (TT_RPS != 0)
                {
                    if (aldeVio.App.PARAMETROS.GERA_NFSE == 1)
                        RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total NFSe", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Purple", COL3 = string.Format("{0:N2}", TT_RPS), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Purple" });
                    else
                        RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total RPS", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Purple", COL3 = string.Format("{0:N2}", TT_RPS), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Purple" });
                }
            }
            catch
            {
            }

            // Because the catch is empty, a failure partway returns the banner and rows produced
            // so far without the closing totals; e.g. an exception on the fifth item leaves four
            // detail rows and no "Total Dia".
            return RELATORIO;
        }

        //
        // MONTA FATURAMENTO CARTAO
        //
        public async Task<List<aldeVio.Models.TAB_RELATORIO>> Monta_Faturamento_Cartao(int DIA_PER, bool EXECUTAR_FECHAMENTO, DateTime DATA_INICIO, DateTime DATA_FINAL, List<aldeVio.Models.TAB_CAIXA> ListaFatCartao)
        {
            // Same grouping scheme as Monta_Lista_RPS, applied to TAB_CAIXA entries, with
            // DATA_MOVIMENTO as the date and CARTAO as the amount. The title is fixed as
            // "FATURAMENTO CARTAO" and does not depend on GERA_NFSE. An empty or null list
            // likewise yields an empty result.
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
            // Reset at each date change so every day repeats the "Nome Cartão / Qte / Total"
            // header.
            int impresso_data = 0;
            // Guards the one-time banner written before the first entry.
            int impresso_cabecalho = 0;
            List<aldeVio.Models.TAB_RELATORIO> RELATORIO = new List<aldeVio.Models.TAB_RELATORIO>();
            try
            {
                DateTime data_movto = Convert.ToDateTime("01/01/01");
                decimal TT_CARTAO = 0;
                decimal TT_CARTAO_DIA = 0;
                // The only await in this method; the rest runs synchronously.
                await Task.Delay(80);
                foreach (aldeVio.Models.TAB_CAIXA x in ListaFatCartao)
                {
                    data_movto = x.DATA_MOVIMENTO;
                    // Compares dates only. Example: entries with CARTAO 100 and 50 on the same
                    // day, then one on the next day, emit "Total Dia" 150.00 before the new day's
                    // rows.
                    if (data_movto.Date != DATA_DIA.Date)
                    {
                        // Days summing to zero get no subtotal row, matching the RPS report.
                        if (TT_CARTAO_DIA != 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total Dia", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green", COL3 = string.Format("{0:N2}", TT_CARTAO_DIA), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green" });
                            TT_CARTAO_DIA = 0;
                        }
                        impresso_data = 0;
                        DATA_DIA = data_movto;
                    }
                    else
                    {
                        DATA_DIA = data_movto;
                    }
                    // TT_CARTAO accumulates across all days for the closing "Total Cartão";
                    // TT_CARTAO_DIA is cleared at each printed subtotal.
                    TT_CARTAO = TT_CARTAO + x.CARTAO;
                    TT_CARTAO_DIA = TT_CARTAO_DIA + x.CARTAO;
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO == true)
                                RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "FECHAMENTO", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Purple", BackgroundColor_col0 = "LightYellow" });
                        }

                        // Unlike the RPS report, this title is always the same.
                        RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "FATURAMENTO CARTAO", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightYellow" });
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "POSICAO DO DIA", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue" });
                        }
                        else
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "POSICAO DO PERIODO", ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Black", BackgroundColor_col0 = "LightBlue" });
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(), ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col1 = TextAlignment.Center, TextColor_col0 = "Green" });
                        }
                    }
                    // Per-day header: a "Data:" heading in day mode, then the column captions in
                    // both modes.
                    if (impresso_data == 0)
                    {
                        impresso_data = 1;
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Data: " + data_movto.ToShortDateString(), ColumnSpan_col0 = "5", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Maroon", BackgroundColor_col0 = "LightYellow" });
                        }
                        // Header layout: the card name spans columns 0–2, the count is in column 3
                        // and the amount in column 4.
                        RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Nome Cartão", ColumnSpan_col0 = "3", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black", COL3 = "Qte", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black", COL4 = "Total", FontAttributes_col4 = FontAttributes.Bold, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black" });
                    }
                    // QTE_TIPO_OPERACAO is shown as a plain integer string, while CARTAO uses the
                    // same two-decimal N2 format as the totals.
                    RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = x.NOME_CARTAO, ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.None, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Black", COL3 = x.QTE_TIPO_OPERACAO.ToString(), FontAttributes_col3 = FontAttributes.None, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.Center, TextColor_col3 = "Black", COL4 = string.Format("{0:N2}", x.CARTAO), FontAttributes_col4 = FontAttributes.None, FontSize_col4 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col4 = TextAlignment.End, TextColor_col4 = "Black" });
                }
                // Emits the final day's subtotal, which no later date change would trigger.
                if (TT_CARTAO_DIA != 0)
                {
                    RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total Dia", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Green", COL3 = string.Format("{0:N2}", TT_CARTAO_DIA), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Green" });
                }
                // Omitted when the overall card sum is zero.
                if (TT_CARTAO != 0)
                {
                    RELATORIO.Add(new aldeVio.Models.TAB_RELATORIO() { COL0 = "Total Cartão", ColumnSpan_col0 = "2", FontAttributes_col0 = FontAttributes.Bold, FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col0 = TextAlignment.Start, TextColor_col0 = "Purple", COL3 = string.Format("{0:N2}", TT_CARTAO), ColumnSpan_col3 = "2", FontAttributes_col3 = FontAttributes.Bold, FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment_col3 = TextAlignment.End, TextColor_col3 = "Purple" });
                }
            }
            catch
            {
            }

            // Any exception is discarded above, so this may be a partial list missing its totals.
            return RELATORIO;
        }
    }
}
