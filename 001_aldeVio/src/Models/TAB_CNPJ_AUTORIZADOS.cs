namespace aldeVio.Models
{
    /// <summary>
    /// A CNPJ allowed to use an app.
    /// </summary>
    public class TAB_CNPJ_AUTORIZADOS
    {
        public string Id { get; set; }
        public string cnpj_autorizado { get; set; }
        public string app_qual_aplicativo { get; set; }
        public string cnpj_nome_loja { get; set; }
    }
}
