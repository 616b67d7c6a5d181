/*
 * Holds one device licence record as settable values and can copy itself through Clone.
 */
using System;

namespace aldeVio.Models
{
    /// <summary>
    /// Device licence record of a store (CPF/CNPJ, store number, serial, validity).
    /// </summary>
    public class TAB_AUTORIZADO
    {
        public string Id { get; set; }
        public string CPF_CNPJ { get; set; }
        public string NOME_LOJA { get; set; }
        public string SERIAL_APARELHO { get; set; }
        public string SOLICITADO_POR { get; set; }
        public string DESBLOQUEADO_PELO_CNPJ { get; set; }
        public string DESBLOQUEADO_PELO_NOME { get; set; }
        public string DESBLOQUEADO_PELO_SERIAL { get; set; }
        public string NOME_REVENDA_DESBLOQUEOU { get; set; }
        public string VERSAOAPP { get; set; }
        public string VERSAOATUAL { get; set; }
        public string NOME_APP { get; set; }
        public string FRAUDE { get; set; }
        public string MENSAGEM_LORDAFEN { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int LOJA_SELECIONADA { get; set; }
        public int PERMITE_VER_LOJAS { get; set; }
        public int GRATUITO { get; set; }
        /// <summary>
        /// The three flags default to false and the dates to DateTime.MinValue until assigned.
        /// </summary>
        public bool ATIVO { get; set; }
        public bool BLOQUEADO_PAGAMENTO { get; set; }
        public bool SOU_REVENDA { get; set; }
        public DateTime DATA_INCLUIDO { get; set; }
        public DateTime DATA_ULTIMO_ACESSO { get; set; }
        public DateTime DATA_VALIDADE { get; set; }
        public DateTime DATA_DESBLOQUEADO { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: each int, bool and DateTime is copied and each
        /// string reference is shared, which is harmless because strings cannot change; the result
        /// is an object and must be cast back to TAB_AUTORIZADO.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
