using System;
using System.Net.Mail;

namespace aldeVio.Helpers
{
    /// <summary>
    /// Points the app at another cloud: with the setting ALDEVIO_NUVEM (scheme://host:port), every URL the
    /// app writes keeps its path and query but goes to that address; with ALDEVIO_SMTP (host:port) the
    /// e-mails go to that server; with ALDEVIO_IMPRESSORA_IP (host) the network printers whose addresses the
    /// code writes are reached at that host. Unset, the addresses stay as written.
    /// </summary>
    public static class Nuvem
    {
        public static string Url(string url)
        {
            string nuvem = Environment.GetEnvironmentVariable("ALDEVIO_NUVEM");
            if (string.IsNullOrEmpty(nuvem))
                return url;
            int inicio = url.IndexOf("://", StringComparison.Ordinal) + 3;
            int caminho = url.IndexOf('/', inicio);
            return nuvem.TrimEnd('/') + (caminho < 0 ? "" : url.Substring(caminho));
        }

        public static string Impressora(string ip)
        {
            string impressora = Environment.GetEnvironmentVariable("ALDEVIO_IMPRESSORA_IP");
            return string.IsNullOrEmpty(impressora) ? ip : impressora;
        }

        public static void Smtp(SmtpClient cliente)
        {
            string smtp = Environment.GetEnvironmentVariable("ALDEVIO_SMTP");
            if (string.IsNullOrEmpty(smtp))
                return;
            string[] partes = smtp.Split(':');
            cliente.Host = partes[0];
            if (partes.Length > 1)
                cliente.Port = Convert.ToInt32(partes[1]);
        }
    }
}
