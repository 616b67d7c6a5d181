/*
 * Offers a store spare slots of each type: nine strings, nine ints, nine decimals and five dates,
 * with a few named ints beside them; nothing reads or checks them here.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// Spare per-store fields (S string, I int, D decimal, DT date).
    /// </summary>
    public class TAB_EXTRAS
    {
        public string IDENTIFICADOR { get; set; }
        /// <summary>
        /// String slots stay null until set, so callers must check for null before using them.
        /// </summary>
        public string EXTRA_S1 { get; set; }
        public string EXTRA_S2 { get; set; }
        public string EXTRA_S3 { get; set; }
        public string EXTRA_S4 { get; set; }
        public string EXTRA_S5 { get; set; }
        public string EXTRA_S6 { get; set; }
        public string EXTRA_S7 { get; set; }
        public string EXTRA_S8 { get; set; }
        public string EXTRA_S9 { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        public int DIA_MOVIMENTO { get; set; }
        public int DIA { get; set; }
        public int CARROS { get; set; }
        /// <summary>
        /// Unset ints and decimals stay 0, so a stored zero and a missing value look the same.
        /// </summary>
        public int EXTRA_I1 { get; set; }
        public int EXTRA_I2 { get; set; }
        public int EXTRA_I3 { get; set; }
        public int EXTRA_I4 { get; set; }
        public int EXTRA_I5 { get; set; }
        public int EXTRA_I6 { get; set; }
        public int EXTRA_I7 { get; set; }
        public int EXTRA_I8 { get; set; }
        public int EXTRA_I9 { get; set; }
        /// <summary>
        /// Decimal slots keep exact cents, e.g. 0.10 + 0.20 is exactly 0.30, which double would not
        /// give.
        /// </summary>
        public decimal EXTRA_D1 { get; set; }
        public decimal EXTRA_D2 { get; set; }
        public decimal EXTRA_D3 { get; set; }
        public decimal EXTRA_D4 { get; set; }
        public decimal EXTRA_D5 { get; set; }
        public decimal EXTRA_D6 { get; set; }
        public decimal EXTRA_D7 { get; set; }
        public decimal EXTRA_D8 { get; set; }
        public decimal EXTRA_D9 { get; set; }
        /// <summary>
        /// Unset dates hold DateTime.MinValue.
        /// </summary>
        public DateTime EXTRA_DT1 { get; set; }
        public DateTime EXTRA_DT2 { get; set; }
        public DateTime EXTRA_DT3 { get; set; }
        public DateTime EXTRA_DT4 { get; set; }
        public DateTime EXTRA_DT5 { get; set; }
    }
}
