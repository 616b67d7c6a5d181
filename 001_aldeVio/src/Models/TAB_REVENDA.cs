/*
 * Plain record of a reseller: an ID string, tax number and name, without logic.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// A reseller.
    /// </summary>
    public class TAB_REVENDA
    {
        public string ID { get; set; }
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
    }
}
