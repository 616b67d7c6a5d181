/*
 * Records one payment from an agreement, with the operator and date.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A payment received from an agreement.
    /// </summary>
    public class TAB_CONVENIO_PAGO
    {
        public string IDENTIFICADOR { get; set; }
        public string CPF_CNPJ_CONVENIO { get; set; }
        public string NOME { get; set; }
        public string NOME_OPERADOR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int OPERADOR { get; set; }
        /// <summary>
        /// Decimal keeps exact cents; DATA_PAGAMENTO holds DateTime.MinValue until assigned.
        /// </summary>
        public decimal VALOR_PAGO { get; set; }
        public DateTime DATA_PAGAMENTO { get; set; }
    }
}
