using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using aldeVio.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

// the app keeps its state in statics (App.AUTORIZADO, Application.Current...): one phone at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace aldeVio.Tests
{
    /// <summary>
    /// A test's world: the cloud's replacement running in this process (one for the whole run), and a new
    /// phone (the Host) with the real app on it, with its own device id, data folder and printer files.
    /// </summary>
    public abstract class Cenario : IDisposable
    {
        static readonly Lazy<string> _nuvem = new Lazy<string>(IniciarNuvem);
        static int _aparelhos;
        protected static readonly HttpClient Http = new HttpClient();

        protected Telefone T;
        protected readonly string Pasta = Path.Combine(Path.GetTempPath(), "aldeVio-testes", Guid.NewGuid().ToString("N"));

        static string IniciarNuvem()
        {
            var smtp = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            smtp.Start();
            int portaSmtp = ((System.Net.IPEndPoint)smtp.LocalEndpoint).Port;
            smtp.Stop();
            var app = global::Nuvem.NuvemServidor.Criar(new[] { "--urls", "http://127.0.0.1:0", "--ALDEVIO_SMTP_PORT=" + portaSmtp });
            app.StartAsync().GetAwaiter().GetResult();
            var url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Environment.SetEnvironmentVariable("ALDEVIO_NUVEM", url);
            Environment.SetEnvironmentVariable("ALDEVIO_SMTP", "127.0.0.1:" + portaSmtp);
            return url;
        }

        protected static string NuvemUrl => _nuvem.Value;

        /// <summary>Turns on a new phone: a device never seen, no preferences, and starts the app.</summary>
        protected Telefone Ligar()
        {
            _ = NuvemUrl;
            Environment.SetEnvironmentVariable("ALDEVIO_DEVICE_ID", "teste-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            Environment.SetEnvironmentVariable("ALDEVIO_DADOS", Path.Combine(Pasta, "dados"));
            Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSAO", Path.Combine(Pasta, "impressoes"));
            Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSORAS", "MPT-II");
            Xamarin.Essentials.Preferences.Clear();
            Telefone.Conexao(true);
            T = new Telefone();
            T.IniciarApp();
            return T;
        }

        /// <summary>A valid CNPJ of its own for each call (check digits computed).</summary>
        protected static string NovoCnpj()
        {
            var n = (11000000 + System.Threading.Interlocked.Increment(ref _aparelhos) * 7919 + Environment.ProcessId % 1000).ToString() + "0001";
            int Digito(string s, int[] pesos) { int soma = s.Select((c, i) => (c - '0') * pesos[i]).Sum() % 11; return soma < 2 ? 0 : 11 - soma; }
            n += Digito(n, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            n += Digito(n, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            return n;
        }

        /// <summary>Types a line as the user would, once the app has settled.</summary>
        protected void Digitar(params string[] linhas)
        {
            foreach (var l in linhas)
            {
                T.EsperarOcioso();
                T.Executar(l);
            }
            T.EsperarOcioso();
        }

        /// <summary>First run up to the login page: answers the registration prompts.</summary>
        protected string Registrar(string cnpj = null, string loja = "1")
        {
            cnpj = cnpj ?? NovoCnpj();
            Ligar();
            T.Esperar("[alerta] Ajuda..");
            Digitar("não");
            T.Esperar("[pergunta] Digite o CNPJ");
            Digitar(cnpj);
            T.Esperar("[pergunta] Número desta Loja");
            Digitar(loja, "LOJA TESTE", "FULANO");
            T.Esperar("[página] LoginView", 60);
            T.EsperarOcioso();
            return cnpj;
        }

        /// <summary>Login with an operator's password (empty while the store has no operator) up to the main menu.</summary>
        protected void Entrar(string senha = "")
        {
            int desde = T.Linhas.Count;
            Digitar("txtSenha=" + senha, "clica Login");
            T.Esperar("[página] MainPage", 30, desde);
            T.EsperarOcioso();
        }

        /// <summary>Records of one table in the cloud (test-only path of the cloud's replacement).</summary>
        protected static JArray Tabela(string nome) =>
            JArray.Parse(Http.GetStringAsync(NuvemUrl + "/_teste/tabela/" + nome).Result);

        /// <summary>Runs code on the phone's UI thread (for a test that opens a page as the menu would).</summary>
        protected void NaTela(Action a) => T.Laco.Send(_ => a(), null);

        /// <summary>Runs app code on the UI thread and waits for it.</summary>
        protected void Rodar(Func<Task> f)
        {
            Task t = null;
            NaTela(() => t = f());
            Assert.True(t.Wait(TimeSpan.FromSeconds(30)));
            T.EsperarOcioso();
        }

        /// <summary>Opens a page as the menu would (pushed, or shown modally) and waits until it shows.</summary>
        protected void Abrir(Func<Page> pagina, string nome, bool modal = false)
        {
            int desde = T.Linhas.Count;
            NaTela(() => { if (modal) T.App.MainPage.Navigation.PushModalAsync(pagina()); else T.App.MainPage.Navigation.PushAsync(pagina()); });
            T.Esperar("[página] " + nome, 30, desde);
            T.EsperarOcioso();
        }

        /// <summary>Types lines and waits for a printed line with the text, among the lines printed since.</summary>
        protected string Ver(string texto, params string[] linhas)
        {
            int desde = T.Linhas.Count;
            Digitar(linhas);
            return T.Esperar(texto, 30, desde);
        }

        /// <summary>A call to the cloud as another of the owner's phones or the maker's other systems (the back office) make it.</summary>
        protected static JToken Nuvem(string caminho, JObject corpo)
        {
            var resposta = Http.PostAsync(NuvemUrl + "/" + caminho, new StringContent(corpo.ToString(), Encoding.UTF8, "application/json")).Result;
            return JToken.Parse(resposta.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The rows of a cloud table that belong to one owner (and, when given, one of its stores).</summary>
        protected static JObject[] Da(string tabela, string cnpj, int? loja = null) =>
            Tabela(tabela).Cast<JObject>().Where(l => (string)l["IDENTIFICADOR"] == cnpj && (loja == null || (int)l["NUMERO_LOJA"] == loja)).ToArray();

        /// <summary>A device's licence record in the cloud.</summary>
        protected static JObject Licenca(string serial) =>
            (JObject)Tabela("TAB_AUTORIZADO").Single(a => (string)a["SERIAL_APARELHO"] == serial);

        /// <summary>What the Bluetooth printer "MPT-II" has received (from a byte offset, when given), as text.</summary>
        protected string Impresso(long desde = 0)
        {
            var f = ImpressoraBluetooth.Arquivo("MPT-II");
            return File.Exists(f) ? Decodificar(File.ReadAllBytes(f).Skip((int)desde).ToArray()) : "";
        }

        /// <summary>The text a printer would print: code page 850, with the ESC and GS command bytes left out.</summary>
        protected static string Decodificar(byte[] b)
        {
            var texto = new List<byte>();
            for (int i = 0; i < b.Length;)
            {
                if (b[i] == 0x1B)
                    i += b[i + 1] == '@' || b[i + 1] == '4' || b[i + 1] == '5' ? 2 : b[i + 1] == 'p' ? 5 : 3;
                else if (b[i] == 0x1D)
                    i += b[i + 1] == '(' ? 5 + b[i + 3] + 256 * b[i + 4] : b[i + 1] == 'k' ? 4 + b[i + 3] : 3;
                else
                    texto.Add(b[i++]);
            }
            return Encoding.GetEncoding(850).GetString(texto.ToArray());
        }

        public void Dispose()
        {
            // back online while this phone still runs: pages left subscribed to the connection hear it now,
            // not during the next phone's Ligar (before its platform exists)
            if (T != null) Telefone.Conexao(true);
            T?.Dispose();
            try { Directory.Delete(Pasta, true); } catch { }
        }
    }
}
