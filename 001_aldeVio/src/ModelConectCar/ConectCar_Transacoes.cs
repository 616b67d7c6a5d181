using System.Collections.Generic;

namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// The toll-tag gateway's transactions of a day.
    /// </summary>
    public class ConectCar_Transacoes
    {
        public bool Sucesso { get; set; }
        public List<string> Notificacoes { get; set; }
    }
}
