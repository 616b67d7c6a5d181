/*
 * Builds a table of display rows showing each operator's cash movement from the per-operator
 * movement rows in ListaOperador. It reads nothing from the database. The method walks the list
 * once and splits it into blocks wherever the date or the operator name changes from the previous
 * row. Each block gets an operator header, at most one line per operation type, and a closing
 * Total. A report header comes before the first block, and a Totalizadores section with the sum of
 * every row's amount closes the list. Local flags and running sums carry state between iterations,
 * so the input order decides how the blocks form.
 */
namespace ixteZa.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using aldeVio.Helpers;
    using aldeVio.Models;
    using aldeVio.ModelsRelatorios;
    using Xamarin.Forms;

    public partial class DatabaseRelatorios : DatabaseHelper
    {


        /// <summary>
        /// MONTA O RELATORIO DO MOVIMENTO DO OPERADOR
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_Movimento_do_Operador(
                                                                             int DIA_PER
                                                                            , bool EXECUTAR_FECHAMENTO
                                                                            , DateTime DATA_INICIO
                                                                            , DateTime DATA_FINAL
                                                                            , List<REL_OPERADOR> ListaOperador
                                                                           )
        {
            // Per-type quantity counters for the current block, meaning one date and one operator.
            // The first switch adds each row's QTE_TIPO_OPERACAO to the counter for its type, and
            // all counters are zeroed whenever a new block starts.
            int QTE_RECEBIMENTO_CONVENIO = 0;
            int QTE_RECEBIMENTO_DEBITO_CONVENIO = 0;
            int QTE_RECEBIMENTO_SANGRIA = 0;
            int QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
            int QTE_RECEBIMENTO_MENSALIDADE_CONV = 0;
            int QTE_RECEBIMENTO_SERVICO = 0;
            int QTE_RECEBIMENTO_CORTESIA = 0; 
            int QTE_CARRO_EXCLUIDO = 0;
            // Per-type flags, 0 or 1, that let each operation type write at most one line per
            // block. The second switch sets a flag when it writes that type's line, and the start
            // of a block clears them all.
            int JA_RECEBIMENTO_CONVENIO = 0;
            int JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
            int JA_RECEBIMENTO_SANGRIA = 0;
            int JA_RECEBIMENTO_FUNDO_CAIXA = 0;
            int JA_RECEBIMENTO_MENSALIDADE_CONV = 0;
            int JA_RECEBIMENTO_SERVICO = 0;
            int JA_RECEBIMENTO_CORTESIA = 0; 
            int JA_CARRO_EXCLUIDO = 0;

            // DATA CORRENTE
            DateTime DATA_DIA = Convert.ToDateTime("2000/01/01");
            // impresso_data stays 0 until the date line and operator header for the current date
            // are written; mostrei_operador does the same for the current operator. impresso_data
            // is only ever reset together with mostrei_operador, so whenever impresso_data is 0,
            // mostrei_operador is 0 too.
            int impresso_data = 0;
            // impresso_cabecalho makes the report header appear once, on the first row of the
            // list.
            int impresso_cabecalho = 0;
            int mostrei_operador = 0;
            int teve_mais_de_um_forma = 0;
            // Holds the previous row's operator name; together with DATA_DIA it forms the key each
            // row is compared against to detect a new block. With the sentinel date and an empty
            // name almost any first row opens a block, and even if it doesn't, impresso_data is
            // still 0, so the headers are written anyway.
            string NOME_OPER = "";

            // CRIAR UMA LISTA DA TABELA DE RELATORIO:
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
            // Any exception stops the build and goes on to the caller, which shows the error
            // instead of a partial report.
            try
            {

                // Amount of the current row. It is shown on that type's line and added to the
                // block total at the end of the iteration.
                decimal RELATORIO_TOTAL = 0;
                int RELATORIO_tipo_operacao = 0;
                // TT_CAIXA sums the amount of every row in the list and feeds the closing grand
                // total. It is never reset.
                decimal TT_CAIXA = 0;
                // TT_OPER sums the current block. It is printed and then zeroed each time a new
                // operator header is written.
                decimal TT_OPER = 0;
                // Placeholder only; each iteration overwrites it with the row's DATA_MOVIMENTO
                // before it is read.
                DateTime hora_inicial = Convert.ToDateTime("01/01/01");
                // Yields once before the build starts; everything after this runs without further
                // awaits.
                await Task.Delay(80);



                // Rows are handled in the given order and blocks form only from consecutive rows.
                // The caller must sort by date and then operator for each date/operator pair to
                // appear as one block. An empty list skips the loop and returns an empty report,
                // with no header and no totals.
                foreach (REL_OPERADOR cc in ListaOperador)
                {
                    RELATORIO_tipo_operacao = cc.TIPO_OPERACAO;
                    hora_inicial = cc.DATA_MOVIMENTO;

                    // Only the date part is compared, so rows at different times on the same day
                    // stay in one block.
                    if (hora_inicial.Date != DATA_DIA.Date || NOME_OPER != cc.NOME_OPERADOR)
                    {
                        // A new date forces a fresh date line and operator header, even when the
                        // operator is unchanged.
                        if (hora_inicial.Date != DATA_DIA.Date)
                        {
                            impresso_data = 0;
                            mostrei_operador = 0;
                        }
                        // A new operator on the same date forces only a new operator header and
                        // Total, not a new date line.
                        if (NOME_OPER != cc.NOME_OPERADOR)
                        {
                            mostrei_operador = 0;
                            NOME_OPER = cc.NOME_OPERADOR;
                        }

                        // Clearing the flags and counters here gives each block its own type lines
                        // and counts, whatever the previous block printed.
                        JA_RECEBIMENTO_CONVENIO = 0;
                        JA_RECEBIMENTO_DEBITO_CONVENIO = 0;
                        JA_RECEBIMENTO_SANGRIA = 0;
                        JA_RECEBIMENTO_FUNDO_CAIXA = 0;
                        JA_RECEBIMENTO_MENSALIDADE_CONV = 0;
                        JA_RECEBIMENTO_SERVICO = 0;
                        JA_RECEBIMENTO_CORTESIA = 0;
                        JA_CARRO_EXCLUIDO = 0;

                        QTE_RECEBIMENTO_CONVENIO = 0;
                        QTE_RECEBIMENTO_DEBITO_CONVENIO = 0;
                        QTE_RECEBIMENTO_CORTESIA = 0;
                        QTE_RECEBIMENTO_SANGRIA = 0;
                        QTE_RECEBIMENTO_FUNDO_CAIXA = 0;
                        QTE_RECEBIMENTO_MENSALIDADE_CONV = 0;
                        QTE_RECEBIMENTO_SERVICO = 0;
                        QTE_CARRO_EXCLUIDO = 0;


                        DATA_DIA = hora_inicial;

                    }
                    else
                    {
                        // Same block. The name is identical and the date can differ only in time
                        // of day, so these assignments leave the block key as it was.
                        DATA_DIA = hora_inicial;
                        NOME_OPER = cc.NOME_OPERADOR;
                    }
                    RELATORIO_TOTAL = cc.TOTAL;
                    // Added before any line is written, so rows whose type gets no line (4, 5, 7,
                    // 33, 34 and any unlisted code) still count toward the grand total.
                    TT_CAIXA += RELATORIO_TOTAL;
                    int RELATORIO_qte_tipo_operacao = cc.QTE_TIPO_OPERACAO;

                    // Counts are added here, before the matching line is written in the second
                    // switch, so the count printed on a type's line already includes the current
                    // row.
                    switch (RELATORIO_tipo_operacao)
                    {
                        // 9 - CARRO EXCLUIDO
                        case 9:
                            QTE_CARRO_EXCLUIDO = QTE_CARRO_EXCLUIDO + RELATORIO_qte_tipo_operacao;
                            break;

                        // 8 - CONVENIO 
                        case 8:
                            QTE_RECEBIMENTO_CONVENIO = QTE_RECEBIMENTO_CONVENIO + RELATORIO_qte_tipo_operacao;
                            break;

                        //  OUTROS  
                        case 30:
                            QTE_RECEBIMENTO_DEBITO_CONVENIO = QTE_RECEBIMENTO_DEBITO_CONVENIO + RELATORIO_qte_tipo_operacao;
                            break;

                        //  OUTROS  
                        case 31:
                            QTE_RECEBIMENTO_SANGRIA = QTE_RECEBIMENTO_SANGRIA + RELATORIO_qte_tipo_operacao;
                            break;

                        //  OUTROS  
                        case 32:
                            QTE_RECEBIMENTO_FUNDO_CAIXA = QTE_RECEBIMENTO_FUNDO_CAIXA + RELATORIO_qte_tipo_operacao;
                            break;

                        //  OUTROS  
                        case 35:
                            QTE_RECEBIMENTO_MENSALIDADE_CONV = QTE_RECEBIMENTO_MENSALIDADE_CONV + RELATORIO_qte_tipo_operacao;
                            break;

                        // PORTARIA 
                        case 3:
                            QTE_RECEBIMENTO_SERVICO = QTE_RECEBIMENTO_SERVICO + RELATORIO_qte_tipo_operacao;
                            break;

                        // CORTESIAS
                        case 6:
                            QTE_RECEBIMENTO_CORTESIA = QTE_RECEBIMENTO_CORTESIA + RELATORIO_qte_tipo_operacao;
                            break;

                        // These codes, and any code not listed, add no count and get no line of
                        // their own. Their amounts still go into TT_OPER and TT_CAIXA.
                        case 4:
                            break;

                        case 5:
                            break;

                        case 7:
                            break;



                        case 33:
                            break;

                        case 34:
                            break;
                    }


                    // Written once, on the first row, so the header exists only when the list has
                    // at least one row.
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        // The FECHAMENTO banner appears only in day view (DIA_PER 0) and only when
                        // EXECUTAR_FECHAMENTO is true. In period view that flag has no effect.
                        if (DIA_PER == 0)
                        {
                            if (EXECUTAR_FECHAMENTO == true)
                            {
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "FECHAMENTO",
                                    ColumnSpan_col0 = "5",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Center,
                                    TextColor_col0 = "Purple",
                                    BackgroundColor_col0 = "LightYellow",
                                });
                            }

                        }

                        // This title is written in both views, right after the optional banner.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "MOVIMENTO DO OPERADOR",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",
                        });

                        // DIA_PER 0 selects day view; any other value selects period view. Period
                        // view adds a line with DATA_INICIO and DATA_FINAL, formatted by
                        // ToShortDateString in the current culture.
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "POSICAO DO DIA",
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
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
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Black",
                                BackgroundColor_col0 = "LightBlue"
                            });

                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Entre: " + DATA_INICIO.ToShortDateString() + " e " + DATA_FINAL.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col1 = TextAlignment.Center,
                                TextColor_col0 = "Green",
                            });

                        }
                    }

                    // Reached on the first row of each date. The Total row closes the previous
                    // block before the new date's lines are written. A nonzero TT_OPER stands for
                    // "a previous block exists", so a block whose amounts sum to exactly zero gets
                    // no Total line.
                    if (impresso_data == 0)
                    {
                        // mostrei_operador is always 0 here (see the flag rule above), so in
                        // effect this tests TT_OPER alone.
                        if (mostrei_operador == 0 && TT_OPER != 0)
                        {
                            // N2 uses the current culture and gives two decimals with group
                            // separators; for example, 1234.5 becomes "1,234.50" under en-US.
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Total:",
                                ColumnSpan_col0 = "3",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Maroon",
                                COL4 = String.Format("{0:N2}", TT_OPER),
                                FontAttributes_col4 = FontAttributes.Bold,
                                FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col4 = TextAlignment.End,
                                TextColor_col4 = "Maroon",
                            });
                        }
                        impresso_data = 1;

                        // The date line appears only in day view. In period view blocks still
                        // split at each date, so an operator with movement on three days gets
                        // three operator headers and three Total lines, with no date shown between
                        // them.
                        if (DIA_PER == 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Data: " + hora_inicial.ToShortDateString(),
                                ColumnSpan_col0 = "5",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Maroon",
                                BackgroundColor_col0 = "LightYellow",
                            });
                        }




                        // The block total restarts only after the previous total has been written.
                        // This row's amount is added at the end of the iteration, so it lands in
                        // the new block.
                        TT_OPER = 0;
                        mostrei_operador = 1;

                        // The operator header shows the operator code followed by the name, across
                        // all five columns.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Operador: " + cc.OPERADOR.ToString() + " " + cc.NOME_OPERADOR,
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start,
                            TextColor_col0 = "Maroon",
                            BackgroundColor_col0 = "Aquamarine"
                        });
                    }
                    else if (mostrei_operador == 0)
                    {
                        // Same date, new operator: the previous operator's block is closed with
                        // its total (if nonzero) before the new header is written.
                        if (TT_OPER != 0)
                        {
                            RELATORIO.Add(new TAB_RELATORIO
                            {
                                COL0 = "Total:",
                                ColumnSpan_col0 = "3",
                                FontAttributes_col0 = FontAttributes.Bold,
                                FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col0 = TextAlignment.Start,
                                TextColor_col0 = "Maroon",
                                COL4 = String.Format("{0:N2}", TT_OPER),
                                FontAttributes_col4 = FontAttributes.Bold,
                                FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                HorizontalTextAlignment_col4 = TextAlignment.End,
                                TextColor_col4 = "Maroon",
                            });

                        }
                        TT_OPER = 0;
                        mostrei_operador = 1;
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Operador: " + cc.OPERADOR.ToString() + " " + cc.NOME_OPERADOR,
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Start,
                            TextColor_col0 = "Maroon",
                            BackgroundColor_col0 = "Aquamarine"
                        });
                    }

                    // Second switch on the same type code; this one writes the line. Only the
                    // first row of a type in a block writes a line, showing that row's amount and
                    // the counter as it stands then. Later rows of the same type add to the
                    // counter, TT_OPER and TT_CAIXA but write nothing. Example: type 8 rows with
                    // amounts 10 and 15 and quantities 1 and 2 give "Contas de Convenio: 1" with
                    // 10.00, and a block Total of 25.00.
                    switch (RELATORIO_tipo_operacao)
                    {


                        // 9 - CARRO EXCLUIDO
                        case 9:
                            // Excluded accounts show only the count, with no amount in COL4,
                            // although the row's amount still goes into both totals.
                            if (JA_CARRO_EXCLUIDO == 0)
                            {
                                JA_CARRO_EXCLUIDO = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Contas Excluidas: " + QTE_CARRO_EXCLUIDO.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                });
                                teve_mais_de_um_forma++;

                            }
                            break;



                        // 8 - CONVENIO 
                        case 8:
                            // The label spans columns 0 to 2 and the amount sits right-aligned in
                            // COL4, in line with the amount on the block's Total row.
                            if (JA_RECEBIMENTO_CONVENIO == 0)
                            {
                                JA_RECEBIMENTO_CONVENIO = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Contas de Convenio: " + QTE_RECEBIMENTO_CONVENIO.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;





                        // 30 - OUTROS  
                        case 30:
                            // The label carries this type's counter, which was reset at the block
                            // start and holds only the quantities added so far in this block.
                            if (JA_RECEBIMENTO_DEBITO_CONVENIO == 0)
                            {
                                JA_RECEBIMENTO_DEBITO_CONVENIO = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Recebimento debito Convenio: " + QTE_RECEBIMENTO_DEBITO_CONVENIO.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;


                        // 31 - OUTROS  
                        case 31:
                            // The amount is shown in red, but the value is added to both totals
                            // with whatever sign the input row carries; no sign is applied here.
                            if (JA_RECEBIMENTO_SANGRIA == 0)
                            {
                                JA_RECEBIMENTO_SANGRIA = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Sangria de Caixa: " + QTE_RECEBIMENTO_SANGRIA.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Red",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;


                        // 32 - OUTROS  
                        case 32:
                            // Same pattern as the other types: one line per block, showing the
                            // first row's amount.
                            if (JA_RECEBIMENTO_FUNDO_CAIXA == 0)
                            {
                                JA_RECEBIMENTO_FUNDO_CAIXA = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Fundo de Caixa: " + QTE_RECEBIMENTO_FUNDO_CAIXA.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;



                        // 35 - OUTROS  
                        case 35:
                            // Written once per block for type 35, with its own counter and the
                            // current row's amount.
                            if (JA_RECEBIMENTO_MENSALIDADE_CONV == 0)
                            {
                                JA_RECEBIMENTO_MENSALIDADE_CONV = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Rec Debitos Convenio: " + QTE_RECEBIMENTO_MENSALIDADE_CONV.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;


                        // 3 - PORTARIA 
                        case 3:
                            // Unlike the other cases, the flag is set after the line is added; the
                            // result is the same, one line per block.
                            if (JA_RECEBIMENTO_SERVICO == 0)
                            {
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Contas de Servicos: " + QTE_RECEBIMENTO_SERVICO.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                                JA_RECEBIMENTO_SERVICO = 1;
                            }
                            break;

                        // 6 - CORTESIAS
                        case 6:
                            // Courtesy rows get a line with count and amount like the paid types,
                            // and their amount counts toward both totals.
                            if (JA_RECEBIMENTO_CORTESIA == 0)
                            {
                                JA_RECEBIMENTO_CORTESIA = 1;
                                RELATORIO.Add(new TAB_RELATORIO
                                {
                                    COL0 = "Contas de Cortesia: " + QTE_RECEBIMENTO_CORTESIA.ToString(),
                                    ColumnSpan_col0 = "3",
                                    FontAttributes_col0 = FontAttributes.Bold,
                                    FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                                    TextColor_col0 = "Black",
                                    COL4 = String.Format("{0:N2}", RELATORIO_TOTAL),
                                    FontAttributes_col4 = FontAttributes.Bold,
                                    FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                                    HorizontalTextAlignment_col4 = TextAlignment.End,
                                    TextColor_col4 = "Black",
                                });
                                teve_mais_de_um_forma++;
                            }
                            break;
                            
                        // These codes write nothing in either switch; their only effect is through
                        // the two totals.
                        case 4:
                            break;

                        case 5:
                            break;

                        case 7:
                            break;



                        case 33:
                            break;

                        case 34:
                            break;
                    }

                    // Added after this iteration's lines, so any Total row written earlier in this
                    // iteration holds only the previous block.
                    TT_OPER += RELATORIO_TOTAL;
                }

                // Closes the last block, which no later row can close inside the loop. It is
                // skipped when that block sums to zero.
                if (TT_OPER != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total:",
                        ColumnSpan_col0 = "3",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Maroon",
                        COL4 = String.Format("{0:N2}", TT_OPER),
                        FontAttributes_col4 = FontAttributes.Bold,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Maroon",
                    });
                }

                // The grand total section appears only when the amounts of all rows don't sum to
                // zero; an empty list or amounts that cancel out leave it off.
                if (TT_CAIXA != 0)
                {
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Totalizadores",
                        ColumnSpan_col0 = "5",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Center,
                        TextColor_col0 = "Black",
                        BackgroundColor_col0 = "LightGreen"
                    });

                    // Here the label spans two columns and the amount sits in COL3, spanning two
                    // more, unlike the block rows, which put the amount in COL4.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = "Total",
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.Bold,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",
                        COL3 = String.Format("{0:N2}", TT_CAIXA),
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.Bold,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.End,
                        TextColor_col3 = "Black",
                    });
                }



            }
            catch
            {
                // A bare throw rethrows the same exception with its stack trace intact, so the
                // caller gets it unchanged.
                throw;
            }

            // Rows come back in the order they were added: header, then blocks with their totals,
            // then the totalizers.
            return RELATORIO;
        }






    }
}
