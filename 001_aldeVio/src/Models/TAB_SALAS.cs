/*
 * Plain record of a monthly room: its number, name, monthly price and the date it stays valid
 * until.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A room rented monthly.
    /// </summary>
    public class TAB_SALAS
    {
        public int NUMERO_SALA { get; set; }
        public string NOME_SALA { get; set; }
        public decimal MENSALIDADE_SALA { get; set; }
        public DateTime DATA_VALIDO_ATE { get; set; }
    }
}
