/*
 * Holds a store's toll-tag gateway settings as settable values.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The store's toll-tag gateway settings.
    /// </summary>
    public class TAB_CONECTCAR
    {
        public string IDENTIFICADOR { get; set; }
        public string USUARIO { get; set; }
        public string SENHA { get; set; }
        public string ERRO { get; set; }
        public int NUMERO_LOJA { get; set; }
        /// <summary>
        /// An int, while the gateway requests carry CodigoConveniado as a string.
        /// </summary>
        public int CODIGOCONVENIADO { get; set; }
        /// <summary>
        /// A bool here, unlike the int PRODUCAO_TESTE of TAB_CLIENTE_RPS.
        /// </summary>
        public bool PRODUCAO_TESTE { get; set; }
        public bool USA_CONECTCAR { get; set; }
    }
}
