// Stand-in for the phone's platform (the part that Xamarin.Forms' Android renderers play on a device):
// Device.PlatformServices, the system resources, and a single UI thread with its message loop.
// It renders nothing; the Host prints what the app shows.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace aldeVio.Host
{
    /// <summary>The UI thread: one thread that runs every posted callback in order.</summary>
    public sealed class LacoPrincipal : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _fila = new BlockingCollection<(SendOrPostCallback, object)>();
        public Thread Thread { get; }
        public event Action AposCadaItem;
        public bool Ocupado { get; private set; }
        public DateTime UltimaAtividade { get; private set; } = DateTime.UtcNow;
        public event Action<Exception> Erro;

        public LacoPrincipal()
        {
            Thread = new Thread(Rodar) { IsBackground = true, Name = "UI" };
            Thread.Start();
        }

        void Rodar()
        {
            SetSynchronizationContext(this);
            foreach (var (cb, st) in _fila.GetConsumingEnumerable())
            {
                Ocupado = true;
                try { cb(st); }
                catch (Exception e) { Erro?.Invoke(e); }
                try { AposCadaItem?.Invoke(); }
                catch (Exception e) { Erro?.Invoke(e); }
                UltimaAtividade = DateTime.UtcNow;
                Ocupado = _fila.Count > 0;
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Ocupado = true;
            // a phone switched off (Parar) drops what the app's pending work still posts
            try { _fila.Add((d, state)); }
            catch (InvalidOperationException) when (_fila.IsAddingCompleted) { }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) { d(state); return; }
            using (var feito = new ManualResetEventSlim())
            {
                Exception erro = null;
                Post(_ => { try { d(state); } catch (Exception e) { erro = e; } finally { feito.Set(); } }, null);
                feito.Wait();
                if (erro != null) throw new TargetInvocationException(erro);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs a function on the UI thread and waits for its result.</summary>
        public T Executar<T>(Func<T> f)
        {
            T r = default;
            Send(_ => r = f(), null);
            return r;
        }

        public void Parar() => _fila.CompleteAdding();
    }

    sealed class ServicosPlataforma : IPlatformServices
    {
        readonly LacoPrincipal _laco;
        public ServicosPlataforma(LacoPrincipal laco) { _laco = laco; }

        public bool IsInvokeRequired => Thread.CurrentThread != _laco.Thread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub, unlike Android, where the theme follows the system's dark
        /// mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => _laco.Post(_ => action(), null);
        public Ticker CreateTicker() => new TickerHost(_laco);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var c = new HttpClient())
                return new MemoryStream(await c.GetByteArrayAsync(uri).ConfigureAwait(false));
        }
        /// <summary>
        /// Throws in this stub, unlike Xamarin.Forms on Android, which gives the app its isolated
        /// storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("sem armazenamento isolado no Host");
        /// <summary>
        /// Only prints the address here; on Android the link is opened by the system's browser or
        /// handler app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => _laco.Post(__ =>
            {
                if (callback()) t.Change(interval, Timeout.InfiniteTimeSpan); else t.Dispose();
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }
        public void QuitApplication() => Telefone.Atual?.Encerrar();
        /// <summary>
        /// Every view measures 100 by 40 here whatever the constraints, unlike Android, which
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    sealed class TickerHost : Ticker
    {
        readonly LacoPrincipal _laco;
        Timer _timer;
        public TickerHost(LacoPrincipal laco) { _laco = laco; }
        protected override void EnableTimer() => _timer = new Timer(_ => _laco.Post(__ => SendSignals(), null), null, 16, 16);
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
    }

    sealed class RecursosSistema : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here, unlike Android, whose provider supplies the Device.Styles
        /// entries such as TitleStyle.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
