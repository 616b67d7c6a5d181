/*
 * Holds one open account as settable values: client, vehicle, room, event, times, totals and up to
 * four photos.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// An open account (entry): client, vehicle, times and totals.
    /// </summary>
    public class TAB_ENTRADA
    {
        public string Id { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string PLACA { get; set; }
        public string CPF_CNPJ_CLIENTE { get; set; }
        public string NOME_TABELA { get; set; }
        public string MODELO_CARRO { get; set; }
        public string FABRICANTE_CARRO { get; set; }
        public string COR_CARRO { get; set; }
        public string NOME_SALA { get; set; }
        public string NOME_EVENTO { get; set; }
        public string CPF_CNPJ_MENSALISTA { get; set; }
        public string TAG_RF { get; set; }
        public string DECLARACAO_OBJETOS { get; set; }
        public string CONECTCAR_NOME { get; set; }
        public string SEMPARAR_NOME { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int SEQUENCIAL_ENTRADA { get; set; }
        public int TOTAL_TEMPO_UTILIZADO { get; set; }
        public int TOTAL_PERIODO_UTILIZADO { get; set; }
        public int COD_EVENTO { get; set; }
        public int COD_SALA { get; set; }
        /// <summary>
        /// ENTROU_COMO and COBRA_QUE_TABELA are plain ints; nothing here limits their range.
        /// </summary>
        public int ENTROU_COMO { get; set; }
        public int COBRA_QUE_TABELA { get; set; }
        /// <summary>
        /// An int, whereas TAB_CLIENTE_RPS.USA_OPENALPR is a bool.
        /// </summary>
        public int USOU_OPENALPR { get; set; }
        public decimal TOTAL_ESTADIA { get; set; }
        public decimal TOTAL_SERVICO { get; set; }
        /// <summary>
        /// Nothing here derives TOTAL_CONTA from the stay, service, event or promotion totals; the
        /// code that sets them must keep them consistent.
        /// </summary>
        public decimal TOTAL_CONTA { get; set; }
        /// <summary>
        /// Decimal like the other totals, so cents stay exact.
        /// </summary>
        public decimal CONVENIO_GUARDA_DEBITO { get; set; }
        public decimal VALOR_EVENTO { get; set; }
        public decimal TOTAL_DESC_PROMOCAO { get; set; }
        /// <summary>
        /// Unset dates hold DateTime.MinValue, which sorts before every real entry.
        /// </summary>
        public DateTime DATA_ENTRADA { get; set; }
        public DateTime DATA_HORA_VALIDADO { get; set; }
        /// <summary>
        /// Photos are null until assigned.
        /// </summary>
        public byte[] FOTO_1 { get; set; }
        public byte[] FOTO_2 { get; set; }
        public byte[] FOTO_3 { get; set; }
        public byte[] FOTO_4 { get; set; }
    }
}
