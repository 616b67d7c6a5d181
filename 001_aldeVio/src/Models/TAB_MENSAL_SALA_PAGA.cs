using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A monthly fee paid for a room.
    /// </summary>
    public class TAB_MENSAL_SALA_PAGA
    {
        public int NUMERO_SALA { get; set; }
        public string NOME_SALA { get; set; }
        public DateTime DATA_PAGAMENTO { get; set; }
        public DateTime DATA_VALIDO_ATE { get; set; }
        public decimal VALOR_PAGO { get; set; }
    }
}
