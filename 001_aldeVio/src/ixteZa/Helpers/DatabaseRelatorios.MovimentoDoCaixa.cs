/*
 * Builds a display report, as a list of grid rows, from a sequence of cash-register movements and
 * an optional list of service-invoice records. A single pass over ListaCaixa updates running grand
 * totals and does three things per item. It emits the report header once, emits a date row
 * whenever the day changes (in per-day mode), and emits that item's type, payment and adjustment
 * rows. After the loop come a totals section built from the accumulated sums and, when ListaRPS
 * has entries, a table of those records with a summed footer. Any exception ends the build early
 * and the rows produced so far are returned.
 */
using aldeVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : aldeVio.Helpers.DatabaseHelper
	{

		/// <summary>
		/// Rows are appended in input order and never sorted, so callers must pass ListaCaixa
		/// already ordered by DATA_MOVIMENTO for the day grouping to come out right. DIA_PER equal
		/// to 0 selects per-day mode, with dated groups; any other value selects period mode, which
		/// shows the DATA_INICIO to DATA_FINAL range instead. Those two dates are only printed and
		/// never used to filter items. EXECUTAR_FECHAMENTO only adds an extra title row in per-day
		/// mode.
		/// </summary>
		public async Task<List<TAB_RELATORIO>> Monta_Movimento_do_Caixa(int DIA_PER, Boolean EXECUTAR_FECHAMENTO,
			DateTime DATA_INICIO, DateTime DATA_FINAL, List<TAB_CAIXA> ListaCaixa, List<TAB_RPS> ListaRPS)
		{

			// Per-type operation counters, summed from each item's QTE_TIPO_OPERACAO in the first
			// switch. Some of them are cleared whenever the movement date changes.
			Int32 QTE_RECEBIMENTO_CONVENIO = 0;
			Int32 QTE_RECEBIMENTO_DEBITO_CONVENIO = 0;
			Int32 QTE_RECEBIMENTO_SANGRIA = 0;
			Int32 QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
			Int32 QTE_RECEBIMENTO_MENSALIDADE_CONV = 0;
			Int32 QTE_RECEBIMENTO_SERVICO = 0;
			Int32 QTE_RECEBIMENTO_CORTESIA = 0;
			Int32 QTE_CARRO_EXCLUIDO = 0;

			// Holds the date of the previous item. It starts at a fixed early date, so the first
			// item normally counts as a new day and clears the day-scoped state.
			DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
			// Flag values are 0 or 1. impresso_data is set once a date row has been written for
			// the current day, and impresso_cabecalho once the report title rows have been
			// written.
			Int32 impresso_data = 0;
			Int32 impresso_cabecalho = 0;
			// Counts how many payment-form rows were written for the current item, so that a
			// combined total row appears only when two or more forms are present.
			Int32 teve_mais_de_um_forma = 0;

			// Per-type flags that allow only one count row per operation type. The ones cleared on
			// a day change allow one such row per day.
			Int32 JA_RECEBIMENTO_CONVENIO = 0;
			Int32 JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
			Int32 JA_RECEBIMENTO_SANGRIA = 0;
			Int32 JA_RECEBIMENTO_FUNDO_CAIXA = 0;
			Int32 JA_RECEBIMENTO_MENSALIDADE_CONV = 0;
			Int32 JA_RECEBIMENTO_SERVICO = 0;
			Int32 JA_RECEBIMENTO_CORTESIA = 0;
			Int32 JA_CARRO_EXCLUIDO = 0;


			// The result list is created outside the try block, so the empty catch can still
			// return whatever rows were added before a failure.
			List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
			// Every exception, including a NullReferenceException from a null ListaCaixa or
			// ListaRPS, is swallowed by the empty catch, and the method returns the partial list.
			try
			{

				// TIPO_OP and QTE are reloaded from each item. The single-letter-pair decimals
				// hold that item's per-form amounts, while the TT_ values accumulate across the
				// whole call.
				Int32 TIPO_OP = 0;
				Int32 QTE = 0;
				decimal DI, CH, CA, TR, CC, CR, SP, AC, DE, DP, CV;
				// Overwritten by every item before it is read, so this initial value never reaches
				// the report.
				DateTime DATA = Convert.ToDateTime("01/01/01");

				// Grand totals are never reset inside the loop, so in per-day mode they still
				// cover every day in ListaCaixa, not only the last one.
				decimal TT_SEMPARAR = decimal.Zero;
				decimal TT_CONECT = decimal.Zero;
				decimal TT_ACRESCIMOS = decimal.Zero;
				decimal TT_DESCONTOS_Promo = decimal.Zero;
				decimal TT_DESCONTOS = decimal.Zero;
				decimal TT_CONVENIO = decimal.Zero;
				decimal TT_CORTESIA = decimal.Zero;
				decimal TT_CRT = decimal.Zero;
				decimal TT_CHQ = decimal.Zero;
				decimal TT_DIN = decimal.Zero;
				decimal TT_SERVICO = decimal.Zero;
				decimal TT_ESTADIA = decimal.Zero;
				// Yields for 80 ms before the synchronous report build starts. Removing this
				// changes timing but not the rows produced.
				await Task.Delay(80);
				foreach (TAB_CAIXA item in ListaCaixa)
				{
					TIPO_OP = item.TIPO_OPERACAO;
					DATA = item.DATA_MOVIMENTO;

					// A day change is detected by comparing only the date parts. For example,
					// items at 08:00 and 22:00 on the same day stay in one group, while an item on
					// the next day resets impresso_data and the listed flags and counters.
					if (DATA.Date != DATA_DIA.Date)
					{
						impresso_data = 0;

						JA_RECEBIMENTO_CONVENIO = 0;
						JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
						JA_RECEBIMENTO_SANGRIA = 0;
						JA_RECEBIMENTO_FUNDO_CAIXA = 0;
						JA_RECEBIMENTO_MENSALIDADE_CONV = 0;
						JA_RECEBIMENTO_SERVICO = 0;
						JA_CARRO_EXCLUIDO = 0;

						// Only the counters listed here are cleared. The debit-convenio and
						// cortesia counters keep growing across days for the rest of the call.
						QTE_RECEBIMENTO_CONVENIO = 0;
						QTE_RECEBIMENTO_SANGRIA = 0;
						QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
						QTE_RECEBIMENTO_MENSALIDADE_CONV = 0;
						QTE_RECEBIMENTO_SERVICO = 0;
						QTE_CARRO_EXCLUIDO = 0;

						// DATA_DIA is updated in both branches so the next item is compared
						// against this item's date.
						DATA_DIA = DATA;
					}
					else
					{
						DATA_DIA = DATA;
					}


					// Each amount is copied into a per-item variable, used for this item's rows,
					// and also added into its grand total. TR is read here but does not appear in
					// any row.
					DI = item.DINHEIRO;
					TT_DIN = TT_DIN + DI;
					CH = item.CHEQUE;
					TT_CHQ = TT_CHQ + CH;
					CA = item.CARTAO;
					TT_CRT = TT_CRT + CA;
					TR = item.TROCO;
					TT_CONECT = TT_CONECT + item.CONECT_CAR;
					CC = item.CONECT_CAR;
					TT_SEMPARAR = TT_SEMPARAR + item.SEM_PARAR;
					SP = item.SEM_PARAR;
					AC = item.ACRESCIMO;
					TT_ACRESCIMOS = TT_ACRESCIMOS + AC;
					DE = item.DESCONTO;
					TT_DESCONTOS = TT_DESCONTOS + DE;
					DP = item.DESCONTO_PROMO;
					TT_DESCONTOS_Promo = TT_DESCONTOS_Promo + DP;
					CR = item.CORTESIA;
					TT_CORTESIA = TT_CORTESIA + CR;
					CV = item.CONVENIO;
					TT_CONVENIO = TT_CONVENIO + CV;

					// ESTADIA and SERVICOS are only accumulated. They have no per-item row and
					// appear only in the final Informações section.
					QTE = item.QTE_TIPO_OPERACAO;
					TT_ESTADIA = TT_ESTADIA + item.ESTADIA;
					TT_SERVICO = TT_SERVICO + item.SERVICOS;


					// The first switch only updates counters. It must run before the second
					// switch, because the count row built there prints the counter value at that
					// moment. Types without a case are not counted.
					switch (TIPO_OP)
					{
						case 9: //CARRO EXCLUIDO
							QTE_CARRO_EXCLUIDO = QTE_CARRO_EXCLUIDO + QTE;
							break;
						case 8: //QUITACAO DE CONVENIO
							QTE_RECEBIMENTO_CONVENIO = QTE_RECEBIMENTO_CONVENIO + QTE;
							break;
						case 30: //RECEBIMENTO DE DEBITO DE CONVENIO
							QTE_RECEBIMENTO_DEBITO_CONVENIO = QTE_RECEBIMENTO_DEBITO_CONVENIO + QTE;
							break;
						case 31: //SANGRIA DE CAIXA
							QTE_RECEBIMENTO_SANGRIA = QTE_RECEBIMENTO_SANGRIA + QTE;
							break;
						case 32: //FUNDO DE CAIXA
							QTE_RECEBIMENTO_FUNDO_CAIXA = QTE_RECEBIMENTO_FUNDO_CAIXA + QTE;
							break;
						case 35: //RECEBIMENTO DE MENSALIDADE/SERVICO DE CONVENIO
							QTE_RECEBIMENTO_MENSALIDADE_CONV = QTE_RECEBIMENTO_MENSALIDADE_CONV + QTE;
							break;
						case 3: //PAGAMENTO DE SERVICO
							QTE_RECEBIMENTO_SERVICO = QTE_RECEBIMENTO_SERVICO + QTE;
							break;
						case 6: //RECEBIMENTO DE CORTESIA
							QTE_RECEBIMENTO_CORTESIA = QTE_RECEBIMENTO_CORTESIA + QTE;
							break;

					}

					// The title block is written on the first item only. An empty ListaCaixa
					// therefore produces no title rows at all, and the report may start directly
					// with the RPS section or be empty.
					if (impresso_cabecalho == 0)
					{ //NAO FOI IMPRESSO O CABECALHO
						impresso_cabecalho = 1;
						// The FECHAMENTO banner needs both per-day mode and EXECUTAR_FECHAMENTO
						// set to true.
						if (DIA_PER == 0)
						{
							if (EXECUTAR_FECHAMENTO == true)
							{
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "FECHAMENTO",
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
									TextColor_col0 = "Purple",
									BackgroundColor_col0 = "LightYellow"
								});
							}
						}
						// Title rows span all five grid columns and are placed above every other
						// row because they are added on the first iteration.
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "MOVIMENTO DO CAIXA",
							ColumnSpan_col0 = "5",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
							TextColor_col0 = "Black",
							BackgroundColor_col0 = "LightYellow"
						});

						// Per-day mode uses a single subtitle. Period mode adds a subtitle plus a
						// second row with the printed date range.
						if (DIA_PER == 0)
						{ //POSICAO DO DIA
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "POSICAO DO DIA",
								ColumnSpan_col0 = "5",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
								TextColor_col0 = "Black",
								BackgroundColor_col0 = "LightBlue"
							});
						}
						else
						{ //POSICAO DO PERIODO
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "POSICAO DO PERIODO",
								ColumnSpan_col0 = "5",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col1 = Xamarin.Forms.TextAlignment.Center,
								TextColor_col0 = "Black",
								BackgroundColor_col0 = "LightBlue"
							});
							// The range row shows the dates exactly as passed, formatted with the
							// current culture's short date pattern.
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(),
								ColumnSpan_col0 = "5",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col1 = Xamarin.Forms.TextAlignment.Center,
								TextColor_col0 = "Green",
							});
						}
					}


					// Per-day mode writes one date row each time the date changes. Period mode
					// never writes date rows, so all items run together under the period subtitle.
					if ((impresso_data == 0) && (DIA_PER == 0))
					{
						impresso_data = 1;
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Data: " + DATA.ToShortDateString(),
							ColumnSpan_col0 = "5",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Maroon",
							BackgroundColor_col0 = "LightYellow"
						});
					}


					// The second switch writes a count row the first time an operation type is
					// seen, while its flag is 0. The number shown is the counter as it stands at
					// that item. For example, a first type 8 item with QTE 3 writes "Contas de
					// Convenio: 3"; a later same-day type 8 item with QTE 2 raises the counter to
					// 5 but adds no row.
					switch (TIPO_OP)
					{
						case 9: //EXCLUIDAS
							// The flag is set before the row is added, so later items of the same
							// type on the same day only increase the counter.
							if (JA_CARRO_EXCLUIDO == 0)
							{
								JA_CARRO_EXCLUIDO = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Contas Excluidas: " + QTE_CARRO_EXCLUIDO.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							// Each handled type clears the payment-form count for this item. For
							// TIPO_OP values with no case, the count is not cleared here and
							// continues from the previous item.
							teve_mais_de_um_forma = 0;
							break;
						case 8: //QUITACAO DE CONVENIO
							if (JA_RECEBIMENTO_CONVENIO == 0)
							{
								JA_RECEBIMENTO_CONVENIO = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Contas de Convenio: " + QTE_RECEBIMENTO_CONVENIO.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 30: //RECEBIMENTO DE DEBITO DE CONVENIO
							// The flag for type 30 is not among those cleared on a day change, so
							// this row appears at most once per call.
							if (JA_RECEBIMENTO_DEBITO_CONVENIO == 0)
							{
								JA_RECEBIMENTO_DEBITO_CONVENIO = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Recebimento debito Convenio: " + QTE_RECEBIMENTO_DEBITO_CONVENIO.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 31: //SANGRIA DE CXA
							if (JA_RECEBIMENTO_SANGRIA == 0)
							{
								JA_RECEBIMENTO_SANGRIA = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Sangria de Caixa: " + QTE_RECEBIMENTO_SANGRIA.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 32: //FUNDO DE CXA
							if (JA_RECEBIMENTO_FUNDO_CAIXA == 0)
							{
								JA_RECEBIMENTO_FUNDO_CAIXA = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Fundo de Caixa: " + QTE_RECEBIMENTO_FUNDO_CAIXA.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 35: //RECEBIMENTO DE MENSALIDADE/SERVICO DE CONVENIO
							if (JA_RECEBIMENTO_MENSALIDADE_CONV == 0)
							{
								JA_RECEBIMENTO_MENSALIDADE_CONV = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Recebimento de Debitos Convenio: " + QTE_RECEBIMENTO_MENSALIDADE_CONV.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 3:
							if (JA_RECEBIMENTO_SERVICO == 0)
							{
								JA_RECEBIMENTO_SERVICO = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Contas de Serviços: " + QTE_RECEBIMENTO_SERVICO.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
						case 6:
							// The flag for type 6 is also not cleared on a day change, so the
							// cortesia count row appears at most once per call.
							if (JA_RECEBIMENTO_CORTESIA == 0)
							{
								JA_RECEBIMENTO_CORTESIA = 1;
								RELATORIO.Add(new TAB_RELATORIO
								{
									COL0 = "Contas de Cortesia: " + QTE_RECEBIMENTO_CORTESIA.ToString(),
									ColumnSpan_col0 = "5",
									FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
									FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
									HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
									TextColor_col0 = "Blue"
								});
							}
							teve_mais_de_um_forma = 0;
							break;
					}

					// Payment-form rows are written only for non-zero amounts, with the label in
					// COL0 spanning two columns and the amount in COL4. Negative cash amounts show
					// their value in red; zero adds no row.
					if (DI != decimal.Zero)
					{ //TOTAL DE DINHEIRO
						if (DI < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Dinheiro",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", DI),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Dinheiro",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", DI),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// The CHEQUE field is shown under the "Pix" label. As with cash, a negative
					// value is printed in red.
					if (CH != decimal.Zero)
					{ //TOTAL DE PIX
						if (CH < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Pix",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", CH),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Pix",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", CH),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// Card amounts follow the same rule: no row for zero, red for negative, black
					// otherwise.
					if (CA != decimal.Zero)
					{ //TOTAL DE CARTAO
						if (CA < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Cartão",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", CA),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Cartão",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",
								COL4 = string.Format("{0:N2}", CA),
								FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
								TextColor_col4 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// ConectCar and SemParar amounts have no sign check, so negative values are
					// printed in black.
					if (CC != decimal.Zero)
					{ //TOTAL DE CONECT CAR
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "ConectCar",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Black",
							COL4 = string.Format("{0:N2}", CC),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Black"
						});
						teve_mais_de_um_forma++;
					}
					if (SP != decimal.Zero)
					{ //TOTAL DE SEM PARAR
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "SemParar",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Black",
							COL4 = string.Format("{0:N2}", SP),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Black"
						});
						teve_mais_de_um_forma++;
					}
					// The per-item total row appears only when at least two payment-form rows were
					// just written and their sum is not zero. For example, DI 10 and CA 5.5 give a
					// count of 2 and a total of 15.50; DI 10 and DI-only items give no total. Two
					// forms that cancel out, such as 10 and -10, also give no total.
					if (((DI + CH + CA + CC + SP) != decimal.Zero) && (teve_mais_de_um_forma > 1))
					{ //TOTAL GERAL
						// COL4 is formatted twice. The inner call already produces the N2 string
						// in the current culture, and formatting a string again leaves it
						// unchanged.
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Total",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",
							COL4 = string.Format("{0:N2}", string.Format("{0:N2}", (DI + CH + CA + CC + SP))),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Purple"
						});
					}
					// The adjustment rows that follow are shown with "(info)" and are not added
					// into the item total above. Each appears only when its amount is non-zero.
					if (DP != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Descontos Promo (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",
							COL4 = string.Format("{0:N2}", DP),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Red"
						});
					}

					// Regular discounts have their own row, separate from promotional ones, and
					// the two are never added together.
					if (DE != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Descontos (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",
							COL4 = string.Format("{0:N2}", DE),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Red"
						});
					}
					// Surcharges are shown in purple rather than red. Like the discounts, they
					// stay out of the payment total.
					if (AC != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Acrescimos (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",
							COL4 = string.Format("{0:N2}", AC),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Purple"
						});
					}
					// The cortesia amount is shown as a separate line in red, with a two-column
					// label instead of the three-column "(info)" labels.
					if (CR != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Cortesia",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",
							COL4 = string.Format("{0:N2}", CR),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Red"
						});
					}
				}
				// The form counter is reused for the grand totals section, so it must be cleared
				// after the loop. Otherwise the last item's count would leak into the Total Geral
				// decision.
				teve_mais_de_um_forma = 0;
				// The totals section is skipped when every listed grand total is zero. Discounts
				// and surcharges are not in this test, so if they are the only non-zero sums, none
				// of them are shown.
				if ((TT_DIN != decimal.Zero) ||
					(TT_CHQ != decimal.Zero) ||
					(TT_CRT != decimal.Zero) ||
					(TT_CORTESIA != decimal.Zero) ||
					(TT_ESTADIA != decimal.Zero) ||
					(TT_SERVICO != decimal.Zero) ||
					(TT_CONVENIO != decimal.Zero) ||
					(TT_CONECT != decimal.Zero) ||
					(TT_SEMPARAR != decimal.Zero))
				{
					// Section rows use a five-column span with a green background, matching the
					// Informações and RPS/NFSe headings that follow.
					RELATORIO.Add(new TAB_RELATORIO
					{
						COL0 = "Totalizadores",
						ColumnSpan_col0 = "5",
						FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
						TextColor_col0 = "Black",
						BackgroundColor_col0 = "LightGreen"
					});
					// Grand totals put their value in COL3 spanning two columns, unlike per-item
					// rows, which use COL4. A negative cash total is printed in red.
					if (TT_DIN != decimal.Zero)
					{ //TOTAL DE DINHEIRO
						if (TT_DIN < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Dinheiro",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_DIN),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Dinheiro",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_DIN),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// The CHEQUE grand total again appears under the "Pix" label, with red used
					// for a negative sum.
					if (TT_CHQ != decimal.Zero)
					{ //TOTAL DE CHEQUE
						if (TT_CHQ < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Pix",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_CHQ),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Pix",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_CHQ),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// The card grand total follows the same sign and zero rules as the per-item
					// card rows.
					if (TT_CRT != decimal.Zero)
					{ //TOTAL DE CARTAO
						if (TT_CRT < decimal.Zero)
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Cartao",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_CRT),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Red"
							});
							teve_mais_de_um_forma++;
						}
						else
						{
							RELATORIO.Add(new TAB_RELATORIO
							{
								COL0 = "Cartao",
								ColumnSpan_col0 = "2",
								FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
								TextColor_col0 = "Black",

								COL3 = string.Format("{0:N2}", TT_CRT),
								ColumnSpan_col3 = "2",
								FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
								FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
								HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
								TextColor_col3 = "Black"
							});
							teve_mais_de_um_forma++;
						}
					}
					// The ConectCar and SemParar totals are always shown in black, whatever their
					// sign.
					if (TT_CONECT != decimal.Zero)
					{ //TOTAL DE CONECT CAR
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "ConectCar",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Black",

							COL3 = string.Format("{0:N2}", TT_CONECT),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Black"
						});
						teve_mais_de_um_forma++;
					}
					if (TT_SEMPARAR != decimal.Zero)
					{ //TOTAL DE SEM PARAR
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "SemParar",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Black",

							COL3 = string.Format("{0:N2}", TT_SEMPARAR),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Black"
						});
						teve_mais_de_um_forma++;
					}
					// Total Geral uses the same two-form rule as the per-item total. For example,
					// TT_DIN 100 and TT_CRT 50 give 150.00, while cash alone gives no Total Geral
					// row.
					if (((TT_DIN + TT_CHQ + TT_CRT + TT_CONECT + TT_SEMPARAR) != decimal.Zero) && (teve_mais_de_um_forma > 1))
					{ //TOTAL GERAL
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Total Geral",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",

							COL3 = string.Format("{0:N2}", (TT_DIN + TT_CHQ + TT_CRT + TT_CONECT + TT_SEMPARAR)),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Purple"
						});
					}
					// Once the totals section is entered, this heading is always added, even if
					// all the Informações values below are zero and no rows follow it.
					RELATORIO.Add(new TAB_RELATORIO
					{
						COL0 = "Informações",
						ColumnSpan_col0 = "5",
						FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
						TextColor_col0 = "Black",
						BackgroundColor_col0 = "LightGreen"
					});
					// Estadia and service totals come only from the ESTADIA and SERVICOS fields
					// summed in the loop. They have no per-item row.
					if (TT_ESTADIA != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Total Estadia",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",

							COL3 = string.Format("{0:N2}", TT_ESTADIA),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Purple"
						});
					}
					if (TT_SERVICO != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Total Servicos",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",

							COL3 = string.Format("{0:N2}", TT_SERVICO),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Purple"
						});
					}

					// TT_CONVENIO is informational here and is not part of Total Geral.
					if (TT_CONVENIO != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Convenio quitou",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",

							COL3 = string.Format("{0:N2}", TT_CONVENIO),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Purple"
						});
					}
					if (TT_CORTESIA != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Cortesia",
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",

							COL3 = string.Format("{0:N2}", TT_CORTESIA),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Red"
						});
					}
					// Promotional discounts, regular discounts and surcharges repeat their
					// per-item "(info)" labels here, with whole-call sums placed in COL3.
					if (TT_DESCONTOS_Promo != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Descontos promo (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",

							COL3 = string.Format("{0:N2}", TT_DESCONTOS_Promo),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Red"
						});
					}
					if (TT_DESCONTOS != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Descontos (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Red",

							COL3 = string.Format("{0:N2}", TT_DESCONTOS),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Red"
						});
					}
					if (TT_ACRESCIMOS != decimal.Zero)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "Acrescimos (info)",
							ColumnSpan_col0 = "3",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Purple",

							COL3 = string.Format("{0:N2}", TT_ACRESCIMOS),
							ColumnSpan_col3 = "2",
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.End,
							TextColor_col3 = "Purple"
						});
					}
				}
				// The invoice-record section depends only on ListaRPS, so it can appear even when
				// ListaCaixa is empty. A null list throws here and ends the report through the
				// catch.
				if (ListaRPS.Count != 0)
				{
					// A global parameter decides only the section heading. The rows below are the
					// same either way.
					if (aldeVio.App.PARAMETROS.GERA_NFSE == 1)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "NFSe",
							ColumnSpan_col0 = "5",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
							TextColor_col0 = "Black",
							BackgroundColor_col0 = "LightGreen"
						});
					}
					else
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = "RPS",
							ColumnSpan_col0 = "5",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Center,
							TextColor_col0 = "Black",
							BackgroundColor_col0 = "LightGreen"
						});
					}


					// A column header row comes before the records: date in COL0, NUMERO under
					// "Qte" in COL3, VALOR under "Total" in COL4.
					RELATORIO.Add(new TAB_RELATORIO
					{
						COL0 = "Data",
						ColumnSpan_col0 = "2",
						FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
						TextColor_col0 = "Blue",

						COL3 = "Qte",
						FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.Start,
						TextColor_col3 = "Blue",
						COL4 = "Total",
						FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
						TextColor_col4 = "Blue"
					});
					// Running sums for the footer: cep collects NUMERO values as a long, and cli
					// collects VALOR values.
					long cep = 0;
					decimal cli = decimal.Zero;
					// One row per record, in list order, with the date shown in the current
					// culture's short format.
					foreach (TAB_RPS TOTREL in ListaRPS)
					{
						RELATORIO.Add(new TAB_RELATORIO
						{
							COL0 = TOTREL.DATA_RPS.ToShortDateString(),
							ColumnSpan_col0 = "2",
							FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col0 = "Black",

							COL3 = TOTREL.NUMERO.ToString(),
							FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.Start,
							TextColor_col3 = "Black",

							COL4 = string.Format("{0:N2}", TOTREL.VALOR),
							FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
							FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
							HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
							TextColor_col4 = "Black"
						});
						// The footer sums NUMERO as a quantity. For example, records with NUMERO 2
						// and 3 and VALOR 10 and 20 give a footer of 5 and 30.00.
						cli = cli + TOTREL.VALOR;
						cep = cep + TOTREL.NUMERO;
					}
					// The footer row is written after every record, in purple, with the summed
					// quantity in COL3 and the summed value in COL4.
					RELATORIO.Add(new TAB_RELATORIO
					{
						COL0 = "Total",
						ColumnSpan_col0 = "2",
						FontAttributes_col0 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col0 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col0 = Xamarin.Forms.TextAlignment.Start,
						TextColor_col0 = "Purple",

						COL3 = cep.ToString(),
						FontAttributes_col3 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col3 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col3 = Xamarin.Forms.TextAlignment.Start,
						TextColor_col3 = "Purple",

						COL4 = string.Format("{0:N2}", cli),
						FontAttributes_col4 = Xamarin.Forms.FontAttributes.Bold,
						FontSize_col4 = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Small, typeof(Xamarin.Forms.Label)),
						HorizontalTextAlignment_col4 = Xamarin.Forms.TextAlignment.End,
						TextColor_col4 = "Purple"
					});
				}

			}
			catch
			{
			}
			// Returns the rows built so far, which after an exception is the partial list.
			return RELATORIO;
		}

	}


}
