// The start: a console program that does the phone's part for the app (what Android and the app's missing
// MainActivity do on a device: Forms.Init, LoadApplication(new App())). It shows nothing: it prints each page
// shown, each alert, prompt and action sheet, and lets a line of input answer the dialog on screen or act on
// the current page (Comandos.cs). Tests use the same class as a library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace aldeVio.Host
{
    public partial class Telefone : IDisposable
    {
        public static Telefone Atual { get; private set; }

        public LacoPrincipal Laco { get; private set; }
        public Application App { get; private set; }
        public Page PaginaAtual { get; private set; }
        public bool Encerrado { get; private set; }
        public event Action AoEncerrar;

        readonly List<string> _linhas = new List<string>();
        readonly List<Dialogo> _dialogos = new List<Dialogo>();
        readonly TextWriter _console;

        public Telefone()
        {
            _console = Console.Out;
            Console.SetOut(new Registro(this, _console));
        }

        /// <summary>Everything printed so far: pages, dialogs, and what the stand-ins print.</summary>
        public IReadOnlyList<string> Linhas { get { lock (_linhas) return _linhas.ToList(); } }

        /// <summary>The dialog on screen, if any (the oldest one not yet answered).</summary>
        public Dialogo DialogoAtual { get { lock (_dialogos) return _dialogos.FirstOrDefault(); } }

        public void Escrever(string linha) => Console.WriteLine(linha);

        void Registrar(string linha) { lock (_linhas) _linhas.Add(linha); }

        /// <summary>Sets up the platform and creates the app on the UI thread, then sends Start.</summary>
        public void Iniciar(Func<Application> criarApp)
        {
            Atual = this;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Laco = new LacoPrincipal();
            Laco.AposCadaItem += VerificaPagina;
            Laco.Erro += e => Escrever("[erro] " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
            Device.PlatformServices = new ServicosPlataforma(Laco);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => NovoDialogo(new Dialogo(a)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => NovoDialogo(new Dialogo(a)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => NovoDialogo(new Dialogo(a)));
            Laco.Send(_ =>
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pt-BR");
                App = criarApp();
                Application.Current = App;
                App.SendStart();
            }, null);
        }

        /// <summary>Stops listening for dialogs and gives the console back (tests start a new phone each time).</summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Laco?.Parar();
            Console.SetOut(_console);
            if (Atual == this) Atual = null;
        }

        /// <summary>Ends the app, as the phone's system does when the app asks to close.</summary>
        public void Encerrar()
        {
            if (Encerrado) return;
            Encerrado = true;
            Escrever("[fim] o app terminou");
            AoEncerrar?.Invoke();
        }

        /// <summary>The page on screen: the top modal page, else the current page of the main page.</summary>
        public Page Topo()
        {
            var main = App?.MainPage;
            if (main == null) return null;
            var modal = main.Navigation.ModalStack;
            return Visivel(modal.Count > 0 ? modal[modal.Count - 1] : main);
        }

        static Page Visivel(Page p)
        {
            switch (p)
            {
                case NavigationPage np: return np.CurrentPage == null ? np : Visivel(np.CurrentPage);
                case FlyoutPage fp: return Visivel(fp.Detail);
                case TabbedPage tp: return tp.CurrentPage == null ? tp : Visivel(tp.CurrentPage);
                default: return p;
            }
        }

        void VerificaPagina()
        {
            var topo = Topo();
            if (topo == PaginaAtual || topo == null) return;
            var anterior = PaginaAtual;
            PaginaAtual = topo;
            anterior?.SendDisappearing();
            for (Element e = topo; e != null; e = e.Parent)
                if (e is VisualElement ve) ve.IsPlatformEnabled = true;
            Escrever($"[página] {topo.GetType().Name}" + (string.IsNullOrEmpty(topo.Title) ? "" : $" \"{topo.Title}\""));
            topo.SendAppearing();
            // a page that navigates while it appears (an alert already answered, then a pop) is shown at once
            VerificaPagina();
        }

        void NovoDialogo(Dialogo d)
        {
            Escrever(d.Texto());
            if (d.UmBotao)
            {
                // a one-button alert has one answer: it is dismissed as soon as it is printed
                d.Responder(null);
                return;
            }
            lock (_dialogos) _dialogos.Add(d);
        }

        /// <summary>Answers the dialog on screen with a line of input.</summary>
        public bool ResponderDialogo(string linha)
        {
            Dialogo d;
            lock (_dialogos)
            {
                d = _dialogos.FirstOrDefault();
                if (d == null) return false;
                _dialogos.RemoveAt(0);
            }
            Laco.Post(_ => d.Responder(linha), null);
            return true;
        }

        /// <summary>Waits until a printed line satisfies the test, or the time runs out.</summary>
        public string Esperar(Func<string, bool> teste, int segundos = 20, int aPartirDe = 0)
        {
            int i = EsperarIndice(teste, segundos, aPartirDe);
            return Linhas[i];
        }

        public int EsperarIndice(string contem, int segundos, int aPartirDe) => EsperarIndice(l => l.Contains(contem), segundos, aPartirDe);

        public int EsperarIndice(Func<string, bool> teste, int segundos, int aPartirDe)
        {
            var limite = DateTime.UtcNow.AddSeconds(segundos);
            while (DateTime.UtcNow < limite)
            {
                var linhas = Linhas;
                for (int i = aPartirDe; i < linhas.Count; i++)
                    if (teste(linhas[i])) return i;
                Thread.Sleep(20);
            }
            throw new TimeoutException("nada como o esperado em " + segundos + " s; últimas linhas:\n" + string.Join("\n", Linhas.Skip(Math.Max(0, Linhas.Count - 15))));
        }

        public string Esperar(string contem, int segundos = 20, int aPartirDe = 0) => Esperar(l => l.Contains(contem), segundos, aPartirDe);

        /// <summary>Waits until the UI thread has had nothing to do for a short while.</summary>
        public void EsperarOcioso(int ms = 400, int segundos = 30)
        {
            var limite = DateTime.UtcNow.AddSeconds(segundos);
            while (DateTime.UtcNow < limite && (Laco.Ocupado || (DateTime.UtcNow - Laco.UltimaAtividade).TotalMilliseconds < ms))
                Thread.Sleep(20);
        }

        sealed class Registro : TextWriter
        {
            readonly Telefone _t; readonly TextWriter _saida; readonly StringBuilder _sb = new StringBuilder();
            public Registro(Telefone t, TextWriter saida) { _t = t; _saida = saida; }
            public override Encoding Encoding => _saida.Encoding;
            public override void Write(char c)
            {
                lock (_sb)
                {
                    _saida.Write(c);
                    if (c == '\n') { _t.Registrar(_sb.ToString().TrimEnd('\r')); _sb.Clear(); }
                    else _sb.Append(c);
                }
            }
            public override void Write(string s) { if (s != null) foreach (var c in s) Write(c); }
            public override void WriteLine(string s) { Write(s); Write('\n'); }
            public override void Flush() => _saida.Flush();
        }
    }

    /// <summary>An alert, prompt or action sheet waiting for its answer.</summary>
    public sealed class Dialogo
    {
        public AlertArguments Alerta { get; }
        public PromptArguments Pergunta { get; }
        public ActionSheetArguments Opcoes { get; }
        public Dialogo(AlertArguments a) { Alerta = a; }
        public Dialogo(PromptArguments a) { Pergunta = a; }
        public Dialogo(ActionSheetArguments a) { Opcoes = a; }

        public bool UmBotao => Alerta != null && (Alerta.Accept == null || Alerta.Cancel == null);

        public string Texto()
        {
            if (Alerta != null)
                return $"[alerta] {Alerta.Title}: {Alerta.Message} [{string.Join("/", new[] { Alerta.Accept, Alerta.Cancel }.Where(b => b != null))}]";
            if (Pergunta != null)
                return $"[pergunta] {Pergunta.Title}: {Pergunta.Message}" + (string.IsNullOrEmpty(Pergunta.Placeholder) ? "" : $" ({Pergunta.Placeholder})");
            var botoes = Opcoes.Buttons.Where(b => b != null).Select((b, i) => $"{i + 1}={b}");
            return $"[opções] {Opcoes.Title}: {string.Join(" | ", botoes)}" + (Opcoes.Cancel == null ? "" : $" | {Opcoes.Cancel}") + (Opcoes.Destruction == null ? "" : $" | {Opcoes.Destruction}");
        }

        /// <summary>
        /// Alert: the accept button's text, s/sim/ok answer yes; anything else no. Prompt: the text typed, or
        /// !cancela. Action sheet: a button's text or number.
        /// </summary>
        public void Responder(string linha)
        {
            linha = linha?.Trim();
            if (Alerta != null)
            {
                if (UmBotao) { Alerta.SetResult(Alerta.Accept != null); return; }
                var l = (linha ?? "").ToLowerInvariant();
                Alerta.SetResult(l == Alerta.Accept.ToLowerInvariant() || l == "s" || l == "sim" || l == "ok" || l == "y" || l == "yes");
            }
            else if (Pergunta != null)
                Pergunta.SetResult(linha == "!cancela" ? null : linha);
            else
            {
                var botoes = Opcoes.Buttons.Where(b => b != null).ToList();
                if (int.TryParse(linha, out int n) && n >= 1 && n <= botoes.Count) Opcoes.SetResult(botoes[n - 1]);
                else Opcoes.SetResult(new[] { Opcoes.Cancel, Opcoes.Destruction }.Concat(botoes).FirstOrDefault(b => b != null && string.Equals(b, linha, StringComparison.OrdinalIgnoreCase)) ?? Opcoes.Cancel);
            }
        }
    }
}
