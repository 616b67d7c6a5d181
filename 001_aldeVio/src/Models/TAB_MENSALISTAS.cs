/*
 * Holds a monthly client's document, name and expiry date.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A monthly client.
    /// </summary>
    public class TAB_MENSALISTAS
    {
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
        /// <summary>
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime DATA_VALIDO_ATE { get; set; }
    }
}
