namespace aldeVio.ModelsOrendapay
{
    /// <summary>
    /// Subscription charge sent to the payment gateway: the owner (licence CPF/CNPJ and device
    /// serial), what is paid, and the holder's (or payer's) data from the payment form.
    /// </summary>
    public class TAB_COBRANCA_ORENDA
    {
        public string CPF_CNPJ { get; set; }
        public string SERIAL_APARELHO { get; set; }
        public string DESCRICAO { get; set; }
        public int QTE_MESES { get; set; }
        public decimal VALOR { get; set; }
        public string TITULAR_CPF { get; set; }
        public string TITULAR_NOME { get; set; }
        public string TITULAR_CEP { get; set; }
        public string TITULAR_RUA { get; set; }
        public string TITULAR_NUMERO { get; set; }
        public string TITULAR_ESTADO { get; set; }
        public string TITULAR_CIDADE { get; set; }
    }
}
