/*
 * Holds a report or closing request as plain settable values; nothing here validates the period or
 * the numbers, so the caller must fill each field the endpoint reads.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// Request posted to the report and closing endpoints: store, period and the report wanted.
    /// </summary>
    public class PEDE_REL_CAIXA
    {
        public string IDENTIFICADOR { get; set; }
        public string CPF_CNPJ { get; set; }
        public string PLACA { get; set; }
        public string EMAIL_CONTADOR { get; set; }
        public string NOME_FANTASIA { get; set; }
        public string TOKEN_TECNOSPEED { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int ORDENAR_PLACA { get; set; }
        public int SQL_FETCH { get; set; }
        public int SQL_OFFSET { get; set; }
        public int COD_SALA { get; set; }
        public int DIA_PER { get; set; }
        public int EXECUTAR_FECHAMENTO { get; set; }
        public int COD_PROG { get; set; }
        public int COD_IBGE { get; set; }
        public int DIA_FECHAMENTO { get; set; }
        /// <summary>
        /// DATA_INICIO and DATA_FINAL stay at DateTime.MinValue if never set, and nothing here
        /// checks that the start is not after the end.
        /// </summary>
        public DateTime DATA_INICIO { get; set; }
        public DateTime DATA_FINAL { get; set; }
    }
}
