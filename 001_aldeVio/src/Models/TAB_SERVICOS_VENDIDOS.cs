/*
 * Plain record of one service sale line; it has both Id and IDENTIFICADOR as separate strings, and
 * ID_TAB_ENTRADA holds another record's id as text.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A service sold, recorded when the account is received.
    /// </summary>
    public class TAB_SERVICOS_VENDIDOS
    {
        public string Id { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string ID_TAB_ENTRADA { get; set; }
        public string DESCRICAO_SERVICO { get; set; }
        public string NOME_OPERADOR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int SEQUENCIAL { get; set; }
        public int CODIGO_SERVICO { get; set; }
        public int OPERADOR { get; set; }
        public int RZ { get; set; }
        /// <summary>
        /// Quantity is decimal, so fractional amounts fit; TOTAL_SERVICO is stored as given, not
        /// computed from QTE_SERVICO and VALOR_SERVICO.
        /// </summary>
        public decimal QTE_SERVICO { get; set; }
        public decimal VALOR_SERVICO { get; set; }
        public decimal TOTAL_SERVICO { get; set; }
        public DateTime DATA_SERVICO { get; set; }
    }
}
