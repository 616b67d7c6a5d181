/*
 * Holds the fields of a toll-tag authorisation request; it only stores values and checks none of
 * them.
 */
using System;

namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// Request for the toll-tag gateway to authorise charging a stay.
    /// </summary>
    public class ConectCar_Pede_Autorizacao
    {
        public string PLACA { get; set; }
        /// <summary>
        /// A string here, while TAB_CONECTCAR keeps the agreement code as an int, so the value must
        /// be converted when this is filled.
        /// </summary>
        public string CodigoConveniado { get; set; }
        public string Ticket { get; set; }
        public string Token { get; set; }
        public string Identificador { get; set; }
        public DateTime DataHoraEntrada { get; set; }
        public DateTime DataHoraSaida { get; set; }
        public decimal ValorCobrado { get; set; }
        public decimal ValorDeDesconto { get; set; }
        public int MotivoDesconto { get; set; }
        public int TempoDePermanencia { get; set; }
        public bool EhMensalista { get; set; }
    }
}
