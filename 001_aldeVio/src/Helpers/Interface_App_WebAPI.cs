namespace aldeVio.Helpers
{
    /// <summary>
    /// Photo sent to the plate/print web API and its answer (printer bytes and the plate, make and
    /// model read).
    /// </summary>
    public class Interface_App_WebAPI
    {
        public string IDENTIFICADOR { get; set; }
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
        public string NOME_REVENDA { get; set; }
        public string SERIAL_APARELHO { get; set; }
        public string PARAMETROS_EPSON { get; set; }
        public string PLACA_API { get; set; }
        public string MARCA_API { get; set; }
        public string MODELO_API { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int LARGURA { get; set; }
        public int ALTURA { get; set; }
        public int USA_ALPR { get; set; }
        public byte[] IMAGEM { get; set; }
        public byte[] BIN_EPSON_API { get; set; }
    }
}
