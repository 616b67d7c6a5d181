/*
 * Holds a store's printable message texts as plain auto-properties, with no logic or checks, so
 * any string, null included, is stored and read back unchanged. Each record carries its own
 * IDENTIFICADOR and NUMERO_LOJA next to the texts.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The store's printed messages (receipt, notices, header, footer, RPS).
    /// </summary>
    public class TAB_MSG
    {
        public string IDENTIFICADOR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        /// <summary>
        /// The eight numbered messages are separate properties rather than a list, so code that
        /// walks them has to name each one, and a ninth line would need a new property.
        /// </summary>
        public string MENSAGEM_1 { get; set; }
        public string MENSAGEM_2 { get; set; }
        public string MENSAGEM_3 { get; set; }
        public string MENSAGEM_4 { get; set; }
        public string MENSAGEM_5 { get; set; }
        public string MENSAGEM_6 { get; set; }
        public string MENSAGEM_7 { get; set; }
        public string MENSAGEM_8 { get; set; }
        /// <summary>
        /// The ten notice lines follow the same one-property-per-line pattern.
        /// </summary>
        public string MENSAGEM_AVISO_1 { get; set; }
        public string MENSAGEM_AVISO_2 { get; set; }
        public string MENSAGEM_AVISO_3 { get; set; }
        public string MENSAGEM_AVISO_4 { get; set; }
        public string MENSAGEM_AVISO_5 { get; set; }
        public string MENSAGEM_AVISO_6 { get; set; }
        public string MENSAGEM_AVISO_7 { get; set; }
        public string MENSAGEM_AVISO_8 { get; set; }
        public string MENSAGEM_AVISO_9 { get; set; }
        public string MENSAGEM_AVISO_10 { get; set; }
        public string MENSAGEM_CABECALHO { get; set; }
        public string MENSAGEM_RODAPE { get; set; }
        public string MSG_RPS1 { get; set; }
        public string MSG_RPS2 { get; set; }
        public string MSG_RPS3 { get; set; }
        public string MSG_RPS4 { get; set; }
        public string MSG_RPS5 { get; set; }
    }
}
