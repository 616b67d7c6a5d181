/*
 * Records a walk-in customer's entry with a list of chosen services, stores it, can print a
 * receipt, and then opens a follow-up page. A customer picked on a separate list page arrives
 * through the shared App.CLIENTE_AVULSO_SELECIONADO, and TeveClienteSelecionadoCommand copies it
 * into the form fields. Setting SelectedServico queues Ve_Servico_Existe: on the first service it
 * saves or updates the customer, then prompts for price and quantity and merges the line into
 * ServicosSelecionados. After every change to that collection, EntradaServicosList is refreshed as
 * a copy and Totaliza recomputes TOTAL_SERVICOS. AddEntradaCommand validates according to
 * App.PARAMETROS.CONTROLA_SERVICO, inserts the entry and its service lines, optionally prints, and
 * then navigates onward.
 */
using Acr.UserDialogs;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.Services.Clientes_Avulsos;
using aldeVio.Services.Entrada;
using aldeVio.Services.EntradaServicos;
using aldeVio.Services.Parametros;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.Views.Saida;
using MvvmHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Entrada
{
    /// <summary>
    /// Fields such as _entrada, _cliente, _navigation and the form properties are not declared
    /// here, so they come from BaseEntradaViewModel. This class fills _entrada and
    /// ServicosSelecionados and then writes both out together.
    /// </summary>
    public class DetalheEntradaViewModel : BaseEntradaViewModel
    {
        /// <summary>
        /// Used only after the entry has been inserted, to store each service line against the new
        /// entry's keys.
        /// </summary>
        IEntradaServicoRepository _entradaServicoRepository;
        /// <summary>
        /// The last catalog service picked. Ve_Servico_Existe reads it and may overwrite its
        /// VALOR_SERVICO with the price the user typed.
        /// </summary>
        private TAB_SERVICOS _selectedServico;
        public ICommand AddEntradaCommand { get; set; }
        public ICommand CarregaViewsCommand { get; set; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand LimparCommand { get; private set; }
        /// <summary>
        /// The working list of service lines. It is get-only, so the same instance stays bound to
        /// the view. Each edit is followed by copying it into EntradaServicosList and calling
        /// Totaliza, which keeps the copy and the total in step with it.
        /// </summary>
        public ObservableRangeCollection<TAB_ENTRADA_SERVICOS> ServicosSelecionados { get; } = new ObservableRangeCollection<TAB_ENTRADA_SERVICOS>();

        public ICommand ProcurarClienteCommand { get; set; }
        public ICommand TeveClienteSelecionadoCommand { get; set; }
        public ICommand ApagarItemCommand { get; set; }

        /// <summary>
        /// The item argument is captured only by ApagarItemCommand. Every other command works on
        /// state held by the view model.
        /// </summary>
        public DetalheEntradaViewModel(INavigation navigation, TAB_ENTRADA_SERVICOS item)
        {
            // If any command or repository construction throws, the alert is shown without being
            // awaited, and the resets below still run.
            try
            {
                _navigation = navigation;
                _cliente = new TAB_CLIENTES_AVULSOS();
                _entrada = new TAB_ENTRADA();
                BACKTOHOME = new Command(() => VoltarInicio());
                _entradaRepository = new EntradaRepository();
                _entradaServicoRepository = new EntradaServicoRepository();
                _servicoRepository = new ServicoRepository();
                CarregaViewsCommand = new Command(async () => await ExecuteCarregaViewsCommandAsync()); ;
                AddEntradaCommand = new Command(async () => await ExecuteAddEntradaCommandAsync()); ;
                LimparCommand = new Command(async () => await ExecuteLimparCommandAsync("TUDO")); ;
                ProcurarClienteCommand = new Command(async () => await ExecuteProcurarClienteCommandCommandAsync()); ;
                TeveClienteSelecionadoCommand = new Command(async () => await ExecuteTeveClienteSelecionadoCommandCommandAsync());
                // The lambda closes over the constructor's item, so this command always targets
                // that one line, whatever parameter the view passes.
                ApagarItemCommand = new Command(async () => await ExecuteApagarItemCommandCommandAsync(item)); ;
            }
            catch
            {
                Application.Current.MainPage.DisplayAlert("Erro !", "DetalheEntrada", "OK");
            }
            // A new screen starts with zero totals and with the customer form visible.
            TOTAL_SERVICOS = 0;
            VALOR_INFORMADO = 0;
            EsconderCadastro = false;

            // Only a value of 1 puts the screen in list mode, where services are picked from the
            // catalog. In that mode AddEntrada requires at least one line, while a value of 0
            // requires a typed total instead.
            if (App.PARAMETROS.CONTROLA_SERVICO == 1)
            {
                ControlaServico = true;
            }
            else
            {
                ControlaServico = false;
            }
            ClienteExiste = false;
            CPF_CNPJ_CLIENTE = string.Empty;
            // Clearing the shared CPF here means that TeveClienteSelecionado does nothing until
            // the list page sets a new value.
            App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ = string.Empty;
            NotifyPropertyChanged(nameof(CPF_CNPJ_CLIENTE));
            // False means the customer data is typed by hand, so Ve_Servico_Existe may insert or
            // update it. True means it came from the list and is left alone.
            CHAMEI_BUSCA_CLIENTE = false;
        }
        void VoltarInicio()
        {
            // Delegates to the shared BackToHome helper with this page's navigation stack.
            BackToHome.VoltarNome(_navigation);
        }

        /// <summary>
        /// The shared CPF is cleared before the list page opens (with argument 1), so a non-empty
        /// value on return can only have been set by that page.
        /// </summary>
        public async Task ExecuteProcurarClienteCommandCommandAsync()
        {
            App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ = string.Empty;
            await _navigation.PushAsync(new Views.ClientesAvulsos.ListaClienteAvulsoView(1));
        }
        /// <summary>
        /// Runs after the list page closes. With an empty shared CPF it skips straight to clearing
        /// the busy state.
        /// </summary>
        public async Task ExecuteTeveClienteSelecionadoCommandCommandAsync()
        {
            if (!string.IsNullOrEmpty(App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ))
            {
                IsBusy = true;
                LoadingMessage = "Aguarde...";
                // The short delay gives the busy indicator time to appear before the repository
                // call.
                await Task.Delay(App.DelayIsBusy);
                TAB_ENTRADA _ent = new TAB_ENTRADA();
                TAB_ENTRADA x = await _entradaRepository.GetEntradaCPFCNPJCLIENTE(App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ);
                // A stored entry whose CPF equals the selected one means this customer already has
                // an open account. The user is then sent home instead of starting a second entry.
                if (x.CPF_CNPJ_CLIENTE == App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ)
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso !!", "Este Cliente já possui uma Conta em Aberto, use o botão 'Em Aberto' para alterar serviços.", "OK");
                    BackToHome.VoltarNome(_navigation);
                    return;
                }

                if (!string.IsNullOrEmpty(App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ))
                {
                    // Marks the customer as list-sourced, so Ve_Servico_Existe will neither insert
                    // nor update it.
                    CHAMEI_BUSCA_CLIENTE = true;
                    // Eleven characters select the personal-document mask. Any other length, such
                    // as a 14-digit company number, gets the longer company mask.
                    if (App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ.Length == 11)
                    {
                        CPF_CNPJ_CLIENTE = formatar_string.Formatar(App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ, "###.###.###-##");
                    }
                    else
                    {
                        CPF_CNPJ_CLIENTE = formatar_string.Formatar(App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ, "##.###.###/####-##");
                    }

                    // Copies the rest of the selected customer into the bound form fields,
                    // overwriting anything typed before.
                    NOME = App.CLIENTE_AVULSO_SELECIONADO.NOME;
                    CEP = App.CLIENTE_AVULSO_SELECIONADO.CEP;
                    TELEFOME = App.CLIENTE_AVULSO_SELECIONADO.TELEFOME;
                    RUA = App.CLIENTE_AVULSO_SELECIONADO.RUA;
                    NUMERO = App.CLIENTE_AVULSO_SELECIONADO.NUMERO;
                    COMPLEMENTO = App.CLIENTE_AVULSO_SELECIONADO.COMPLEMENTO;
                }
            }
            // Reached on both paths, including when no customer was selected and IsBusy was never
            // set.
            IsBusy = false;
            LoadingMessage = string.Empty;
        }

        /// <summary>
        /// QUEM equal to "TUDO" also clears CPF_CNPJ_CLIENTE. Any other value, such as "MENOS_NOME"
        /// from ConfirmaCliente, keeps it. NOME is cleared in both cases.
        /// </summary>
        public async Task ExecuteLimparCommandAsync(string QUEM)
        {
            CHAMEI_BUSCA_CLIENTE = false;
            ClienteExiste = false;
            TOTAL_SERVICOS = 0;
            VALOR_INFORMADO = 0;
            if (QUEM == "TUDO")
            {
                CPF_CNPJ_CLIENTE = string.Empty;
            }
            CPF_CNPJ = string.Empty;
            NOME = string.Empty;
            RUA = string.Empty;
            NUMERO = string.Empty;
            COMPLEMENTO = string.Empty;
            CEP = string.Empty;
            TELEFOME = string.Empty;
            // If EntradaServicosList is null, the exception is swallowed and ServicosSelecionados
            // is left uncleared.
            try
            {
                EntradaServicosList.Clear();
                ServicosSelecionados.Clear();
            }
            catch
            {

            }
            // Shows the customer form again so a new customer can be entered.
            EsconderCadastro = false;

        }
        /// <summary>
        /// Loads the service catalog when the view appears. With TEM_INTERNET equal to 0, it warns
        /// the user and pops the page instead.
        /// </summary>
        public async Task ExecuteCarregaViewsCommandAsync()
        {

            if (TEM_INTERNET == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK");
                await _navigation.PopAsync();
                return;
            }
            await ExecuteLoadServicoCommandAsync();
        }
        /// <summary>
        /// Validation, insert of the entry, insert of its lines, optional printing and navigation
        /// all happen here, in that order.
        /// </summary>
        private async Task ExecuteAddEntradaCommandAsync()
        {
            // These checks run before the IsBusy guard, so the toasts can show even while another
            // operation is running.
            if (ServicosSelecionados.Count == 0 && App.PARAMETROS.CONTROLA_SERVICO == 1)
            {
                ToastConfig toastConfig = new ToastConfig("Lançar pelo menos UM SERVIÇO");
                toastConfig.Position = ToastPosition.Top;
                toastConfig.SetDuration(2500);
                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                UserDialogs.Instance.Toast(toastConfig);
                return;
            }
            if (VALOR_INFORMADO == 0 && App.PARAMETROS.CONTROLA_SERVICO == 0)
            {
                ToastConfig toastConfig = new ToastConfig("Valor dos Serviços deve ser Informado");
                toastConfig.Position = ToastPosition.Top;
                toastConfig.SetDuration(2500);
                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                UserDialogs.Instance.Toast(toastConfig);
                return;
            }
            // In typed-total mode the typed value becomes the total. For example, VALOR_INFORMADO
            // 50 makes TOTAL_SERVICOS 50.
            if (VALOR_INFORMADO > 0 && App.PARAMETROS.CONTROLA_SERVICO == 0)
            {
                TOTAL_SERVICOS = VALOR_INFORMADO;
            }
            // Prevents a second tap from inserting the same entry twice while the first insert is
            // in progress.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                LoadingMessage = "Aguarde...";
                await Task.Delay(App.DelayIsBusy);
                // _ent refers to the same object as _entrada, so the sequence number lands on
                // _entrada. The alias is then dropped.
                TAB_ENTRADA _ent = _entrada;
                _ent.SEQUENCIAL_ENTRADA = await Pega_Sequencial.Pega_SEQUENCIAL(true).ConfigureAwait(true);
                _ent = null;
                LoadingMessage = "Armazenando...";
                await Task.Delay(80).ConfigureAwait(true);
                EntradaRepository rpEntrada = new EntradaRepository();
                _entrada.TOTAL_SERVICO = TOTAL_SERVICOS;
                // NOME is written into PLACA and the customer phone into TAG_RF. CPF_CNPJ_CLIENTE
                // is stored as shown in the form, which carries the mask when it was filled from
                // the list.
                _entrada.PLACA = NOME;
                _entrada.CPF_CNPJ_CLIENTE = CPF_CNPJ_CLIENTE;
                _entrada.DATA_ENTRADA = DateTime.Now;
                _entrada.DATA_HORA_VALIDADO = DateTime.Now;
                _entrada.ENTROU_COMO = 3;
                _entrada.TAG_RF = _cliente.TELEFOME;
                // A returned entry with a non-null IDENTIFICADOR counts as stored. A null return
                // makes the property access throw, and the outer catch then shows its alert.
                TAB_ENTRADA retorno = await rpEntrada.InsertEntrada(_entrada).ConfigureAwait(true);
                TAB_ENTRADA newEntr = retorno;
                if (newEntr.IDENTIFICADOR != null)
                {
                    if (EntradaServicosList != null)
                    {
                        if (EntradaServicosList.Count > 0)
                        {
                            try
                            {
                                // One instance is refilled on each pass with the new entry's keys
                                // and the line's values. Its Id is set to null before every
                                // insert.
                                TAB_ENTRADA_SERVICOS _it = new TAB_ENTRADA_SERVICOS();
                                foreach (var item in EntradaServicosList)
                                {
                                    _it.ID_TAB_ENTRADA = newEntr.Id;
                                    _it.IDENTIFICADOR = newEntr.IDENTIFICADOR;
                                    _it.NUMERO_LOJA = newEntr.NUMERO_LOJA;
                                    _it.SEQ_ENTRADA =newEntr.SEQUENCIAL_ENTRADA;
                                    _it.CODIGO_SERVICO = item.CODIGO_SERVICO;
                                    _it.DESCRICAO_SERVICO = item.DESCRICAO_SERVICO;
                                    _it.QTE_SERVICO = item.QTE_SERVICO;
                                    _it.VALOR_SERVICO = item.VALOR_SERVICO;
                                    _it.TOTAL_SERVICO = item.TOTAL_SERVICO;
                                    _it.Id = null;
                                    var retorno2 = await _entradaServicoRepository.InsertEntradaServico(_it).ConfigureAwait(true);


                                    // A null result is treated as a cloud failure and stops the
                                    // loop, so the remaining lines are not sent. Printing and
                                    // navigation still follow.
                                    if (retorno2 == null)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Erro Nuvem !", "Erro ao acessar nuvem", "OK").ConfigureAwait(true);
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                // An exception during the line inserts shows the same alert, and
                                // the method then carries on to printing.
                                await Application.Current.MainPage.DisplayAlert("Erro Nuvem !", "Erro ao acessar nuvem", "OK").ConfigureAwait(true);
                            }
                        }
                    }

                    // Printing happens only when App.USA_IMPRESSORA is set. When PERGUNTA_IMPRIME
                    // is 1 the user is asked first; otherwise resultado stays true and the receipt
                    // prints without asking.
                    if (App.USA_IMPRESSORA)
                    {
                         bool resultado = true;
                        if (App.PARAMETROS.PERGUNTA_IMPRIME == 1)
                        {
                            resultado = await Application.Current.MainPage.DisplayAlert("Cupom", "Deseja imprimir o Cupom de lançamentos ?", "Sim", "Não").ConfigureAwait(true);
                        }
                        if (resultado)
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);

                            // Imprime_Entrada reports success as a bool. A first failure allows
                            // one retry. A second failure pops the page and returns, so the entry
                            // stays stored but neither follow-up page opens.
                            ImprimeRecibo _imp = new ImprimeRecibo();
                            bool id = await _imp.Imprime_Entrada(newEntr, EntradaServicosList).ConfigureAwait(true);
                            IsBusy = false;
                            LoadingMessage = string.Empty;
                            if (!id)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora está LIGADA ou se foi Programada !!!!", "OK").ConfigureAwait(true);
                                resultado = await Application.Current.MainPage.DisplayAlert("Cupom", "Deseja tentar de Novo ?", "Sim", "Não").ConfigureAwait(true);
                                if (resultado)
                                {
                                    IsBusy = true;
                                    LoadingMessage = "Imprimindo...";
                                    await Task.Delay(App.DelayIsBusy);
                                    var id2 = await _imp.Imprime_Entrada(newEntr, EntradaServicosList).ConfigureAwait(true);
                                    if (id2)
                                    {   
                                        // After a successful retry, a second copy is offered only
                                        // when EMITE_2_ENTRADAS is 1, again asking first if
                                        // PERGUNTA_IMPRIME is 1.
                                        if (App.PARAMETROS.EMITE_2_ENTRADAS == 1)
                                        {
                                            resultado = true;
                                            if (App.PARAMETROS.PERGUNTA_IMPRIME == 1)
                                            {
                                                resultado = await Application.Current.MainPage.DisplayAlert("Cupom", "Deseja o Segundo Cupom de lançamentos ?", "Sim", "Não").ConfigureAwait(true);
                                            }
                                            if (resultado)
                                            {
                                                IsBusy = true;
                                                LoadingMessage = "Imprimindo...";
                                                await Task.Delay(App.DelayIsBusy);
                                                await _imp.Imprime_Entrada(newEntr, EntradaServicosList).ConfigureAwait(true);
                                            }
                                        }
                                    }
                                    else 
                                    { 
                                        await Application.Current.MainPage.DisplayAlert("Erro de novo !!", "Verificar se Impressora está LIGADA ou se foi Programada. Para obter cupom, LIGUE/CONFIGURE a impressora, exclua o carro e faça nova entrada !!!!", "OK").ConfigureAwait(true);
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }

                                }
                            }
                            else
                            {
                                // The same second-copy logic, for when the first print succeeded.
                                if (App.PARAMETROS.EMITE_2_ENTRADAS == 1)
                                {
                                    resultado = true;
                                    if (App.PARAMETROS.PERGUNTA_IMPRIME == 1)
                                    {
                                        resultado = await Application.Current.MainPage.DisplayAlert("Cupom", "Deseja o Segundo Cupom de lançamentos ?", "Sim", "Não").ConfigureAwait(true);
                                    }
                                    if (resultado)
                                    {
                                        IsBusy = true;
                                        LoadingMessage = "Imprimindo...";
                                        await Task.Delay(App.DelayIsBusy);
                                        await _imp.Imprime_Entrada(newEntr, EntradaServicosList).ConfigureAwait(true);
                                    }
                                }
                            }
                        }
                    }
                    // Clears the busy state here as well, because the printing branches set it
                    // again.
                    IsBusy = false;
                    LoadingMessage = string.Empty;


                    // TOTAL_CONTA is set only on the in-memory _entrada, after the insert has
                    // already run.
                    _entrada.TOTAL_CONTA = TOTAL_SERVICOS;
                    // In list mode the stored entry goes to the exit detail page. Otherwise its
                    // TOTAL_SERVICO is set to the typed total and the payment page opens.
                    if (ControlaServico)
                    {
                        await _navigation.PushAsync(new DetalheSaidaView(newEntr));
                    }
                    else
                    {
                        newEntr.TOTAL_SERVICO = TOTAL_SERVICOS;
                        await _navigation.PushAsync(new Views.Recebimento.RecebimentoView(newEntr, null));
                    }
                }
                else
                {
                    // Without an identifier the entry counts as not stored, and the page stays
                    // open with no message.
                    newEntr = null;

                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                // The exception text is discarded, and only a generic alert is shown.
                await Application.Current.MainPage.DisplayAlert("Erro !", "ExecuteAddEntrada", "OK");
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        /// <summary>
        /// Skipped while IsBusy is set, so a call made during another operation keeps the old
        /// catalog. Errors are swallowed and leave NomesServicosList unchanged.
        /// </summary>
        private async Task ExecuteLoadServicoCommandAsync()
        {
            if (IsBusy) return;
            try
            {
                LoadingMessage = "Carregando Serviços...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                List<TAB_SERVICOS> retorno = await _servicoRepository.GetAllServico().ConfigureAwait(true);
                // Replaces the whole catalog list with fresh objects from the repository.
                NomesServicosList = retorno;

            }
            catch
            {

            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        private readonly static HttpClient client = new HttpClient();
        /// <summary>
        /// A null value is ignored, so clearing the selection in the view triggers nothing. Setting
        /// a service again, even the same one, queues another run and so may add or merge a line.
        /// </summary>
        public TAB_SERVICOS SelectedServico
        {
            get => _selectedServico;
            set
            {
                if (value != null)
                {
                    _selectedServico = value;

                    // The selection handler is queued on the UI thread and not awaited. The setter
                    // returns at once, and the prompts and list updates happen later.
                    Device.BeginInvokeOnMainThread(async () => { await Ve_Servico_Existe().ConfigureAwait(true); });

                    NotifyPropertyChanged(nameof(SelectedServico));
                }
            }
        }

        /// <summary>
        /// It is async void because it is queued as a plain Action. The question is asked only when
        /// CPF_CNPJ_CLIENTE is empty.
        /// </summary>
        private async void ConfirmaCliente()
        {
            bool continua = false;
            if (string.IsNullOrEmpty(CPF_CNPJ_CLIENTE))
            {
                continua = await Application.Current.MainPage.DisplayAlert("Aviso!!", "Continua sem INFORMAR CLENTE ?", "Sim", "Não").ConfigureAwait(true);
            }
            // Answering yes fills NOME with a placeholder. Answering no with an empty CPF falls
            // into the branch below, which shows the toast, reloads the catalog and clears the
            // form while keeping the CPF.
            if (continua)
            {
                NOME = "Nome não informado";
            }
            else if (string.IsNullOrEmpty(CPF_CNPJ_CLIENTE) || string.IsNullOrEmpty(NOME))
            {
                ToastConfig toastConfig = new ToastConfig("Preencher pelo menos CPF e NOME");
                toastConfig.Position = ToastPosition.Top;
                toastConfig.SetDuration(2500);
                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                UserDialogs.Instance.Toast(toastConfig);
                await ExecuteLoadServicoCommandAsync().ConfigureAwait(true);
                await ExecuteLimparCommandAsync("MENOS_NOME").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Handles one catalog pick. On the first line it settles the customer record, then asks
        /// for price and quantity, merges the line and refreshes the totals.
        /// </summary>
        private async Task Ve_Servico_Existe()
        {
            try
            {
                // Customer saving happens only while no line exists yet, meaning only for the
                // first service after the list was empty.
                if (ServicosSelecionados.Count == 0)
                {
                    ClientesAvulsosRepository rpCliente = new ClientesAvulsosRepository();
                    // A null IDENTIFICADOR means this customer has not been stored yet.
                    if (_cliente.IDENTIFICADOR == null)
                    {
                        // ConfirmaCliente is queued, not awaited, so the code below runs before
                        // its dialog is answered.
                        Device.BeginInvokeOnMainThread(ConfirmaCliente);
                        // Only a hand-typed customer with a CPF is inserted. A list-sourced
                        // customer, or one without a CPF, skips to service entry.
                        if (!CHAMEI_BUSCA_CLIENTE && !string.IsNullOrEmpty(CPF_CNPJ_CLIENTE))
                        {
                            IsBusy = true;
                            LoadingMessage = "Incluindo";
                            await Task.Delay(App.DelayIsBusy);
                            if (!string.IsNullOrEmpty(CEP))
                            {
                                // CEP, CPF and phone pass through
                                // formatar_string.retira_so_numericos before being stored, while
                                // the other fields are copied as typed.
                                _cliente.CEP = formatar_string.retira_so_numericos(CEP);
                            }
                            _cliente.COMPLEMENTO = COMPLEMENTO;
                            if (!string.IsNullOrEmpty(CPF_CNPJ_CLIENTE))
                            {
                                _cliente.CPF_CNPJ = formatar_string.retira_so_numericos(CPF_CNPJ_CLIENTE);
                            }
                            _cliente.NOME = NOME;
                            _cliente.NUMERO = NUMERO;
                            _cliente.RUA = RUA;
                            if (!string.IsNullOrEmpty(TELEFOME))
                            {
                                _cliente.TELEFOME = formatar_string.retira_so_numericos(TELEFOME);
                            }
                            if (!string.IsNullOrEmpty(CPF_CNPJ_CLIENTE) && !string.IsNullOrEmpty(NOME))
                            {
                                // The insert stamps the customer with App.AUTORIZADO.CPF_CNPJ, and
                                // the returned object replaces _cliente. Later runs therefore see
                                // a non-null IDENTIFICADOR and take the update branch.
                                _cliente.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                _cliente = await rpCliente.InsertClienteAvulso(_cliente).ConfigureAwait(true);
                            }
                            else
                            {
                                // Without both CPF and NOME, the service is not added. The finally
                                // block clears the busy state.
                                ToastConfig toastConfig = new ToastConfig("Preencher pelo menos CPF e NOME");
                                toastConfig.Position = ToastPosition.Top;
                                toastConfig.SetDuration(2500);
                                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                                UserDialogs.Instance.Toast(toastConfig);
                                await ExecuteLoadServicoCommandAsync().ConfigureAwait(true);
                                return;
                            }
                        }
                    }
                    else if (!CHAMEI_BUSCA_CLIENTE)
                    {
                        IsBusy = true;
                        LoadingMessage = "Alterando";
                        await Task.Delay(App.DelayIsBusy);
                        await rpCliente.UpdateClienteAvulso(_cliente).ConfigureAwait(true);
                    }
                    IsBusy = false;
                    LoadingMessage = string.Empty;
                    await Task.Delay(80).ConfigureAwait(true);
                }

                // Hides the customer form once service entry starts, including after a failed
                // customer check above.
                EsconderCadastro = true;
                // The upper-cased manufacturer chooses which keyboard type the price prompt uses.
                var fab  = Xamarin.Essentials.DeviceInfo.Manufacturer.ToUpper();
                decimal v = 0;
                // A PRECO_FIXO of 0 means the price must be typed. The prompt cannot be cancelled
                // and repeats while the parsed value is 0. For example, "abc" or "0" asks again,
                // while "12,50" parses under a culture that uses a comma as the decimal separator.
                if (_selectedServico.PRECO_FIXO == 0)
                {
                    // One manufacturer gets the default keyboard; every other device gets the
                    // decimal-number keyboard. Parsing is the same in both cases.
                    if (fab == "SAMSUNG")
                    {
                        while (v == 0 )
                        {
                            var result = await UserDialogs.Instance.PromptAsync(new PromptConfig
                            {
                                Title = "Digite Valor do Serviço",
                                Message = _selectedServico.DESCRICAO,
                                IsCancellable = false,
                                InputType = InputType.Default,
                                OnTextChanged = args =>
                                {

                                    // Upper-casing leaves digits and separators unchanged.
                                    args.Value = args.Value.ToUpper();

                                }
                            }).ConfigureAwait(true);
                            decimal.TryParse(result.Text, out v);
                            
                        }
                    }
                    else
                    {
                        while (v == 0)
                        {
                            var result = await UserDialogs.Instance.PromptAsync(new PromptConfig
                            {
                                Title = "Digite Valor do Serviço",
                                Message = _selectedServico.DESCRICAO,
                                IsCancellable = false,
                                InputType = InputType.DecimalNumber,
                                OnTextChanged = args =>
                                {

                                    args.Value = args.Value.ToUpper();

                                }
                            }).ConfigureAwait(true);
                            decimal.TryParse(result.Text, out v);

                        }

                    }
                    // The typed price is written onto the catalog object itself, and the new line
                    // then takes its value from there.
                    _selectedServico.VALOR_SERVICO = v;
                }
                int x1 = 0;
                // When CONTROLA_BOX is 1, the quantity is prompted until it parses to a non-zero
                // integer. Otherwise it is 1.
                if (App.PARAMETROS.CONTROLA_BOX == 1)
                {
                    while (x1 == 0)
                    {
                        var result1 = await UserDialogs.Instance.PromptAsync(new PromptConfig
                        {
                            Title = "Digite a quantidate",
                            Message = _selectedServico.DESCRICAO,
                            IsCancellable = false,
                            InputType = InputType.Number,
                            OnTextChanged = args =>
                            {

                                args.Value = args.Value.ToUpper();

                            }
                        }).ConfigureAwait(true);
                        int.TryParse(result1.Text, out int n);
                        x1 = n;

                    }
                }
                else
                {
                    x1 = 1;
                }
                TAB_ENTRADA_SERVICOS v_entrada_servico = new TAB_ENTRADA_SERVICOS();
                v_entrada_servico.CODIGO_SERVICO = _selectedServico.CODIGO_SERVICO;
                v_entrada_servico.DESCRICAO_SERVICO = _selectedServico.DESCRICAO;
                v_entrada_servico.QTE_SERVICO = x1;
                v_entrada_servico.VALOR_SERVICO = _selectedServico.VALOR_SERVICO;
                // The line total is price times quantity. For example, 12.50 × 3 gives 37.50.
                v_entrada_servico.TOTAL_SERVICO = _selectedServico.VALOR_SERVICO * x1;
                // An existing line with the same code and the same price is merged. For example, 2
                // × 10 = 20 plus 3 more gives quantity 5 and total 50. The same code at a
                // different price becomes a separate line.
                var filtrado = ServicosSelecionados.FirstOrDefault(x => x.CODIGO_SERVICO == _selectedServico.CODIGO_SERVICO && x.VALOR_SERVICO == _selectedServico.VALOR_SERVICO);
                if (filtrado != null)
                {
                    filtrado.QTE_SERVICO += x1;
                    filtrado.TOTAL_SERVICO += v_entrada_servico.TOTAL_SERVICO;
                }
                else
                {
                    ServicosSelecionados.Add(v_entrada_servico);
                }
                // Refreshes the copy, reloads the catalog (replacing the objects whose price was
                // edited), and recomputes the total.
                EntradaServicosList = ServicosSelecionados.ToList();
                await ExecuteLoadServicoCommandAsync().ConfigureAwait(true);
                Totaliza();
            }
            catch (Exception ex)
            {
                // The full exception text is shown on the main thread, because this method may be
                // running off a queued callback.
                Device.BeginInvokeOnMainThread(() => { 
                    string s = ex.ToString();
                    Application.Current.MainPage.DisplayAlert("Erro !", s, "OK"); 
                });
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        /// <summary>
        /// Sums every line's TOTAL_SERVICO into TOTAL_SERVICOS. An empty list gives 0.
        /// </summary>
        void Totaliza()
        {
            decimal total = 0;
            foreach (TAB_ENTRADA_SERVICOS item in ServicosSelecionados)
            {
                total += item.TOTAL_SERVICO;

            }
            TOTAL_SERVICOS = total;
        }

        /// <summary>
        /// Each access to the getter builds a new Command. The parameter must be a line: one more
        /// unit adds the unit price, so 2 × 10 = 20 becomes 3 and 30. A null or wrong-typed
        /// parameter throws, and the exception is silently swallowed.
        /// </summary>
        public ICommand AddUmServicoCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    try
                    {
                        var item = e as TAB_ENTRADA_SERVICOS;
                        item.QTE_SERVICO++;
                        item.TOTAL_SERVICO = item.TOTAL_SERVICO + item.VALOR_SERVICO;
                        EntradaServicosList = ServicosSelecionados.ToList();
                        Totaliza();
                    }
                    catch
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Above quantity 1, one unit and its price are removed. At quantity 1 the user is asked
        /// whether to delete the line, and cancelling leaves it as is. The copy and total are
        /// refreshed afterwards in every case.
        /// </summary>
        public ICommand SubUmServicoCommand
        {

            get
            {
                return new Command(async (e) =>
                {
                    try
                    {
                        var item = e as TAB_ENTRADA_SERVICOS;

                        if (item.QTE_SERVICO > 1)
                        {
                            item.QTE_SERVICO--;
                            item.TOTAL_SERVICO = item.TOTAL_SERVICO - item.VALOR_SERVICO;
                        }
                        else
                        {
                            bool x = await Application.Current.MainPage.DisplayAlert("Apaga Serviço", "Apaga este Serviço " + item.DESCRICAO_SERVICO + " ?", "OK", "Cancelar").ConfigureAwait(true);
                            if (x)
                            {
                                LoadingMessage = "Removendo...";
                                IsBusy = true;
                                await Task.Delay(App.DelayIsBusy);
                                ServicosSelecionados.Remove(item);
                                EntradaServicosList = ServicosSelecionados.ToList();
                                LoadingMessage = string.Empty;
                                IsBusy = false;
                                Totaliza();
                            }




                        }
                        EntradaServicosList = ServicosSelecionados.ToList();
                        Totaliza();
                    }
                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "ApagaServico", "OK").ConfigureAwait(true);
                    }
                    finally
                    {
                        IsBusy = false;
                        LoadingMessage = string.Empty;
                    }


                });
            }
        }
        /// <summary>
        /// The line to remove is found by CODIGO_SERVICO, not by reference. When no line matches,
        /// Single throws and the error alert is shown.
        /// </summary>
        public async Task ExecuteApagarItemCommandCommandAsync(TAB_ENTRADA_SERVICOS item)
        {
            try
            {
                bool x = await Application.Current.MainPage.DisplayAlert("Apaga Serviço", "Apaga este Serviço " + item.DESCRICAO_SERVICO + " ?", "OK", "Cancelar").ConfigureAwait(true);
                if (x)
                {
                    LoadingMessage = "Removendo...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    // Removal matches by code only, so the two-lines-one-code case throws here.
                    ServicosSelecionados.Remove(ServicosSelecionados.Single(s =>s.CODIGO_SERVICO == item.CODIGO_SERVICO));
                    EntradaServicosList = ServicosSelecionados.ToList();

                    LoadingMessage = string.Empty;
                    IsBusy = false;
                    Totaliza();
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "ApagaServico", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        /// <summary>
        /// Removes the exact instance passed by the view. If that instance is not in the
        /// collection, Remove leaves the list unchanged, and the copy and total are simply
        /// recomputed.
        /// </summary>
        public ICommand ApagarServicoCommand
        {

            get
            {
                return new Command(async (e) =>
                {
                    try
                    {
                        var item = e as TAB_ENTRADA_SERVICOS;

                        bool x = await Application.Current.MainPage.DisplayAlert("Apaga Serviço", "Apaga este Serviço " + item.DESCRICAO_SERVICO + " ?", "OK", "Cancelar").ConfigureAwait(true);
                        if (x)
                        {
                            LoadingMessage = "Removendo...";
                            IsBusy = true;
                            await Task.Delay(App.DelayIsBusy);
                            ServicosSelecionados.Remove(item);
                            EntradaServicosList = ServicosSelecionados.ToList();

                            LoadingMessage = string.Empty;
                            IsBusy = false;
                            Totaliza();
                        }
                    }
                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "ApagaServico", "OK").ConfigureAwait(true);
                    }
                    finally
                    {
                        IsBusy = false;
                        LoadingMessage = string.Empty;
                    }


                });
            }
        }

    }


}
