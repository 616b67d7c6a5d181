using System.Collections.Generic;

namespace aldeVio.ModelConectCar
{
    /// <summary>
    /// Toll-tag gateway answer to an authorisation request.
    /// </summary>
    public class ConectCar_Retorno_Autorizacao
    {
        public bool Sucesso { get; set; }
        public List<string> Notificacoes { get; set; }
        public string CodigoAutorizacao { get; set; }
    }
}
