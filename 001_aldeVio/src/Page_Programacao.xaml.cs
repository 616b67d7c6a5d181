/*
 * Builds a menu of numbered program options for a settings page and routes taps on those options
 * to other pages. The constructor fills the menu from the state held in App.AUTORIZADO,
 * App.PARAMETROS and App.SENHAS, so unlicensed installs see a reduced menu. OnItemSelected checks
 * for internet first and then switches on the tapped item's CODIGO. Several codes first require
 * the master password before navigating. OnAppearing and OnDisappearing subscribe and unsubscribe
 * a connectivity handler that shows or hides the OfflineStack banner while the page is visible.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services;
using aldeVio.Services.Autorizado;
using aldeVio.Utils;
using aldeVio.ViewModels.Programacao;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace aldeVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_Programacao : ContentPage
    {
        /// <summary>
        /// Backing collection for lista_programas. Its insertion order is the order the rows appear
        /// on screen, and it is filled only once, in the constructor.
        /// </summary>
        ObservableCollection<Code_Progs> list = new ObservableCollection<Code_Progs>();
        /// <summary>
        /// One menu row. CODIGO is the key that OnItemSelected switches on, so each code added in
        /// the constructor needs a matching case there to do anything when tapped.
        /// </summary>
        public class Code_Progs
        {
            public int CODIGO { get; set; }
            public string DESCRICAO { get; set; }
            /// <summary>
            /// Colors are held as color-name strings such as "Red" or "Blue" rather than Color
            /// values.
            /// </summary>
            public string TextColorCodigo { get; set; }
            public string TextColorDescricao { get; set; }
        }
        /// <summary>
        /// Builds the menu from the licensing and parameter state that already exists when the page
        /// is constructed; later changes to that state are not reflected until a new page is
        /// created.
        /// </summary>
        public Page_Programacao()
        {
            InitializeComponent();

            // The view model gets this page's Navigation so it can push pages on the same stack.
            BindingContext = new ProgramacaoViewModel(this.Navigation);
            // An inactive authorization gets only the user-registration and licensing rows, plus
            // the client-management row for resellers. For example, with ATIVO false and
            // SOU_REVENDA true, the list is 11, 12, 91. The early return skips the full menu
            // below.
            if (App.AUTORIZADO.ATIVO == false)
            {
                list.Add(new Code_Progs { CODIGO = 11, DESCRICAO = "Cadastra Usuário NFSe/RPS deste Programa", TextColorCodigo = "Red", TextColorDescricao = "Green" });
                list.Add(new Code_Progs { CODIGO = 12, DESCRICAO = "Ver detalhes do LICENCIAMENTO", TextColorCodigo = "Red", TextColorDescricao = "Green" });

                if (App.AUTORIZADO.SOU_REVENDA == true)
                {
                    list.Add(new Code_Progs { CODIGO = 91, DESCRICAO = "Gerenciar meus Clientes", TextColorCodigo = "Blue", TextColorDescricao = "Blue" });
                }
                // ItemsSource must be assigned here because the return below bypasses the
                // assignment at the end of the constructor.
                lista_programas.ItemsSource = list;
                return;
            }
            #region COMENTARIO

            // Full menu for an active authorization. A case with GERA_RPS 1, a non-matching CNPJ
            // and no reseller flag yields 13 rows: 1 to 9, 10, 11, 12 and 90.
            list.Add(new Code_Progs { CODIGO = 1, DESCRICAO = "Cadastro de Serviços", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 2, DESCRICAO = "Cadastro de Clientes", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 3, DESCRICAO = "Cadastro de Convênios", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 4, DESCRICAO = "Cadastro de Cartões de Credito/Débito", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 5, DESCRICAO = "Altera Parâmetros de Operação", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 6, DESCRICAO = "Altera Todas as Mensagens", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 7, DESCRICAO = "Cadastra Senha Mestre, Supervisores e Funções", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 8, DESCRICAO = "Cadastra Operadores e Senhas", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new Code_Progs { CODIGO = 9, DESCRICAO = "Configurar Impressora", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            // The RPS series and number row appears only when GERA_RPS is exactly 1; any other
            // value hides it.
            if (App.PARAMETROS.GERA_RPS == 1)
            {
                list.Add(new Code_Progs { CODIGO = 10, DESCRICAO = "Configurar Série e Número RPS", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            }
            // Codes 11 and 12 reuse the same numbers as the inactive menu, so the same switch
            // cases serve both menus, with different descriptions.
            list.Add(new Code_Progs { CODIGO = 11, DESCRICAO = "Cadastro do Usuário deste Programa", TextColorCodigo = "Red", TextColorDescricao = "Green" });
            list.Add(new Code_Progs { CODIGO = 12, DESCRICAO = "Ver detalhes do LICENCIAMENTO (validade da licença)", TextColorCodigo = "Red", TextColorDescricao = "Green" });
            list.Add(new Code_Progs { CODIGO = 90, DESCRICAO = "Testar Impressora", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            // The payment row is added only when DESBLOQUEADO_PELO_CNPJ equals this exact string.
            // Case 99 repeats the same check before acting.
            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "12345678000100")
            {
                list.Add(new Code_Progs { CODIGO = 99, DESCRICAO = "Pagar Mensalidade", TextColorCodigo = "Purple", TextColorDescricao = "Black" });
            }
            if (App.AUTORIZADO.SOU_REVENDA == true)
            {
                list.Add(new Code_Progs { CODIGO = 91, DESCRICAO = "Gerenciar meus Clientes", TextColorCodigo = "Blue", TextColorDescricao = "Blue" });
            }
            // Reached only for an active authorization; the inactive path assigned ItemsSource
            // before returning.
            lista_programas.ItemsSource = list;
            #endregion
        }

        /// <summary>
        /// Tap handler for the list. It awaits dialogs and navigation in sequence, and each awaited
        /// call resumes on the captured UI context so the alerts and pushes that follow stay on the
        /// main thread.
        /// </summary>
        private async void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Every option, including the purely local ones, is blocked without internet access as
            // reported by Xamarin.Essentials. After the alert is dismissed, BackToHome.VoltarNome
            // is called with this page's Navigation and nothing else runs.
            if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK").ConfigureAwait(true);
                BackToHome.VoltarNome(Navigation);
                return;
            }
            // A new dialog service is created on every tap; it is used only by the password-gated
            // cases.
            IInputAlertDialogService _inputAlertDialogService = new InputAlertDialogService();

            var iDetalhe = sender as ListView;
            // The row is read from the sender ListView's SelectedItem rather than from e.Item, so
            // the cast through ListView decides which Code_Progs is handled.
            var item = iDetalhe?.SelectedItem as Code_Progs;
            // RESP holds the typed password, or null when the dialog is cancelled. DIG_PADRAO is
            // text appended to the prompt.
            string RESP = "";
            string DIG_PADRAO = "";
            // Codes with no case fall through the switch with no effect, because there is no
            // default branch.
            switch (item.CODIGO)
            {
                // The CNPJ check is repeated here, so tapping code 99 does nothing unless the same
                // condition that added the row still holds.
                case 99:
                    if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "12345678000100")
                    {
                        // Disposing the loading dialog at the end of the using block hides it, so
                        // the overlay covers only the page construction and the modal push.
                        // GRATUITO equal to 0 chooses the first payment view; any other value
                        // chooses the transparent one.
                        using (Acr.UserDialogs.IProgressDialog loading = Acr.UserDialogs.UserDialogs.Instance.Loading("", null, null, true, Acr.UserDialogs.MaskType.Black))
                        {
                            if (App.AUTORIZADO.GRATUITO == 0)
                            {
                                await Navigation.PushModalAsync(new Views.PagamentoOnLineView.PagamentoOnLineView());
                            }
                            else
                            {
                                await Navigation.PushModalAsync(new Views.PagamentoOnLineTransparente.PagamentoOnLineViewTransparente());
                            }
                        }
                    }
                    break;


                case 91:
                    DIG_PADRAO = "";
                    // DIG_PADRAO becomes the fixed literal only while the stored master password
                    // equals that literal; otherwise the prompt shows nothing extra.
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    // A null RESP means the dialog was cancelled, so nothing happens and no error
                    // alert is shown.
                    if (RESP != null)
                    {
                        // The typed text must equal SENHA_MESTRE exactly, using ordinal,
                        // case-sensitive string equality. Any mismatch shows "Senha INVÁLIDA" and
                        // stays on this page.
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            using (Acr.UserDialogs.IProgressDialog loading = Acr.UserDialogs.UserDialogs.Instance.Loading("", null, null, true, Acr.UserDialogs.MaskType.Black))
                            {
                                await Navigation.PushAsync(new aldeVio.Views.MeusClientes.ListaMeusClientesView()).ConfigureAwait(true);
                            }
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;



                // The same loading overlay pattern is used here as in case 99: it is visible only
                // while the printer page is created and pushed.
                case 90: // Testar Impressora
                    using (Acr.UserDialogs.IProgressDialog loading = Acr.UserDialogs.UserDialogs.Instance.Loading("", null, null, true, Acr.UserDialogs.MaskType.Black))
                    {
                        await Navigation.PushAsync(new PrinterBT.PrintPage()).ConfigureAwait(true);
                    }
                    break;



                // Only cases 1, 2, 90, 91 and 99 wrap navigation in a loading overlay; cases 3 to
                // 9 push directly.
                case 1:
                    using (Acr.UserDialogs.IProgressDialog loading = Acr.UserDialogs.UserDialogs.Instance.Loading("", null, null, true, Acr.UserDialogs.MaskType.Black))
                    {
                        await Navigation.PushAsync(new Views.Servicos.ListaServicoView()).ConfigureAwait(true);
                    }
                    break;
                case 2:
                    using (Acr.UserDialogs.IProgressDialog loading = Acr.UserDialogs.UserDialogs.Instance.Loading("", null, null, true, Acr.UserDialogs.MaskType.Black))
                    {
                        // The list view receives 0 as its constructor argument; cases 5, 6 and 7
                        // likewise pass 0 to their detail views.
                        await Navigation.PushAsync(new Views.ClientesAvulsos.ListaClienteAvulsoView(0)).ConfigureAwait(true);
                    }
                    break;
                case 3:
                    await Navigation.PushAsync(new Views.Convenios.ListaConvenioView()).ConfigureAwait(true);
                    break;
                case 4:
                    await Navigation.PushAsync(new Views.Cartoes.CartaoList()).ConfigureAwait(true);
                    break;
                case 5:
                    await Navigation.PushAsync(new Views.Parametros.DetalheParametrosView(0)).ConfigureAwait(true);
                    break;
                case 6:
                    await Navigation.PushAsync(new Views.Mensagens.DetalheMensagemView(0)).ConfigureAwait(true);
                    break;
                // This case repeats the master-password gate used by 10, 11, 12, 20 and 91: cancel
                // does nothing, a wrong value alerts, and a match pushes the target page.
                case 7:
                    DIG_PADRAO = "";
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    if (RESP != null)
                    {
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            await Navigation.PushAsync(new Views.Senhas.DetalheSenhaView(0)).ConfigureAwait(true);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;
                case 8:
                    await Navigation.PushAsync(new Views.Oper.OperadorList()).ConfigureAwait(true);
                    break;
                case 9:
                    await Navigation.PushAsync(new PrinterBT.ConfigImpressoraView()).ConfigureAwait(true);
                    break;


                // Unlike the other gated cases, DIG_PADRAO is not cleared first here. Both
                // branches below assign it, so the result is the same.
                case 10:
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    if (RESP != null)
                    {
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            await Navigation.PushAsync(new Views.RPS.ReprogramarRPSView()).ConfigureAwait(true);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;
                // Code 11 goes to the same client RPS view whether it was added by the inactive
                // menu or the full menu.
                case 11:
                    DIG_PADRAO = "";
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    if (RESP != null)
                    {
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            await Navigation.PushAsync(new Views.ClienteRPS.DetalheClienteRPSView()).ConfigureAwait(true);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;
                // The licensing details view is gated by the master password, even though in the
                // inactive menu it is one of the only rows shown.
                case 12:
                    DIG_PADRAO = "";
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    if (RESP != null)
                    {
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            await Navigation.PushAsync(new Views.Autorizado.DetalheAutorizadoView()).ConfigureAwait(true);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;

                // Code 20 is never added to the list by the constructor.
                case 20:
                    DIG_PADRAO = "";
                    if (App.SENHAS.SENHA_MESTRE == "123456")
                    {
                        DIG_PADRAO = "123456";
                    }
                    else
                    {
                        DIG_PADRAO = "";
                    }
                    RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE para Acesso. " + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                    if (RESP != null)
                    {
                        if (RESP == App.SENHAS.SENHA_MESTRE)
                        {
                            // A second prompt follows a correct first answer. The deletion below
                            // runs whenever this prompt is not cancelled.
                            RESP = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog("Digite a SENHA MESTRE NOVAMENTE." + DIG_PADRAO,
                                                                       "Digite a Senha..", "OK", "Cancelar",
                                                                       "Ops! É necessário a SENHA MESTRE !").ConfigureAwait(true);
                            if (RESP != null)
                            {
                                // Deletes the current App.AUTORIZADO record through the repository
                                // and then clears the two stored preference keys, so the next
                                // start finds no saved serial or client document.
                                await ((Services.Autorizado.IAutorizadoRepository)new Services.Autorizado.AutorizadoRepository()).DeleteAutorizado(App.AUTORIZADO).ConfigureAwait(true);
                                Preferences.Set("SERIAL_APARELHO", string.Empty);
                                Preferences.Set("CPF_CNPJ_CLIENTE", string.Empty);
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Apagado", "Favor DESINSTALAR o App.", "OK").ConfigureAwait(true);
                                // Kills the running process right after the alert is dismissed, so
                                // no later code in this handler or page runs.
                                System.Diagnostics.Process.GetCurrentProcess().Kill();
                            }
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        }
                    }
                    break;

            }
        }
        /// <summary>
        /// The subscription is made on every appearance and removed on every disappearance, so the
        /// handler is attached only while the page is visible and is never attached twice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            // Sets the banner's initial state, because ConnectivityChanged is raised only on
            // changes and would otherwise leave the banner stale until the next change.
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here keeps the static CrossConnectivity event from holding a reference to
            // this page after it is hidden.
            CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        /// <summary>
        /// Uses Plugin.Connectivity for the banner, while OnItemSelected checks Xamarin.Essentials
        /// connectivity before acting.
        /// </summary>
        private void ConnecitvityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The visibility change is marshalled to the main thread because the event can arrive
            // off the UI thread. e.IsConnected false makes the banner visible.
            Device.BeginInvokeOnMainThread(() => { OfflineStack.IsVisible = !e.IsConnected; });
        }
    }

}
