using System.Collections.Generic;

namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// Toll-tag gateway answer to a capture.
    /// </summary>
    public class ConectCarRetornoCapturarTransacao
    {
        public bool Sucesso { get; set; }
        public List<string> Notificacoes { get; set; }
    }
}
