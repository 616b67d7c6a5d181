using System;
using System.Linq;

namespace aldeVio.Utils
{
    /// <summary>
    /// CPF/CNPJ check digits and e-mail format. Masked text ("123.456.789-09",
    /// "11.222.333/0001-81") is accepted: only the digits are checked.
    /// </summary>
    public static class Valida
    {
        public static bool ValidaCPF(string CPF)
        {
            string numeros = SoNumeros(CPF);
            if (numeros.Length != 11)
                return false;

            int[] multiplicador1 = { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicador2 = { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            return numeros[9] - '0' == Digito(numeros, multiplicador1)
                && numeros[10] - '0' == Digito(numeros, multiplicador2);
        }

        public static bool ValidaCNPJ(string CNPJ)
        {
            string numeros = SoNumeros(CNPJ);
            if (numeros.Length != 14)
                return false;

            int[] multiplicador1 = { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicador2 = { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

            return numeros[12] - '0' == Digito(numeros, multiplicador1)
                && numeros[13] - '0' == Digito(numeros, multiplicador2);
        }

        /// <summary>
        /// 11 digits are checked as a CPF, 14 as a CNPJ; any other length, null or empty is invalid.
        /// </summary>
        public static bool valida_CPF_CNPJ(string CPF_CNPJ)
        {
            string numeros = SoNumeros(CPF_CNPJ);
            if (numeros.Length == 11)
                return ValidaCPF(numeros);
            if (numeros.Length == 14)
                return ValidaCNPJ(numeros);
            return false;
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                var endereco = new System.Net.Mail.MailAddress(email.Trim());
                // MailAddress also accepts "Nome <a@b.com>"; only the bare address counts here.
                return endereco.Address == email.Trim() && endereco.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static string SoNumeros(string texto)
        {
            return string.IsNullOrEmpty(texto) ? string.Empty : new string(texto.Where(c => c >= '0' && c <= '9').ToArray());
        }

        /// <summary>
        /// Check digit of the first multiplicador.Length digits: 11 - (weighted sum mod 11), 0 when
        /// the rest is below 2.
        /// </summary>
        private static int Digito(string numeros, int[] multiplicador)
        {
            int soma = 0;
            for (int i = 0; i < multiplicador.Length; i++)
                soma += (numeros[i] - '0') * multiplicador[i];
            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
