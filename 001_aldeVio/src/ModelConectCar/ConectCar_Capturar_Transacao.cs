namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// Request to capture an authorised toll-tag payment.
    /// </summary>
    public class ConectCar_Capturar_Transacao
    {
        public string CodigoConveniado { get; set; }
        public string Placa { get; set; }
        public string Ticket { get; set; }
        public string Identificador { get; set; }
    }
}
