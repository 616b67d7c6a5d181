namespace aldeVio.ModelTecnoSpeed
{
    /// <summary>
    /// Request to e-mail a note's PDF to the client.
    /// </summary>
    public class ENVIARPDFEMAIL
    {
        public string IDENTIFICADOR { get; set; }
        public string NOME_FANTASIA { get; set; }
        public string EMAIL_CLIENTE { get; set; }
        public string LINK_PDF { get; set; }
    }
}
