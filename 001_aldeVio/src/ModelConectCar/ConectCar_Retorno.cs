using System.Collections.Generic;

namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// Toll-tag gateway answer to a client look-up.
    /// </summary>
    public class ConectCar_Retorno
    {
        public bool Sucesso { get; set; }
        public List<string> Notificacoes { get; set; }
    }
}
