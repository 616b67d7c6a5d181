/*
 * Lists the open tickets (TAB_ENTRADA) and acts on them. LoadCarrosCommand fetches them all,
 * stores the result in PatioList and PATIO_TEMP, and sets TITULO from the count. SearchText then
 * narrows PatioList by plate, starting from PATIO_TEMP. Choosing an item pushes its detail page.
 * The row commands send a WhatsApp message, reprint the entry ticket after logging an occurrence
 * and loading its services, or delete the ticket behind an optional password check and reload.
 * IsBusy gates the load and back-to-home and is set by each long action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services.EntradaServicos;
using aldeVio.Utils;
using aldeVio.Views.Saida;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.OpenWhatsApp;

namespace aldeVio.ViewModels.ConsultaPatio
{
    public class ConsultaPatioViewModel : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public IEntradaServicoRepository _entradaServicosRepository;
        /// <summary>
        /// Holds the services of one ticket, filled just before a reprint and handed to the printer
        /// with that ticket.
        /// </summary>
        private List<TAB_ENTRADA_SERVICOS> _entradaservicoList;
        private List<TAB_ENTRADA> _patioList;
        public Services.Entrada.IEntradaRepository _entradaRepository;
        private TAB_ENTRADA _selectedCarroItem;
        private string _searchText;
        /// <summary>
        /// The unfiltered list from the last load. It starts as the same reference as PatioList,
        /// and because filtering assigns new lists to PatioList, this one stays complete.
        /// </summary>
        List<TAB_ENTRADA> PATIO_TEMP;
        private string _titulo;

        /// <summary>
        /// Only wires the commands and sets the default title; nothing is loaded until
        /// LoadCarrosCommand runs.
        /// </summary>
        public ConsultaPatioViewModel(INavigation navigation)
        {
            _navigation = navigation;

            _entradaRepository = new Services.Entrada.EntradaRepository();
            _entradaServicosRepository = new EntradaServicoRepository();

            BACKTOHOME = new Command(() => VoltarInicio());

            LoadCarrosCommand = new Command(async () => await ExecuteLoadCupomCommandAsync().ConfigureAwait(true));

            TITULO = "Cupons em Aberto";
        }

        void VoltarInicio()
        {
            // Leaving is ignored while a load, reprint or delete holds IsBusy.
            if (IsBusy == false)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        /// <summary>
        /// Reloads every open ticket and rebuilds the title; the delete command also calls it
        /// afterwards.
        /// </summary>
        async Task ExecuteLoadCupomCommandAsync()
        {
            // Connectivity is checked before the busy check. Without internet access the page is
            // popped after the alert, whatever else is running.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK").ConfigureAwait(true);
                await _navigation.PopAsync();
                return;
            }

            try
            {
                // This return still passes through the finally, so IsBusy and LoadingMessage are
                // cleared.
                if (IsBusy)
                {
                    return;
                }

                LoadingMessage = "Carregando...";

                IsBusy = true;

                await Task.Delay(App.DelayIsBusy);

                var x = await _entradaRepository.GetAllEntrada().ConfigureAwait(true);

                // PatioList and PATIO_TEMP point to the same fetched list, which becomes the
                // source for later searches; any text already in SearchText is not reapplied.
                PatioList = x;

                PATIO_TEMP = PatioList;

                // The title shows the count, singular for one: 1 gives "1 Cupom em Aberto" and 3
                // gives "3 Cupons em Aberto". An empty list restores the default title.
                if (PATIO_TEMP.Count > 0)
                {

                    if (PATIO_TEMP.Count == 1)
                    {
                        TITULO = PATIO_TEMP.Count.ToString() + " Cupom em Aberto";
                    }
                    else
                    {
                        TITULO = PATIO_TEMP.Count.ToString() + " Cupons em Aberto";
                    }



                }
                else
                {
                    TITULO = "Cupons em Aberto";
                }

            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!! ", "ExecuteLoadCupons", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }

        }

        /// <summary>
        /// Pushes the detail page for the chosen ticket; the SelectedCarroItem setter calls it
        /// without awaiting.
        /// </summary>
        async Task ShowPatioDetails(TAB_ENTRADA carro)
        {
            await _navigation.PushAsync(new DetalheSaidaView(carro)).ConfigureAwait(true);            
        }

        public List<TAB_ENTRADA_SERVICOS> EntradaServicosList
        {
            get => _entradaservicoList;

            set
            {
                _entradaservicoList = value;
                NotifyPropertyChanged("EntradaServicosList");
            }
        }

        public List<TAB_ENTRADA> PatioList
        {
            get => _patioList;

            set
            {
                _patioList = value;
                NotifyPropertyChanged("PatioList");
            }
        }

        public TAB_ENTRADA SelectedCarroItem
        {
            get
            {
                return _selectedCarroItem;
            }

            set
            {
                // Null is ignored, so clearing the selection keeps the previous item and navigates
                // nowhere. Any non-null value that is assigned opens the detail page.
                if (value != null)
                {
                    _selectedCarroItem = value;

                    NotifyPropertyChanged("SelectedCarroItem");

                    ShowPatioDetails(_selectedCarroItem);

                }
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The filter runs before the change is raised, so PatioList has already been
                // replaced when SearchText is reported.
                _searchText = value;
                SearchUserText(_searchText);
                NotifyPropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Filters by plate, ignoring case and surrounding spaces, e.g. "abc" matches "ABC1D23". An
        /// empty phrase restores the full list. Nothing is filtered until PATIO_TEMP is loaded, and
        /// text and each PLACA must be non-null.
        /// </summary>
        public void SearchUserText(string text)
        {
            if (PATIO_TEMP == null)
            {
                return;
            }

            var searchPhrase = text.ToLower().Trim();

            if (searchPhrase.Length > 0)
            {
                PatioList = PATIO_TEMP.Where(x => x.PLACA.ToLower().Contains(searchPhrase)).ToList();

                return;

            }
            else
            {
                // An empty phrase puts back the PATIO_TEMP reference itself, not a copy.
                PatioList = PATIO_TEMP;
            }
        }

        /// <summary>
        /// Set by the constructor and after each load to reflect the number of tickets fetched, not
        /// the number shown by the current filter.
        /// </summary>
        public string TITULO
        {
            get { return _titulo; }
            set
            {
                _titulo = value;
                NotifyPropertyChanged("TITULO");
            }
        }

        private string loadingMessage;

        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
        }

        private bool isbusy;

        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        public ICommand LoadCarrosCommand { get; private set; }

        public ICommand BACKTOHOME { get; private set; }

        /// <summary>
        /// A new Command is built on each read of this property; its parameter is expected to be
        /// the row's TAB_ENTRADA.
        /// </summary>
        public ICommand WhatsAppCommand
        {
            get
            {
                return new Command<object>(async (e) =>
                {
                    try
                    {

                        TAB_ENTRADA y = e as TAB_ENTRADA;

                        var placa = y.PLACA;

                        // A ticket with an empty or null CPF_CNPJ_CLIENTE is treated as having no
                        // registered client. Otherwise the phone number is taken from the digits
                        // of TAG_RF.
                        if (y.CPF_CNPJ_CLIENTE != null && y.CPF_CNPJ_CLIENTE != string.Empty)
                        {
                            string numeros = formatar_string.retira_so_numericos(y.TAG_RF);

                            if (!string.IsNullOrEmpty(numeros))
                            {
                                // The message text comes from this setting and falls back to a
                                // fixed text when it is null or empty.
                                var x = App.CLIENTERPS.TOKEN_TECNOSPEED;

                                if (x == null || x == String.Empty)
                                {
                                    x = "Serviço Concluido";
                                }

                                // The digits are given a +55 prefix before Chat.Open. Any
                                // exception here, including one when e is not a TAB_ENTRADA, ends
                                // in the single catch alert.
                                Chat.Open("+55" + numeros, x);
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Ops !", "Esse cliente não tem telefone cadastrado.", "OK").ConfigureAwait(true);
                            }

                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Ops !", "Esse cliente não tem cadastro.", "OK").ConfigureAwait(true);
                        }

                    }
                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Sem WhatsApp Instalado, ou cliente não cadastrado.", "OK").ConfigureAwait(true);
                    }
                });
            }
        }

        public ICommand PerdeuCupomCommand
        {
            get
            {
                return new Command<object>(async (e) =>
                {
                    try
                    {

                        // Checked before the item is read, so with no printer configured the
                        // command stops at once and the finally clears busy state that was never
                        // set.
                        if (App.USA_IMPRESSORA == false)
                        {
                            await Application.Current.MainPage.DisplayAlert("Perda de Cupom", "Impressora não programada", "Ok").ConfigureAwait(true);
                            return;

                        }

                        TAB_ENTRADA item = e as TAB_ENTRADA;

                        bool answer = await Application.Current.MainPage.DisplayAlert("Perda de Cupom", "Imprime novamente cupom de: " + item.PLACA.ToString() + " ?", "Sim", "Não").ConfigureAwait(true);

                        if (answer == true)
                        {
                            // IsBusy is set only after the user confirms, so answering No leaves
                            // the list untouched.
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";

                            await Task.Delay(App.DelayIsBusy);

                            // Occurrence code 29 is logged with value 0 before the services are
                            // read. If the load below fails, the occurrence is already recorded
                            // and nothing is printed.
                            var retorno = await GravaOcorrencia.Grava_Ocorrencia(29, 0);

                            // Awaited before printing, so Imprime_Entrada receives the services
                            // loaded for this item.Id.
                            await ExecuteLoadServicosLancadosCommandAsync(item.Id).ConfigureAwait(true);

                            // IMPRIME CUPOM...

                            ImprimeRecibo IMP = new ImprimeRecibo();

                            await IMP.Imprime_Entrada(item, EntradaServicosList).ConfigureAwait(true);

                        }

                    }
                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "PerdaCupom", "OK").ConfigureAwait(true);
                    }
                    finally
                    {
                        LoadingMessage = string.Empty;
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Fetches the services posted to one ticket. On failure it shows an alert and rethrows,
        /// so the caller does not print a receipt with the previous list.
        /// </summary>
        async Task ExecuteLoadServicosLancadosCommandAsync(string ID)
        {
            try
            {
                List<TAB_ENTRADA_SERVICOS> x = await _entradaServicosRepository.GetEntradaServico(ID).ConfigureAwait(true);

                EntradaServicosList = x;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "CaregarServicos", "OK").ConfigureAwait(true);
                throw;
            }
        }

        /// <summary>
        /// A fresh Command is built on each read; it takes the row's TAB_ENTRADA and asks for
        /// confirmation before anything else.
        /// </summary>
        public ICommand DeleteCarroCommand
        {
            get
            {
                return new Command<object>(async (e) =>
                {
                    try
                    {

                        TAB_ENTRADA item = e as TAB_ENTRADA;

                        bool answer = await Application.Current.MainPage.DisplayAlert("Excluir Cupom", "Excluir este Cupom: " + item.PLACA.ToString() + " ?", "Sim", "Cancelar").ConfigureAwait(true);

                        if (answer == true)
                        {

                            // A non-zero SENHA_TECLA_EXCLUI requires a password: 1 accepts any of
                            // the six supervisor passwords or the master password, and 2 accepts
                            // only the master. Any other non-zero value shows a prompt with an
                            // empty title and then returns at the default case without deleting.
                            if (App.SENHAS.SENHA_TECLA_EXCLUI != 0)
                            {
                                string MENSAGEM = string.Empty;

                                switch (App.SENHAS.SENHA_TECLA_EXCLUI)
                                {
                                    case 1:
                                        MENSAGEM = "Digite a Senha de Supervisor";
                                        break;
                                    case 2:
                                        MENSAGEM = "Digite a Senha Mestre";
                                        break;

                                    default:
                                        break;
                                }

                                string result = await new InputAlertDialogService().OpenCancellableTextInputAlertDialog(MENSAGEM, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                                // A null result ends the command without deleting; the finally
                                // runs, but no busy state has been set yet.
                                if (result != null)
                                {
                                    bool OK = false;

                                    switch (App.SENHAS.SENHA_TECLA_EXCLUI)
                                    {
                                        case 1:
                                            if (result == App.SENHAS.SENHA_SUPERVISOR_1
                                                || result == App.SENHAS.SENHA_SUPERVISOR_2
                                                || result == App.SENHAS.SENHA_SUPERVISOR_3
                                                || result == App.SENHAS.SENHA_SUPERVISOR_4
                                                || result == App.SENHAS.SENHA_SUPERVISOR_5
                                                || result == App.SENHAS.SENHA_SUPERVISOR_6
                                                || result == App.SENHAS.SENHA_MESTRE)
                                            {
                                                OK = true;
                                            }

                                            break;
                                        case 2:
                                            if (result == App.SENHAS.SENHA_MESTRE)
                                            {
                                                OK = true;
                                            }
                                            break;

                                        default:
                                            return;
                                    }

                                    // A wrong password shows an alert and stops before any
                                    // deletion.
                                    if (OK == false)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                                        return;
                                    }


                                }
                                else
                                {
                                    return;
                                }

                            }

                            LoadingMessage = "Apagando...";

                            IsBusy = true;

                            await Task.Delay(App.DelayIsBusy);

                            bool answer2 = await _entradaRepository.DeleteEntrada(item).ConfigureAwait(true);

                            // TOTAL_SERVICO is read from the in-memory item, so it is still
                            // available after the record is removed. Code 9 is logged with this
                            // value only when DeleteEntrada returns true.
                            var VALOR_desconto = item.TOTAL_SERVICO;

                            if (answer2 == true)
                            {
                                var retorno = await GravaOcorrencia.Grava_Ocorrencia(9, VALOR_desconto);

                                // imprime comprovante de exclusão...

                                if (App.USA_IMPRESSORA == true)
                                {

                                    // The receipt offer appears only when a printer is configured.
                                    // IsBusy is already true, and setting it again here only
                                    // changes the message.
                                    bool answer3 = await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja imprimir o Recibo ?", "Sim", "Não").ConfigureAwait(true);

                                    if (answer3 == true)
                                    {
                                        IsBusy = true;
                                        LoadingMessage = "Imprimindo...";

                                        await Task.Delay(App.DelayIsBusy);

                                        ImprimeRecibo IMP = new ImprimeRecibo();

                                        await IMP.Imprime_Recibo_Carro_Excluido(item).ConfigureAwait(true);

                                    }
                                }



                            }
                            // Busy must be cleared before the reload, because
                            // ExecuteLoadCupomCommandAsync returns at once while IsBusy is true
                            // and the list would not refresh.
                            LoadingMessage = string.Empty;
                            IsBusy = false;

                            // The reload runs whether or not DeleteEntrada succeeded, and it can
                            // pop the page if there is no internet.
                            await ExecuteLoadCupomCommandAsync().ConfigureAwait(true);
                        }

                    }
                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "DeleteCupom", "OK").ConfigureAwait(true);
                    }
                    finally
                    {
                        // Runs on every exit path, including the password returns and the default
                        // case, so no busy state set by this command stays behind.
                        LoadingMessage = string.Empty;
                        IsBusy = false;
                    }
                });
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter passes its property name explicitly, so CallerMemberName is not relied on
        /// here.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
