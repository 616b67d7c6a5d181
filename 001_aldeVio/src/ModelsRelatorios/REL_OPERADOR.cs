using System;

namespace aldeVio.ModelsRelatorios
{
    /// <summary>
    /// Cash totals of one operator and operation type.
    /// </summary>
    public class REL_OPERADOR
    {
        public int OPERADOR { get; set; }
        public int TIPO_OPERACAO { get; set; }
        public int QTE_TIPO_OPERACAO { get; set; }
        public string NOME_OPERADOR { get; set; }
        public DateTime DATA_MOVIMENTO { get; set; }
        public decimal TOTAL { get; set; }
    }
}
