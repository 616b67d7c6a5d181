/*
 * Holds a walk-in client's name, document and address, all as strings, so NUMERO and CEP keep
 * leading zeros and any punctuation typed.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// A walk-in client.
    /// </summary>
    public class TAB_CLIENTES_AVULSOS
    {
        public string IDENTIFICADOR { get; set; }
        public string NOME { get; set; }
        public string CPF_CNPJ { get; set; }
        public string RUA { get; set; }
        public string NUMERO { get; set; }
        public string COMPLEMENTO { get; set; }
        public string CEP { get; set; }
        public string TELEFOME { get; set; }
    }
}
