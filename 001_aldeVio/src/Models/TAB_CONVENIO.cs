/*
 * Holds one agreement client's details as settable values.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// An agreement (convênio) client.
    /// </summary>
    public class TAB_CONVENIO
    {
        public string IDENTIFICADOR { get; set; }
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
        public string RUA { get; set; }
        public string NUMERO { get; set; }
        public string COMPLEMENTO { get; set; }
        public string TELEFONE { get; set; }
        /// <summary>
        /// CEP, NUMERO and TELEFONE are strings, so leading zeros and formatting survive.
        /// </summary>
        public string CEP { get; set; }
        public int NUMERO_LOJA { get; set; }
        /// <summary>
        /// Decimal, so the amount keeps exact cents.
        /// </summary>
        public decimal CONVENIO_REEMBOLSO { get; set; }
    }
}
