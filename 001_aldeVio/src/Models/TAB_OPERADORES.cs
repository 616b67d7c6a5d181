/*
 * Plain data record tying an operator's name and password text to a store number and an operator
 * code, with no logic of its own.
 */
namespace aldeVio.Models
{
    /// <summary>
    /// An operator and password.
    /// </summary>
    public class TAB_OPERADORES
    {
        public string IDENTIFICADOR { get; set; }
        public string NOME_OPERADOR { get; set; }
        public string SENHA_OPERADOR { get; set; }
        public int NUMERO_LOJA { get; set; }
        public int CODIGO_OPERADOR { get; set; }
    }
}
