// What the app's Android head does before LoadApplication: registers the platform services the shared code
// fetches through DependencyService, then creates aldeVio.App on the phone stand-in.
using Xamarin.Forms;

namespace aldeVio.Host
{
    public partial class Telefone
    {
        public void IniciarApp()
        {
            // 002's BarcodeService registers itself with [assembly: Dependency]; loading its assembly is enough
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(aldeVio.Droid.BarcodeService).TypeHandle);
            DependencyService.Register<aldeVio.PrinterBT.IBlueToothService, ImpressoraBluetooth>();
            // port 9100 is one for the whole machine: the network printer listens only where a run asks for it
            if (!string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("ALDEVIO_IMPRESSORA_REDE")))
                ImpressoraRede.Iniciar();
            ConfiarSmtp();
            Iniciar(() => new aldeVio.App());
        }

        // Where the app mails with TLS (EnableSsl), SmtpClient checks the server's certificate: with the cloud's
        // replacement and its SMTP stand-in set, the phone trusts exactly that stand-in's self-signed certificate.
        static void ConfiarSmtp()
        {
            string nuvem = System.Environment.GetEnvironmentVariable("ALDEVIO_NUVEM");
            if (string.IsNullOrEmpty(nuvem) || string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("ALDEVIO_SMTP")))
                return;
            using (var http = new System.Net.Http.HttpClient())
            {
                string resposta = http.GetStringAsync(nuvem.TrimEnd('/') + "/_smtp/certificado").GetAwaiter().GetResult();
                string impressao = (string)Newtonsoft.Json.Linq.JObject.Parse(resposta)["thumbprint"];
#pragma warning disable SYSLIB0014 // SmtpClient reads its certificate check from ServicePointManager
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, certificado, cadeia, erros) =>
                    certificado != null && string.Equals(certificado.GetCertHashString(), impressao, System.StringComparison.OrdinalIgnoreCase);
#pragma warning restore SYSLIB0014
            }
        }
    }
}
