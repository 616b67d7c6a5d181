using System.Collections.Generic;

namespace aldeVio.ModelTecnoSpeed
{
    /// <summary>
    /// The NFS-e gateway's answer to a note sent (erro_webservice is set when the call fails).
    /// </summary>
    public class TECNO_RETORNO_CONSULTA_RPS
    {
        public List<TECNO_DOCUMENTO> documents { get; set; }
        public string message { get; set; }
        public string protocol { get; set; }
        public string erro_webservice { get; set; }
    }
}
