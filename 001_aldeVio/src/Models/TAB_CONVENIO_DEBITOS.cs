/*
 * Records one amount an agreement owes, with its plate and time.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// An amount an agreement owes for one stay.
    /// </summary>
    public class TAB_CONVENIO_DEBITOS
    {
        public string IDENTIFICADOR { get; set; }
        public string NOME { get; set; }
        public string CPF_CNPJ_CODIGO_CONV { get; set; }
        public string ID_TAB_ENTRADA { get; set; }
        public string PLACA { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int SEQUENCIAL { get; set; }
        /// <summary>
        /// An int, not a bool; nothing here limits it to 0 or 1.
        /// </summary>
        public int FOI_PAGO { get; set; }
        public decimal VALOR_DEBITO { get; set; }
        /// <summary>
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime DATA_HORA { get; set; }
    }
}
