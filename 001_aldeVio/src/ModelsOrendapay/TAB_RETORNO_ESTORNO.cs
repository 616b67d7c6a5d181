namespace aldeVio.ModelsOrendapay
{
    /// <summary>
    /// The gateway's answer to a refund.
    /// </summary>
    public class TAB_RETORNO_ESTORNO
    {
        public bool SUCESSO { get; set; }
        public string MENSAGEM { get; set; }
    }
}
