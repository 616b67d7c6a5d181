/*
 * Independent, stateless helpers that clean and shape text input. They check and extract digits,
 * lay digits into a mask from its right end, and replace accented letters with plain ones, in
 * strings and in single-byte arrays.
 */
using System;
using System.Linq;
using System.Text;

namespace aldeVio.Utils
{
    public static class formatar_string
    {
        /// <summary>
        /// Only ASCII '0' to '9' pass. An empty string returns true, and null throws when the loop
        /// enumerates it.
        /// </summary>
        static public bool IsDigitsOnly(string str)
        {
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Digits are aligned to the right end of the mask, because the backward scan consumes one
        /// '#' per digit. Short input drops the mask's left part, and long input drops its leftmost
        /// digits. For example, "123" with "##/##" gives "1/23", and "12345" with "##-##" gives
        /// "23-45".
        /// </summary>
        public static string Formatar(string valor, string mascara)
        {
            StringBuilder dado = new StringBuilder();

            // remove caracteres nao numericos

            foreach (char c in valor)
                if (Char.IsNumber(c))
                    dado.Append(c);

            // faz a mascara
            int indMascara = mascara.Length;
            int indCampo = dado.Length;

            // The scan stops at the mask position where output begins and at the index of the
            // first digit to emit. Both counters stop at 0 at the latest.
            for (; indCampo > 0 && indMascara > 0;)
                if (mascara[--indMascara] == '#')
                    indCampo--;

            StringBuilder saida = new StringBuilder();
            for (; indMascara < mascara.Length; indMascara++)
                saida.Append(
                    ((mascara[indMascara] == '#') ? dado[indCampo++] : mascara[indMascara]));


            return saida.ToString();

        }


        /// <summary>
        /// Only these seven separator characters are removed; letters and other symbols stay, so
        /// the result is not guaranteed to be numeric.
        /// </summary>
        public static string retira_so_numericos(string TEXTO)
        {

            return TEXTO.Replace(".", "").Replace("-", "").Replace("/", "").Replace(" ", "").Replace("(", "").Replace(")", "").Replace(",","");

        }


        public static string RemoverAcentuacao(string palavra)
        {
            string palavraSemAcento = null;
            // The two strings pair up index for index, 23 lowercase then 23 uppercase letters, so
            // each accented character becomes the plain letter at its own position. A change to
            // one string needs the same change in the other.
            string aCaracteresComAcento = "áàãâäéèêëíìîïóòõôöúùûüçÁÀÃÂÄÉÈÊËÍÌÎÏÓÒÕÖÔÚÙÛÜÇ";
            string aCaracteresSemAcento = "aaaaaeeeeiiiiooooouuuucAAAAAEEEEIIIIOOOOOUUUUC";

            if (!string.IsNullOrEmpty(palavra))
            {
                for (int i = 0; i < palavra.Length; i++)
                {
                    // IndexOf is an exact, case-sensitive character match, so any character not in
                    // the table goes to the else branch unchanged.
                    if (aCaracteresComAcento.IndexOf(Convert.ToChar(palavra.Substring(i, 1))) >= 0)
                    {
                        int car = aCaracteresComAcento.IndexOf(Convert.ToChar(palavra.Substring(i, 1)));
                        palavraSemAcento += aCaracteresSemAcento.Substring(car, 1);
                    }
                    else
                    {
                        palavraSemAcento += palavra.Substring(i, 1);
                    }
                }
            }
            else
            {
                // Null or empty input is returned exactly as it came in.
                palavraSemAcento = palavra;
            }
            return palavraSemAcento;
        }

        public static byte[] RemoverAcentuacao(byte[] palavra)
        {
            // The output holds one byte for each input byte, so the lengths always match. A null
            // array throws here, before the try block.
            byte[] palavraOut = new byte[palavra.Length];

            try
            {

                for (int ct=0;ct<palavra.Length;ct++)
                {
                    // In the listed groups, bytes 224 to 252 become lowercase ASCII letters and
                    // bytes 192 to 220 become uppercase. continue skips the copy below. Every
                    // unlisted value, such as 229 or 230, is copied unchanged.
                    switch (palavra[ct])
                    {
                        case 224:
                        case 225:
                        case 226:
                        case 227:
                        case 228:
                            palavraOut[ct] = (byte)(97); //minuscula ref. Tabela ASCII
                            continue;
                        case 232:
                        case 233:
                        case 234:
                        case 235:
                            palavraOut[ct] = (byte)(101); //minuscula ref. Tabela ASCII
                            continue;
                        case 236:
                        case 237:
                        case 238:
                        case 239:
                            palavraOut[ct] = (byte)(105); //minuscula ref. Tabela ASCII
                            continue;
                        case 242:
                        case 243:
                        case 244:
                        case 245:
                        case 246:
                            palavraOut[ct] = (byte)(111); //minuscula ref. Tabela ASCII
                            continue;
                        case 249:
                        case 250:
                        case 251:
                        case 252:
                            palavraOut[ct] = (byte)(117); //minuscula ref. Tabela ASCII
                            continue;
                        case 231:
                            palavraOut[ct] = (byte)(99); //minuscula ref. Tabela ASCII
                            continue;
                        case 192:
                        case 193:
                        case 194:
                        case 195:
                        case 196:
                            palavraOut[ct] = (byte)(65); //maiuscula ref. Tabela ASCII
                            continue;
                        case 200:
                        case 201:
                        case 202:
                        case 203:
                            palavraOut[ct] = (byte)(69); //maiuscula ref. Tabela ASCII
                            continue;
                        case 204:
                        case 205:
                        case 206:
                        case 207:

                            palavraOut[ct] = (byte)(73); //maiuscula ref. Tabela ASCII
                            continue;
                        case 210:
                        case 211:
                        case 212:
                        case 213:
                        case 214:
                            palavraOut[ct] = (byte)(79); //maiuscula ref. Tabela ASCII
                            continue;
                        case 217:
                        case 218:
                        case 219:
                        case 220:
                            palavraOut[ct] = (byte)(85); //maiuscula ref. Tabela ASCII
                            continue;
                        case 199:
                            palavraOut[ct] = (byte)(67); //maiuscula ref. Tabela ASCII
                            continue;
 
                    }

                    palavraOut[ct] = (byte)(palavra[ct]);
  
                }
              
            }
            catch
            {

            }
            return palavraOut;
        }
    }
}
