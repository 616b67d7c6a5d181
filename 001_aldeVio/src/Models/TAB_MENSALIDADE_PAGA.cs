using System;

namespace aldeVio.Models
{
    /// <summary>
    /// A monthly fee paid by a monthly client.
    /// </summary>
    public class TAB_MENSALIDADE_PAGA
    {
        public string CPF_CNPJ_MENSALISTA { get; set; }
        public string NOME { get; set; }
        public DateTime DATA_PAGAMENTO { get; set; }
        public decimal VALOR_PAGO { get; set; }
    }
}
