namespace aldeVio.ModelsOrendapay
{
    /// <summary>
    /// The gateway's answer about one charge.
    /// </summary>
    public class RetornoCobranca
    {
        public string MP_IDPAGAMENTO { get; set; }
        public string STATUS { get; set; }
        public bool PAGO { get; set; }
        public string MENSAGEM { get; set; }
    }
}
