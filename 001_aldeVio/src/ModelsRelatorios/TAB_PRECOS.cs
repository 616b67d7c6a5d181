namespace aldeVio.ModelsRelatorios
{
    /// <summary>
    /// Price of one application's subscription (GetPrecos?APLICATIVO=).
    /// </summary>
    public class TAB_PRECOS
    {
        public string APLICATIVO { get; set; }
        public decimal VALOR_MENSAL { get; set; }
    }
}
