namespace aldeVio.Models
{
    /// <summary>
    /// City code (IBGE) lookup: city and state in, CODIGO out.
    /// </summary>
    public class TAB_IBGE
    {
        public string Id { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string CIDADE { get; set; }
        public string UF { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int CODIGO { get; set; }
    }
}
