/*
 * Holds the store's password texts next to int settings that pick which password each action asks
 * for, as plain auto-properties with no checks; a new instance has every selector at 0.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// The store's passwords: the SENHA_TECLA_*, SENHA_RELATORIOS, SENHA_RPS and SENHA_FECHAMENTO
    /// numbers say which password a key asks for (0 asks none).
    /// </summary>
    public class TAB_SENHAS
    {
        public string IDENTIFICADOR { get; set; }
        /// <summary>
        /// Seven password strings in all: one master and six supervisors.
        /// </summary>
        public string SENHA_MESTRE { get; set; }
        public string SENHA_SUPERVISOR_1 { get; set; }
        public string SENHA_SUPERVISOR_2 { get; set; }
        public string SENHA_SUPERVISOR_3 { get; set; }
        public string SENHA_SUPERVISOR_4 { get; set; }
        public string SENHA_SUPERVISOR_5 { get; set; }
        public string SENHA_SUPERVISOR_6 { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int INX { get; set; }
        /// <summary>
        /// The selectors are plain ints, so nothing here limits them to numbers of passwords that
        /// exist.
        /// </summary>
        public int SENHA_RELATORIOS { get; set; }
        public int SENHA_TECLA_CADMENS { get; set; }
        public int SENHA_TECLA_CAN { get; set; }
        public int SENHA_TECLA_CORTESIA { get; set; }
        public int SENHA_TECLA_EXCLUI { get; set; }
        public int SENHA_TECLA_PAG { get; set; }
        public int SENHA_TECLA_PENDURA { get; set; }
        public int SENHA_TECLA_PROG { get; set; }
        public int SENHA_TECLA_RECEBE { get; set; }
        public int SENHA_RPS { get; set; }
        public int SENHA_FECHAMENTO { get; set; }
    }
}
