namespace aldeVio.Models
{
    /// <summary>
    /// A card brand accepted by the store.
    /// </summary>
    public class TAB_CARTOES
    {
        public string IDENTIFICADOR { get; set; }
        public string CNPJ_CREDENCIADORA { get; set; }
        public string NOME_CREDENCIADORA { get; set; }
        public string NOME_CARTAO { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int COD_CARTAO { get; set; }
    }
}
