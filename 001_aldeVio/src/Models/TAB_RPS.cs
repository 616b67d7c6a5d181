/*
 * Records one issued document with its customer data, amounts and date as plain auto-properties;
 * System is imported only for DATA_RPS.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// An RPS or NFS-e issued.
    /// </summary>
    public class TAB_RPS
    {
        public string IDENTIFICADOR { get; set; }
        public string SERIE { get; set; }
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
        public string END { get; set; }
        public string AUTORIZACAO { get; set; }
        public string LINK_PDF { get; set; }
        public string LINK_XML { get; set; }
        public string EMAIL_ENVIAR { get; set; }
        public string RPS_NFSE { get; set; }
        public string ID_PLUGNOTAS { get; set; }
        public int NUMERO_LOJA { get; set; }
        /// <summary>
        /// NUMERO, GERADO, RZ and LOTE are ints, so each starts at 0 on a new instance.
        /// </summary>
        public int NUMERO { get; set; }
        public int GERADO { get; set; }
        public int RZ { get; set; }
        public int LOTE { get; set; }
        /// <summary>
        /// VALOR, ACRESCIMO and DESCONTO are separate decimals; no total is computed here.
        /// </summary>
        public decimal VALOR { get; set; }
        public decimal ACRESCIMO { get; set; }
        public decimal DESCONTO { get; set; }
        public DateTime DATA_RPS { get; set; }
    }
}
