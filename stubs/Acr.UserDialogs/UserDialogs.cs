// Stand-in for the Acr.UserDialogs package: only the members aldeVio calls.
// Prompts hand on to Xamarin.Forms' own Page.DisplayPromptAsync on the page on screen, so whatever
// answers Xamarin.Forms' dialogs answers these too. Toasts and loading texts go to standard output.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public enum InputType
    {
        Default,
        Name,
        Number,
        DecimalNumber,
        EmailAddress
    }

    public enum MaskType
    {
        Black
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        internal string Message { get; }
        internal TimeSpan Duration { get; private set; }
        internal System.Drawing.Color? BackgroundColor { get; private set; }

        public ToastPosition Position { get; set; }

        public ToastConfig SetPosition(ToastPosition position)
        {
            Position = position;
            return this;
        }

        public ToastConfig SetDuration(int millis)
        {
            Duration = TimeSpan.FromMilliseconds(millis);
            return this;
        }

        public ToastConfig SetBackgroundColor(System.Drawing.Color color)
        {
            BackgroundColor = color;
            return this;
        }
    }

    public class PromptTextChangedArgs
    {
        public string Value { get; set; }
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool IsCancellable { get; set; }
        public InputType InputType { get; set; }
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        void Toast(ToastConfig config);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType maskType);
        void ShowLoading(string title);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsoleUserDialogs();
    }

    class ConsoleUserDialogs : IUserDialogs
    {
        readonly object _lock = new object();
        ProgressDialog _loading;

        /// <summary>
        /// In this stub a toast is only a line on standard output, and its duration, position and
        /// colour are ignored; Acr.UserDialogs shows the message on screen.
        /// </summary>
        public void Toast(ToastConfig config)
        {
            Console.Out.WriteLine("[toast] " + config.Message);
        }

        // A cancelled prompt (null from Xamarin.Forms) gives Ok = false and an empty text: the callers
        // read Text without a null check (Emite_RPS_NFSE reads its Length).
        public async Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            Page page = PaginaAtual();
            string text = await page.DisplayPromptAsync(
                config.Title,
                config.Message,
                "Ok",
                config.IsCancellable ? "Cancel" : null,
                null,
                -1,
                Teclado(config.InputType)).ConfigureAwait(true);

            if (text == null)
                return new PromptResult(false, string.Empty);

            // In this stub OnTextChanged runs once, on the confirmed text; Acr.UserDialogs calls
            // it each time the text changes while the prompt is open.
            if (config.OnTextChanged != null)
            {
                var args = new PromptTextChangedArgs { Value = text };
                config.OnTextChanged(args);
                text = args.Value;
            }
            return new PromptResult(true, text);
        }

        /// <summary>
        /// In this stub the cancel action, cancel text and mask type are ignored and showing only
        /// writes a console line; Acr.UserDialogs shows a progress dialog on screen.
        /// </summary>
        public IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show, MaskType maskType)
        {
            var dialog = new ProgressDialog(this);
            if (show)
                Mostra(dialog, title);
            return dialog;
        }

        public void ShowLoading(string title)
        {
            Mostra(new ProgressDialog(this), title);
        }

        public void HideLoading()
        {
            ProgressDialog atual;
            lock (_lock)
                atual = _loading;
            if (atual != null)
                Esconde(atual);
        }

        void Mostra(ProgressDialog dialog, string title)
        {
            lock (_lock)
            {
                _loading = dialog;
                dialog.Mostrando = true;
            }
            Console.Out.WriteLine("[loading] " + title);
        }

        void Esconde(ProgressDialog dialog)
        {
            lock (_lock)
            {
                if (!dialog.Mostrando)
                    return;
                dialog.Mostrando = false;
                if (_loading == dialog)
                    _loading = null;
            }
            Console.Out.WriteLine("[loading] fim");
        }

        // The page on screen: the top of the modal stack, else the top of the navigation stack,
        // else the main page.
        static Page PaginaAtual()
        {
            Page main = Application.Current.MainPage;
            INavigation nav = main.Navigation;
            Page page = nav.ModalStack.LastOrDefault();
            if (page == null)
                page = nav.NavigationStack.LastOrDefault();
            return page ?? main;
        }

        static Keyboard Teclado(InputType inputType)
        {
            switch (inputType)
            {
                case InputType.Number:
                case InputType.DecimalNumber:
                    return Keyboard.Numeric;
                case InputType.EmailAddress:
                    return Keyboard.Email;
                case InputType.Name:
                    return Keyboard.Text;
                default:
                    return Keyboard.Default;
            }
        }

        class ProgressDialog : IProgressDialog
        {
            readonly ConsoleUserDialogs _owner;

            public ProgressDialog(ConsoleUserDialogs owner)
            {
                _owner = owner;
            }

            public bool Mostrando { get; set; }

            public void Dispose()
            {
                _owner.Esconde(this);
            }
        }
    }
}
