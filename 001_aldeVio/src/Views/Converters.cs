/*
 * Value converters for XAML bindings that turn stored values (booleans, 0/1 flags, decimals,
 * integer codes, dates, CPF/CNPJ digits, photo bytes) into display text, colours or images, and
 * parse the typed text back. All culture-dependent text goes through the one pt-BR culture in
 * Conversores, or the invariant culture for integer codes, so the culture argument of each call is
 * ignored. The flag converters share Conversores.Verdadeiro, so a bool and a number are read
 * alike. Parsing back never throws on bad input: it yields 0, false or DateTime.MinValue instead,
 * while the colour and image converters throw NotSupportedException if asked to convert back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using aldeVio.Utils;
using Xamarin.Forms;

namespace aldeVio.Views
{
    /// <summary>
    /// bool → !bool both ways (IsBusy → IsEnabled, EsconderCadastro → IsVisible).
    /// </summary>
    public class InverterBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a true bool, including null or an int 1, counts as false and so
            // gives true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same rule as Convert, so the binding can run in either direction with the same
            // result.
            return !(value is bool b && b);
        }
    }

    /// <summary>
    /// Adds nothing: it behaves exactly as InverterBooleanConverter under a second name.
    /// </summary>
    public class InverterBoolConverter : InverterBooleanConverter
    {
    }

    /// <summary>
    /// decimal ↔ "N2" text in pt-BR ("1.234,50"). Empty or invalid text gives 0.
    /// </summary>
    public class decimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            // Example: 1234.5 becomes "1.234,50", with '.' grouping thousands and ',' marking
            // decimals in pt-BR.
            return System.Convert.ToDecimal(value).ToString("N2", Conversores.PT_BR);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A failed parse leaves valor at 0, so "1.234,50" gives 1234.50 but "abc", an empty
            // entry or null gives 0.
            decimal.TryParse(value as string, NumberStyles.Number, Conversores.PT_BR, out decimal valor);
            return valor;
        }
    }

    /// <summary>
    /// int ↔ string for code entries (COD_CARTAO, CODIGO_SERVICO). Empty or invalid text gives 0.
    /// </summary>
    public class CONVERTE_String : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Invariant integer parsing with an optional sign and surrounding spaces: " -5 " gives
            // -5, while "12a", "1.000" or null give 0.
            int.TryParse(value as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out int numero);
            return numero;
        }
    }

    /// <summary>
    /// int 0/1 ↔ bool, for Switches bound to the int flags of the records.
    /// </summary>
    public class BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A switch shows on for a true bool or any non-zero number; null and strings show off.
            return Conversores.Verdadeiro(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a true bool stores 1; anything else stores 0.
            return value is bool b && b ? 1 : 0;
        }
    }

    /// <summary>
    /// decimal ↔ "C2" text in pt-BR ("R$ 1.234,50"). Empty or invalid text gives 0.
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            return System.Convert.ToDecimal(value).ToString("C2", Conversores.PT_BR);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal.TryParse(value as string, NumberStyles.Currency, Conversores.PT_BR, out decimal valor);
            return valor;
        }
    }

    /// <summary>
    /// bool or 0/1 → "SIM"/"NÃO".
    /// </summary>
    public class SIM_NAO_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Conversores.Verdadeiro(value) ? "SIM" : "NÃO";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact text "SIM" counts as yes; "sim" or any other text is no.
            bool sim = value as string == "SIM";
            // The result type follows the bound property: a bool property gets a bool, anything
            // else gets 1 or 0.
            return targetType == typeof(bool) ? (object)sim : (sim ? 1 : 0);
        }
    }

    /// <summary>
    /// DateTime → "dd/MM/yyyy HH:mm".
    /// </summary>
    public class dataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a DateTime, such as null, is shown as empty text.
            return value is DateTime data ? data.ToString("dd/MM/yyyy HH:mm", Conversores.PT_BR) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that does not match the format exactly gives DateTime.MinValue, the default
            // left by the failed parse.
            DateTime.TryParseExact(value as string, "dd/MM/yyyy HH:mm", Conversores.PT_BR, DateTimeStyles.None, out DateTime data);
            return data;
        }
    }

    /// <summary>
    /// CPF/CNPJ digits → masked text: 11 digits 000.000.000-00, 14 digits 00.000.000/0000-00,
    /// anything else unchanged.
    /// </summary>
    public class FormatarCPFCNPJ : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string texto = value as string;
            if (string.IsNullOrEmpty(texto))
                return texto;
            // Only digits are counted, so text that already carries dots, slashes or dashes is
            // still matched by its digit count and handed whole to formatar_string.Formatar.
            int digitos = texto.Count(c => c >= '0' && c <= '9');
            if (digitos == 11)
                return formatar_string.Formatar(texto, "###.###.###-##");
            if (digitos == 14)
                return formatar_string.Formatar(texto, "##.###.###/####-##");
            return texto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string texto = value as string;
            // Strips every character that is not a digit, so "12.345-6" becomes "123456"; null
            // stays null.
            return texto == null ? null : new string(texto.Where(c => c >= '0' && c <= '9').ToArray());
        }
    }

    /// <summary>
    /// Adds nothing: it behaves exactly as FormatarCPFCNPJ under a second name.
    /// </summary>
    public class CPF_CNPJConverter : FormatarCPFCNPJ
    {
    }

    /// <summary>
    /// Due date → Red when it is before today, else Green.
    /// </summary>
    public class MudaCorDataVencida : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the date parts are compared, so a date due today is still Green; a value that
            // is not a DateTime is Green too.
            return value is DateTime data && data.Date < DateTime.Today ? Color.Red : Color.Green;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// byte[] (a photo) → ImageSource; null when there are no bytes.
    /// </summary>
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is byte[] bytes) || bytes.Length == 0)
                return null;
            // The factory wraps the same array in a new MemoryStream on each call, so the image
            // can be loaded more than once.
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal static class Conversores
    {
        /// <summary>
        /// One shared instance, so what the converters show does not change with the device's
        /// language settings.
        /// </summary>
        public static readonly CultureInfo PT_BR = new CultureInfo("pt-BR");

        /// <summary>
        /// true for a true bool or a non-zero number.
        /// </summary>
        public static bool Verdadeiro(object value)
        {
            // A string, even "1" or "true", gives false; a number is true when it is non-zero, so
            // 0.0 is false and 2 is true.
            if (value is bool b)
                return b;
            if (value == null || value is string)
                return false;
            return System.Convert.ToDecimal(value) != 0;
        }
    }
}
