/*
 * Turns four kinds of input lists (TAB_SALAS, TAB_MENSALISTAS, TAB_CONVENIO_DEBITOS and TAB_ALPR)
 * into display rows of TAB_RELATORIO. Each row carries up to five text cells, COL0 to COL4, with
 * per-cell font, size, alignment, colour and span settings. The four methods of this partial
 * DatabaseRelatorios class follow one pattern: await a short delay, add title and heading rows on
 * the first item only, then add one row per item in input order. Two of them then add a total row.
 * Nothing is kept on the class, and each call builds and returns a new list.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : DatabaseHelper
    {
        /// <summary>
        /// Builds the room table: a title row, a heading row, then one row per TAB_SALAS in input
        /// order with number, name, monthly fee and valid-until date. No filtering happens here, so
        /// every room passed in is listed. An empty list yields an empty result with no headings. A
        /// null list makes the foreach throw; the catch absorbs it and an empty list is returned.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaSalaNaoPago(List<TAB_SALAS> ListaSalaNaoPago)
        
        {
            // First-item flag: it is 0 until the headings are written and 1 after, so the two
            // heading rows appear once per call and only when there is at least one item.
            int impresso_cabecalho = 0;
            // A fresh list per call; it is returned to the caller and no other reference to it is
            // kept here.
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();
        
            try
            {
                // Awaiting the 80 ms delay makes the method yield before any row is built, so the
                // caller's await never completes synchronously.
                await Task.Delay(80);
                foreach (TAB_SALAS item in ListaSalaNaoPago)
                {
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        // Title row: the span value "5" equals the count of cell slots, COL0 to
                        // COL4, used by the rows below. Only COL0 is filled.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Salas em Atraso",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"


                        });


                        // Heading cells line up with the data row below. In both rows COL1 spans 2
                        // and COL2 is left unset, so Mensalidade sits in COL3 and Válido até in
                        // COL4. A span changed here must be changed in the data row too.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Número Sala",

                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL1 = "Sala",
                            ColumnSpan_col1 = "2",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",
                            BackgroundColor_col1 = "LightYellow",

                           
                            COL3 = "Mensalidade",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Válido até",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });

                    }

                    // One data row per room. The fee goes through {0:N2}, so 150 becomes 150.00
                    // with the current culture's separators. The fee and date are end-aligned
                    // while number and name are centred. A null item throws on NUMERO_SALA, which
                    // ends the loop with the earlier rows kept.
                    RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = item.NUMERO_SALA.ToString(),
                            FontAttributes_col0 = FontAttributes.None,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",


                            COL1 = item.NOME_SALA,
                            ColumnSpan_col1 = "2",
                            FontAttributes_col1 = FontAttributes.None,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",


                            COL3 = string.Format("{0:N2}", item.MENSALIDADE_SALA),
                            FontAttributes_col3 = FontAttributes.None,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.End,
                            TextColor_col3 = "Black",

                            COL4 = item.DATA_VALIDO_ATE.ToShortDateString(),
                            FontAttributes_col4 = FontAttributes.None,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.End,
                            TextColor_col4 = "Black"

                        });
                    

                }

            }
            catch (Exception)
            {

            }

            // Reached both on success and after a caught exception. In the second case the list
            // holds only the rows added before the failure.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the subscriber table: a title row, a heading row, then one row per
        /// TAB_MENSALISTAS with formatted CPF/CNPJ, name and valid-until date. COL0 and COL2 each
        /// span 2 and COL4 stands alone, leaving COL1 and COL3 unset. Empty input gives an empty
        /// list. A null list or a failing item ends the loop, and the rows built so far are
        /// returned.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaMensalistaNaoPago(List<TAB_MENSALISTAS> ListaMensalistaNaoPago)

        {
            // Same first-item flag as in the room table: the headings are written on the first
            // iteration only.
            int impresso_cabecalho = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            try
            {
                await Task.Delay(80);
                foreach (TAB_MENSALISTAS item in ListaMensalistaNaoPago)
                {
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        // This title uses NamedSize.Small, while the headings and data rows below
                        // use Micro.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Mensalistas em Atraso",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"


                        });


                        // Headings mirror the data row's spans: Cpf / Cnpj covers COL0 and COL1,
                        // Nome covers COL2 and COL3, and Válido até sits in COL4.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Cpf / Cnpj",
                            ColumnSpan_col0 = "2",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL2 = "Nome",
                            ColumnSpan_col2 = "2",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",

                            COL4 = "Válido até",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });

                    }

                    // Mask selection: a null or empty CPF_CNPJ gives an empty cell. Exactly 11
                    // characters take the 11-digit mask ###.###.###-##. Any other length takes the
                    // 14-digit mask ##.###.###/####-##.
                    string CNPJ = "";
                    if (!String.IsNullOrEmpty(item.CPF_CNPJ))
                    {
                        // Length is measured on the stored string as it is. Nothing strips
                        // punctuation first, so the character count alone picks the mask.
                        if (item.CPF_CNPJ.Length == 11)
                            CNPJ = formatar_string.Formatar(item.CPF_CNPJ, "###.###.###-##");
                        else
                            CNPJ = formatar_string.Formatar(item.CPF_CNPJ, "##.###.###/####-##");
                    }
                    else
                    {
                        CNPJ = "";
                    }

                    // Data row: CPF/CNPJ and name are start-aligned and the date is centred.
                    // DATA_VALIDO_ATE goes through ToShortDateString, so its form follows the
                    // current culture.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = CNPJ,
                        ColumnSpan_col0 = "2",
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",


                        COL2 = item.NOME,
                        ColumnSpan_col2 = "2",
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Start,
                        TextColor_col2 = "Black",


                        COL4 = item.DATA_VALIDO_ATE.ToShortDateString(),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.Center,
                        TextColor_col4 = "Black"

                    });


                }

            }
            catch (Exception)
            {

            }

            // Returns whatever rows were built, including an empty list when there were no items.
            return RELATORIO;
        }

        /// <summary>
        /// Builds the debit table: a title row, a five-cell heading row, one row per
        /// TAB_CONVENIO_DEBITOS, then a green total row with the count and the summed VALOR_DEBITO.
        /// The count and sum are kept during the loop, so the total needs no second pass. The total
        /// row is added outside the try. It is therefore still appended when the loop stops early,
        /// and then covers only the items processed before the failure.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaConvenioDebito(List<TAB_CONVENIO_DEBITOS> ListaConvenioDebito)

        {
            int impresso_cabecalho = 0;
            // QTE counts the data rows added and TOTAL sums their debits as a decimal.
            int QTE = 0;
            decimal TOTAL = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            try
            {
                // Same yielding delay as the other builders; it runs before the first row.
                await Task.Delay(80);
                foreach (TAB_CONVENIO_DEBITOS item in ListaConvenioDebito)
                {
                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Débitos dos Convênios",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow"


                        });


                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Nome",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL1 = "Sequencial",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",
                            BackgroundColor_col1 = "LightYellow",


                            COL2 = "Placa",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",


                            COL3 = "Data",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",

                            COL4 = "Débito",
                            FontAttributes_col4 = FontAttributes.Bold,
                            FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                            HorizontalTextAlignment_col4 = TextAlignment.Center,
                            TextColor_col4 = "Black",
                            BackgroundColor_col4 = "LightYellow"

                        });

                    }
                    // The format dd/MM keeps day and month, two digits each, and drops year and
                    // time, so entries from different years can show the same text. In a custom
                    // format the slash is the date separator, so it follows the current culture.
                    string DATA_HORA = item.DATA_HORA.ToString("dd/MM");
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = item.NOME,
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",


                        COL1 = item.SEQUENCIAL.ToString(),
                        FontAttributes_col1 = FontAttributes.None,
                        FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col1 = TextAlignment.Center,
                        TextColor_col1 = "Black",


                        COL2 = item.PLACA,
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Center,
                        TextColor_col2 = "Black",

                        COL3 = DATA_HORA,
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Center,
                        TextColor_col3 = "Black",

                        COL4 = string.Format("{0:N2}", item.VALOR_DEBITO),
                        FontAttributes_col4 = FontAttributes.None,
                        FontSize_col4 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col4 = TextAlignment.End,
                        TextColor_col4 = "Black"

                    });
                    // Incremented after Add, so an item whose row throws while being built is
                    // counted in neither QTE nor TOTAL.
                    QTE++;
                    // Debits of 10.00 and 2.50 leave QTE at 2 and TOTAL at 12.50, shown as 12.50
                    // by {0:N2}.
                    TOTAL += item.VALOR_DEBITO;


                }

            }
            catch (Exception)
            {

            }

            // Whether the total row appears depends on the sum, not the count. An empty list gives
            // no total row. So do items whose debits add to zero, such as 5.00 and -5.00, even
            // though QTE is then 2.
            if (TOTAL != 0)
            {
                // Total row in green with the Small font: a start-aligned label, the item count
                // centred, and the end-aligned sum formatted with {0:N2}.
                RELATORIO.Add(new TAB_RELATORIO
                {

                    COL0 = "Total",
                    ColumnSpan_col0 = "2",
                    FontAttributes_col0 = FontAttributes.Bold,
                    FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment_col0 = TextAlignment.Start,
                    TextColor_col0 = "Green",


                    COL2 = QTE.ToString(),
                    ColumnSpan_col2 = "2",
                    FontAttributes_col2 = FontAttributes.Bold,
                    FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment_col2 = TextAlignment.Center,
                    TextColor_col2 = "Green",

                    COL3 = string.Format("{0:N2}", TOTAL),
                    ColumnSpan_col3 = "2",
                    FontAttributes_col3 = FontAttributes.Bold,
                    FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment_col3 = TextAlignment.End,
                    TextColor_col3 = "Green"

                });
            }
            return RELATORIO;
        }
        /// <summary>
        /// Builds the plate-recognition table: a title row, a row naming the period from
        /// DATA_INICIAL to DATA_FINAL, a heading row, one row per TAB_ALPR, and a closing total
        /// row. The two dates only label the period; items are not filtered by them, so every entry
        /// passed in is listed. The total row here is always appended, unlike in the debit table,
        /// so an empty list returns that single row with a count of 0.
        /// </summary>
        public async Task<List<TAB_RELATORIO>> Monta_ListaALPR(DateTime DATA_INICIAL, DateTime DATA_FINAL, List<TAB_ALPR> ListaALPR)

        {
            int impresso_cabecalho = 0;
            // Count of data rows only; there is no value to sum in this table.
            int QTE = 0;
            List<TAB_RELATORIO> RELATORIO = new List<TAB_RELATORIO>();

            try
            {
                await Task.Delay(80);
                foreach (TAB_ALPR item in ListaALPR)
                {

                    // The period text joins the two parameters, each formatted with
                    // ToShortDateString, with " até " between them. Only the second heading row
                    // uses it.
                    string PERIODO = DATA_INICIAL.ToShortDateString() + " até "  + DATA_FINAL.ToShortDateString();

                    if (impresso_cabecalho == 0)
                    {
                        impresso_cabecalho = 1;
                        // The title and the period row below both span all five slots and use the
                        // Small font.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Identificados por Inteligência Artificial",
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",


                        });


                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Entre: " + PERIODO,
                            ColumnSpan_col0 = "5",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",                        

                        });


                        // Headings: Placa, Data and Marca in COL0 to COL2, and Modelo in COL3
                        // spanning 2, matching the data row. COL4 stays unset.
                        RELATORIO.Add(new TAB_RELATORIO
                        {
                            COL0 = "Placa",
                            FontAttributes_col0 = FontAttributes.Bold,
                            FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col0 = TextAlignment.Center,
                            TextColor_col0 = "Black",
                            BackgroundColor_col0 = "LightYellow",

                            COL1 = "Data",
                            FontAttributes_col1 = FontAttributes.Bold,
                            FontSize_col1 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col1 = TextAlignment.Center,
                            TextColor_col1 = "Black",
                            BackgroundColor_col1 = "LightYellow",


                            COL2 = "Marca",
                            FontAttributes_col2 = FontAttributes.Bold,
                            FontSize_col2 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col2 = TextAlignment.Center,
                            TextColor_col2 = "Black",
                            BackgroundColor_col2 = "LightYellow",


                            COL3 = "Modelo",
                            ColumnSpan_col3 = "2",
                            FontAttributes_col3 = FontAttributes.Bold,
                            FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                            HorizontalTextAlignment_col3 = TextAlignment.Center,
                            TextColor_col3 = "Black",
                            BackgroundColor_col3 = "LightYellow",


                        });

                    }                 

                    // Data row: FABRICANTE fills the Marca column and MODELO the Modelo column.
                    // The date uses ToShortDateString, which differs from the dd/MM form used in
                    // the debit table.
                    RELATORIO.Add(new TAB_RELATORIO
                    {
                        COL0 = item.PLACA,
                        FontAttributes_col0 = FontAttributes.None,
                        FontSize_col0 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col0 = TextAlignment.Start,
                        TextColor_col0 = "Black",


                        COL1 = item.DATA.ToShortDateString(),
                        FontAttributes_col1 = FontAttributes.None,
                        FontSize_col1 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col1 = TextAlignment.Center,
                        TextColor_col1 = "Black",


                        COL2 = item.FABRICANTE,
                        FontAttributes_col2 = FontAttributes.None,
                        FontSize_col2 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col2 = TextAlignment.Start,
                        TextColor_col2 = "Black",

                        COL3 = item.MODELO,
                        ColumnSpan_col3 = "2",
                        FontAttributes_col3 = FontAttributes.None,
                        FontSize_col3 = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalTextAlignment_col3 = TextAlignment.Start,
                        TextColor_col3 = "Black"

                    });
                    // Counted after Add, so an item whose row throws is not counted and the loop
                    // ends there.
                    QTE++;

                }

            }
            catch (Exception)
            {

            }

            // Added outside the try, so it appears even after an exception or with no items. The
            // count goes in COL3, under the Modelo heading.
            RELATORIO.Add(new TAB_RELATORIO
            {
                
                COL0 = "Total",                
                FontAttributes_col0 = FontAttributes.Bold,
                FontSize_col0 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment_col0 = TextAlignment.Start,
                TextColor_col0 = "Green",


                COL3 = QTE.ToString(),
                FontAttributes_col3 = FontAttributes.Bold,
                FontSize_col3 = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment_col3 = TextAlignment.Center,
                TextColor_col3 = "Green"

            });

            // The list always ends with the total row, so it always holds at least one row.
            return RELATORIO;
        }
    }
}
