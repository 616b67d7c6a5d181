/*
 * Describes one on-screen report row as five columns, each with the same seven properties: text,
 * span, font attributes, size, alignment, text colour and background. The Xamarin.Forms import
 * supplies FontAttributes and TextAlignment, so those two are typed values, while spans and
 * colours stay strings that a binding must convert. Unset enum properties default to their zero
 * members and FontSize to 0.
 */
using Xamarin.Forms;

namespace aldeVio.Models
{
    /// <summary>
    /// One row of a report on screen: five columns, each with its text and look (colours are colour
    /// names, spans are numbers as text).
    /// </summary>
    public class TAB_RELATORIO
    {
        public string COL0 { get; set; }
        /// <summary>
        /// ColumnSpan is a string rather than an int, so nothing here stops a value that is not a
        /// number.
        /// </summary>
        public string ColumnSpan_col0 { get; set; }
        public FontAttributes FontAttributes_col0 { get; set; }
        public double FontSize_col0 { get; set; }
        public TextAlignment HorizontalTextAlignment_col0 { get; set; }
        /// <summary>
        /// Colours are names held in strings, so a misspelt name is not rejected here.
        /// </summary>
        public string TextColor_col0 { get; set; }
        public string BackgroundColor_col0 { get; set; }
        public string COL1 { get; set; }
        public string ColumnSpan_col1 { get; set; }
        public FontAttributes FontAttributes_col1 { get; set; }
        public double FontSize_col1 { get; set; }
        public TextAlignment HorizontalTextAlignment_col1 { get; set; }
        public string TextColor_col1 { get; set; }
        public string BackgroundColor_col1 { get; set; }
        public string COL2 { get; set; }
        public string ColumnSpan_col2 { get; set; }
        public FontAttributes FontAttributes_col2 { get; set; }
        public double FontSize_col2 { get; set; }
        public TextAlignment HorizontalTextAlignment_col2 { get; set; }
        public string TextColor_col2 { get; set; }
        public string BackgroundColor_col2 { get; set; }
        public string COL3 { get; set; }
        public string ColumnSpan_col3 { get; set; }
        public FontAttributes FontAttributes_col3 { get; set; }
        public double FontSize_col3 { get; set; }
        public TextAlignment HorizontalTextAlignment_col3 { get; set; }
        public string TextColor_col3 { get; set; }
        public string BackgroundColor_col3 { get; set; }
        public string COL4 { get; set; }
        public string ColumnSpan_col4 { get; set; }
        public FontAttributes FontAttributes_col4 { get; set; }
        public double FontSize_col4 { get; set; }
        public TextAlignment HorizontalTextAlignment_col4 { get; set; }
        public string TextColor_col4 { get; set; }
        public string BackgroundColor_col4 { get; set; }
    }
}
