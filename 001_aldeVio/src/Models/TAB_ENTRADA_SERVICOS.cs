/*
 * Holds one service line of an account as settable values.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// One service line of an open account.
    /// </summary>
    public class TAB_ENTRADA_SERVICOS
    {
        public string Id { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string ID_TAB_ENTRADA { get; set; }
        public string DESCRICAO_SERVICO { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int SEQ_ENTRADA { get; set; }
        public int CODIGO_SERVICO { get; set; }
        public int QTE_SERVICO { get; set; }
        public decimal VALOR_SERVICO { get; set; }
        /// <summary>
        /// TOTAL_SERVICO is stored as given; nothing here multiplies QTE_SERVICO by VALOR_SERVICO,
        /// so the filling code must keep them in step.
        /// </summary>
        public decimal TOTAL_SERVICO { get; set; }
    }
}
