/*
 * Receives one NFS-e from the gateway's consult answer; TecnoSpeedHelper.ConsultarRPS also builds
 * one with only mensagem set when the consult fails or finds nothing, leaving id null.
 */
namespace aldeVio.ModelTecnoSpeed
{
    /// <summary>
    /// An NFS-e as the gateway's consult answers it.
    /// </summary>
    public class TECNO_PROCESSADO
    {
        public string id { get; set; }
        public string emissao { get; set; }
        public string situacao { get; set; }
        public string prestador { get; set; }
        public string tomador { get; set; }
        public string serie { get; set; }
        public string autorizacao { get; set; }
        public string mensagem { get; set; }
        public string pdf { get; set; }
        public string xml { get; set; }
        public decimal valorServico { get; set; }
        /// <summary>
        /// Stays 0 in those failure entries, like valorServico and lote.
        /// </summary>
        public int numeroNfse { get; set; }
        public int lote { get; set; }
    }
}
