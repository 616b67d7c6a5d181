/*
 * Holds the issuing company's data; TecnoSpeedHelper.EnviarRPS reads it through App.CLIENTERPS to
 * build the prestador and servico parts of each note it sends.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The company record that issues the RPS/NFS-e (lower-case names are the NFS-e service's
    /// keys).
    /// </summary>
    public class TAB_CLIENTE_RPS
    {
        public string IDENTIFICADOR { get; set; }
        /// <summary>
        /// EnviarRPS strips CPF_CNPJ and cep to digits, so stored punctuation is harmless.
        /// </summary>
        public string CPF_CNPJ { get; set; }
        public string NOME { get; set; }
        public string IM { get; set; }
        public string CELULAR { get; set; }
        public string EMAIL_CONTATO { get; set; }
        public string EMAIL { get; set; }
        public string NOME_REVENDA { get; set; }
        public string logradouro { get; set; }
        public string numero { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string cep { get; set; }
        public string codigoCidade { get; set; }
        public string MUNICIPIO { get; set; }
        public string estado { get; set; }
        public string COD_SERVICO { get; set; }
        public string DESCRICAO_SERVICO { get; set; }
        public string COD_TRIB_MUNICIPIO { get; set; }
        public string CNAE { get; set; }
        public string TOKEN_TECNOSPEED { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int COD_IBGE { get; set; }
        /// <summary>
        /// ISS_RETIDO and INCENTIVO_CULTURAL are sent as true only when equal to 1; any other
        /// value, 0 included, becomes false.
        /// </summary>
        public int ISS_RETIDO { get; set; }
        public int INCENTIVO_CULTURAL { get; set; }
        public int REGIME_TRIBUTACAO { get; set; }
        public int REGIME_TRIBUTACAO_ESPECIAL { get; set; }
        /// <summary>
        /// At 1 the helper uses the production token, at any other value the homologation one.
        /// </summary>
        public int PRODUCAO_TESTE { get; set; }
        public int TEMPO_ENVIAR { get; set; }
        public int MENSALISTA_USA_LOJAS { get; set; }
        public decimal IMPOSTO { get; set; }
        public bool USA_OPENALPR { get; set; }

        /// <summary>
        /// Shallow copy; it returns object, so callers cast.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
