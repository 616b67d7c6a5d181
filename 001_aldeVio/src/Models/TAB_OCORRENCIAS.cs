/*
 * Carries one day's counts of store events for an operator as plain auto-properties; System is
 * imported only for the DateTime in DATA_OCORRENCIA. Every counter is an int and so starts at 0 on
 * a new instance, while the two money totals at the end are decimal.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// Occurrence counters of a day (cancelled accounts, reprints, reversals...).
    /// </summary>
    public class TAB_OCORRENCIAS
    {
        public string IDENTIFICADOR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        public int OPERADOR { get; set; }
        public int RZ { get; set; }
        public DateTime DATA_OCORRENCIA { get; set; }
        /// <summary>
        /// The N_ fields hold counts only; matching amounts exist just for reversals and cancelled
        /// accounts, in VALOR_ESTORNO and VALOR_CONTA_CANCELADA.
        /// </summary>
        public int N_CONTA_AVULSO { get; set; }
        public int N_CONTA_COM_SERVICO { get; set; }
        public int N_CONTA_EVENTO { get; set; }
        public int N_CONTA_SALA { get; set; }
        public int N_CONTA_MENSAL { get; set; }
        public int N_CONTA_CONVENIO { get; set; }
        public int N_CONTA_TAB3 { get; set; }
        public int N_DESCONTO_PROMOCAO { get; set; }
        public int N_CONTA_COM_DESCONTO { get; set; }
        public int N_CONTA_COM_ACRESCIMO { get; set; }
        public int N_CONTA_CANCELADA { get; set; }
        public int N_SAIDA_NA_TOLERANCIA { get; set; }
        public int N_CONTA_CORTESIA { get; set; }
        public int N_ULTIMO_RECIBO { get; set; }
        public int N_ESTORNO { get; set; }
        public int N_ESTORNO_SERVICO { get; set; }
        public int N_RELATORIO_EMITIDO { get; set; }
        public int N_ABERTURA_TERMINAL { get; set; }
        public int N_DATA_ALTERADA { get; set; }
        public int N_RECEBS_MENSALIDADE { get; set; }
        public int N_RECEBS_SALA { get; set; }
        public int N_RECEBS_DEBIT_CONVENIO { get; set; }
        public int N_CUPOM_PERDIDO { get; set; }
        /// <summary>
        /// Decimal keeps currency amounts exact, unlike double.
        /// </summary>
        public decimal VALOR_ESTORNO { get; set; }
        public decimal VALOR_CONTA_CANCELADA { get; set; }
    }
}
