/*
 * Holds the store's running counters as plain ints with no increment logic, so reading, bumping
 * and saving a number happens outside this record. SERIE_RPS is text stored with the counters.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The store's running numbers (entries, cash, reports, RPS, closings).
    /// </summary>
    public class TAB_SEQUENCIAL
    {
        public string IDENTIFICADOR { get; set; }
        public string SERIE_RPS { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        public int SEQUENCIAL { get; set; }
        public int SEQUENCIAL_ABERTURA { get; set; }
        public int SEQUENCIAL_FUNDO { get; set; }
        public int SEQUENCIAL_SANGRIA { get; set; }
        public int SEQUENCIAL_RELATORIOS { get; set; }
        public int SEQUENCIAL_RPS { get; set; }
        public int SEQUENCIAL_RZ { get; set; }
        public int SEQUENCIAL_ZERA_TOTAL { get; set; }
        /// <summary>
        /// The three spare counters are named by position only.
        /// </summary>
        public int SEQUENCIAL_EXTRA_1 { get; set; }
        public int SEQUENCIAL_EXTRA_2 { get; set; }
        public int SEQUENCIAL_EXTRA_3 { get; set; }
    }
}
