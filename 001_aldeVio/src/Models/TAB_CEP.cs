namespace aldeVio.Models
{
    /// <summary>
    /// Address found for a CEP.
    /// </summary>
    public class TAB_CEP
    {
        public string ENDERECO { get; set; }
        public string BAIRRO { get; set; }
        public string CIDADE { get; set; }
        public string UF { get; set; }
        public string COMPLEMENTO { get; set; }
    }
}
