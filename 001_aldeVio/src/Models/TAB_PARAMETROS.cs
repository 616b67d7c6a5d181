/*
 * Holds the store's configuration as plain auto-properties for other code to read; nothing here
 * enforces the 0/1 convention, so any int fits in a flag. Most settings are ints, SERVICO_RPS is
 * text, and the three amounts at the end are decimal. A new instance has every flag and time at 0
 * and both strings null.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The store's parameters (0/1 flags, times, values).
    /// </summary>
    public class TAB_PARAMETROS
    {
        public string IDENTIFICADOR { get; set; }
        public string SERVICO_RPS { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        /// <summary>
        /// GERA_NFSE and GERA_RPS are independent flags, so both can be set at once; nothing here
        /// makes them exclusive.
        /// </summary>
        public int GERA_NFSE { get; set; }
        public int GERA_RPS { get; set; }
        public int EMITE_2_ENTRADAS { get; set; }
        public int EMITE_RECIBO { get; set; }
        public int EMITE_2_RECIBOS { get; set; }
        public int EMITE_RECIBO_DIRETO { get; set; }
        public int EMITE_RECIBO_CONTA_ZERADA { get; set; }
        public int IMPRIME_MSG { get; set; }
        public int USA_PROMOCAO { get; set; }
        public int TEMPO_PROMOCAO { get; set; }
        public int PERMITE_DAR_DESCONTO_ACRESCIMO { get; set; }
        public int PERMITE_DAR_CORTESIA { get; set; }
        public int TOLERANCIA_MINUTOS_SAIDA { get; set; }
        public int TOLERANCIA_ENTRADA { get; set; }
        /// <summary>
        /// Seven per-weekday flags, each its own property rather than an array indexed by day, so
        /// code that maps a day to its flag has to pick the property by name.
        /// </summary>
        public int USA_TABELA_SEGUNDA { get; set; }
        public int USA_TABELA_TERCA { get; set; }
        public int USA_TABELA_QUARTA { get; set; }
        public int USA_TABELA_QUINTA { get; set; }
        public int USA_TABELA_SEXTA { get; set; }
        public int USA_TABELA_SABADO { get; set; }
        public int USA_TABELA_DOMINGO { get; set; }
        public int CONTROLA_MARCA_MODELO { get; set; }
        public int CONTROLA_COR { get; set; }
        public int CONTROLA_VAGA_SALA { get; set; }
        public int CONTROLA_SERVICO { get; set; }
        public int CONTROLA_BOX { get; set; }
        public int CONTROLA_EVENTO { get; set; }
        public int PEDE_TAB_ENTRADA { get; set; }
        public int PEGA_DADOS_CLIENTE { get; set; }
        public int AVULSOS_SO_SERVICO { get; set; }
        public int IMPRIME_CODIGO_BARRAS { get; set; }
        public int IMPRIME_CODIGO_QRCODE { get; set; }
        public int EVENTO_COM_AVULSO { get; set; }
        public int PEDE_DECLARACAO_OBJETOS { get; set; }
        public int PERGUNTA_IMPRIME { get; set; }
        public int IMPRIME_CUPOM_ABERTURA { get; set; }
        public int ENTRADA_POR_SEQUENCIAL { get; set; }
        public int ENTRADA_POR_PLACA { get; set; }
        public int PEDE_SO_FABRICANTE { get; set; }
        public int PEDE_AVARIA { get; set; }
        /// <summary>
        /// TROCA_TABELA_APOS, TABELA_APOS_HORA and QUE_HORA_APOS are three independent ints; no
        /// rule here ties them together.
        /// </summary>
        public int TROCA_TABELA_APOS { get; set; }
        public int TABELA_APOS_HORA { get; set; }
        public int QUE_HORA_APOS { get; set; }
        public int ZERA_SEQ_ENTRADA { get; set; }
        public int TIRA_FOTO { get; set; }
        public int VOLTA_INICIO_ENTRADA { get; set; }
        public int USA_VOZ_PEDE_PLACA { get; set; }
        public int IMPRIME_FOTO_CUPOM { get; set; }
        public int USA_RECALCULO { get; set; }
        /// <summary>
        /// Money-like settings are decimal so they add and compare without binary rounding.
        /// </summary>
        public decimal VALOR_DESCONTO_PROMOCAO { get; set; }
        public decimal IMPOSTO_TOTAL { get; set; }
        public decimal TABELA_LIMITA_VALOR_MAXIMO_CONTA { get; set; }
    }
}
