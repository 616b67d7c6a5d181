/*
 * Stores one cash movement as settable values; it computes nothing, so any relation between the
 * payment amounts, change and totals is up to the code that fills it.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// One cash movement (receipt, payment, fund, withdrawal) with its amounts and the stay it
    /// pays.
    /// </summary>
    public class TAB_CAIXA
    {
        /// <summary>
        /// Many fields here (plate, car, room, event, times, photos) also appear on TAB_ENTRADA;
        /// nothing in either class copies them, so building a movement from an entry means
        /// assigning each one.
        /// </summary>
        public string Id { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string NOME_OPERADOR { get; set; }
        public string NOME_CARTAO { get; set; }
        public string COD_CONVENIO { get; set; }
        public string NOME_CONVENIO { get; set; }
        public string NOME_SALA { get; set; }
        public string PLACA { get; set; }
        public string MODELO_CARRO { get; set; }
        public string FABRICANTE_CARRO { get; set; }
        public string COR_CARRO { get; set; }
        public string NOME_EVENTO { get; set; }
        public string NOME_TABELA { get; set; }
        public string TAG_RF { get; set; }
        /// <summary>
        /// A string, the same type as ConectCar_Retorno_Autorizacao.CodigoAutorizacao.
        /// </summary>
        public string COD_AUTORIZACAO_CONECTCAR_SEMPARAR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int TIPO_OPERACAO { get; set; }
        public int QTE_TIPO_OPERACAO { get; set; }
        public int SEQUENCIAL { get; set; }
        public int OPERADOR { get; set; }
        public int COD_CARTAO { get; set; }
        public int TOTAL_TEMPO_UTILIZADO { get; set; }
        public int RZ { get; set; }
        public int TOTAL_PERIODO_UTILIZADO { get; set; }
        public int COD_EVENTO { get; set; }
        public int COD_SALA { get; set; }
        public int TABELA_COBRADA { get; set; }
        public int QTE_SELO { get; set; }
        /// <summary>
        /// An int rather than a bool; nothing here limits its values.
        /// </summary>
        public int USOU_OPENALPR { get; set; }
        /// <summary>
        /// Unset dates hold DateTime.MinValue.
        /// </summary>
        public DateTime DATA_MOVIMENTO { get; set; }
        public DateTime DATA_ENTRADA { get; set; }
        public DateTime DATA_HORA_VALIDADO { get; set; }
        /// <summary>
        /// Amounts are decimal so cents add exactly, without binary floating-point rounding.
        /// </summary>
        public decimal DINHEIRO { get; set; }
        public decimal CHEQUE { get; set; }
        public decimal CARTAO { get; set; }
        public decimal TROCO { get; set; }
        public decimal ACRESCIMO { get; set; }
        public decimal DESCONTO { get; set; }
        public decimal CORTESIA { get; set; }
        public decimal CONVENIO { get; set; }
        public decimal ESTADIA { get; set; }
        public decimal SERVICOS { get; set; }
        public decimal A_RECEBER { get; set; }
        public decimal DESCONTO_PROMO { get; set; }
        public decimal EVENTO { get; set; }
        public decimal CONECT_CAR { get; set; }
        public decimal SEM_PARAR { get; set; }
        /// <summary>
        /// The photo arrays stay null until set, so readers must check before using them.
        /// </summary>
        public byte[] FOTO_1 { get; set; }
        public byte[] FOTO_2 { get; set; }
        public byte[] FOTO_3 { get; set; }
        public byte[] FOTO_4 { get; set; }
    }
}
