/*
 * Plain record of a sellable service with its description, city-hall codes and price.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// A service sold by the store.
    /// </summary>
    public class TAB_SERVICOS
    {
        public string IDENTIFICADOR { get; set; }
        public string DESCRICAO { get; set; }
        public string CODIGO_SERVICO_PREFEITURA { get; set; }
        public string CODIGO_EXTRA_PREFEITURA { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int CODIGO_SERVICO { get; set; }
        /// <summary>
        /// PRECO_FIXO is an int beside the decimal VALOR_SERVICO; nothing here ties the two
        /// together.
        /// </summary>
        public int PRECO_FIXO { get; set; }
        public decimal VALOR_SERVICO { get; set; }
    }
}
