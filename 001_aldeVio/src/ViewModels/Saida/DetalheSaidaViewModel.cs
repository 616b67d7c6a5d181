/*
 * A view model for the checkout detail of one vehicle entry. It loads the entry passed in from a
 * listing, formats its data, and loads both the service catalogue and the services already added
 * to the entry. The user can add a service by picking it from the catalogue, remove one with an
 * optional password, or go to payment. Each add or remove writes to the repository, reloads the
 * entry's lines and recomputes TOTAL_SERVICO from them. PODE_RECEBER and IsBusy are shared flags
 * that change in each of these flows. CarregaCarro must finish setting _entrada first, because
 * inserts and reloads use _entrada.Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services.Entrada;
using aldeVio.Services.EntradaServicos;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.ViewModels.Entrada;
using aldeVio.Views.Recebimento;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Saida
{
    /// <summary>
    /// Fields such as _navigation, _entrada and the repositories, and bound properties such as
    /// PODE_RECEBER, TOTAL_SERVICO and EntradaServicosList, come from BaseSaidaViewModel; this
    /// class sets them and keeps them in step.
    /// </summary>
    public class DetalheSaidaViewModel : BaseSaidaViewModel
    {
        /// <summary>
        /// Holds the catalogue service picked last. Trata_Servico reads it and may overwrite its
        /// VALOR_SERVICO with a typed price.
        /// </summary>
        private TAB_SERVICOS _selectedServico;

        #region Commands
        public ICommand ReceberCommand { get; set; }
        public ICommand ReceberDepoisCommand { get; set; }            
        public ICommand CarregaViewsCommand { get; set; }
        /// <summary>
        /// Unlike the other commands, this one can only be assigned inside the class.
        /// </summary>
        public ICommand BACKTOHOME { get; private set; }
        
        #endregion

        #region Constructor
        /// <summary>
        /// CarregaCarro is started here but not awaited, so the constructor returns before loading
        /// ends. With a null VEIO_LISTAGEM_PATIO nothing is loaded, and _entrada stays the empty
        /// TAB_ENTRADA created below.
        /// </summary>
        public DetalheSaidaViewModel(INavigation navigation, TAB_ENTRADA VEIO_LISTAGEM_PATIO)
        {
            _navigation = navigation;

            _entrada = new TAB_ENTRADA();
            _servicoRepository = new ServicoRepository();
            _entradaRepository = new EntradaRepository();
            _entradaServicosRepository = new EntradaServicoRepository();
           

            #region ICommands
            ReceberCommand = new Command(async () => await ExecuteReceberCommandAsync().ConfigureAwait(true));
            ReceberDepoisCommand = new Command(async () => await ExecuteReceberDepoisCommandAsync().ConfigureAwait(true));
            
            CarregaViewsCommand = new Command(async () => await ExecuteCarregaViewsCommandAsync().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());
            
            #endregion

            // Payment starts disabled. CarregaCarro turns it on after a successful load, and the
            // add and remove flows turn it off and on again around their writes.
            PODE_RECEBER = false;
            // A parameter value of 1 maps to true; any other value, 0 included, maps to false.
            if (App.PARAMETROS.CONTROLA_SERVICO == 1)
                CONTROLA_SERVICO = true;
            else
                CONTROLA_SERVICO = false;
            
            if (VEIO_LISTAGEM_PATIO != null)
            {
                PODE_RECEBER = false;
                CarregaCarro(VEIO_LISTAGEM_PATIO);
            }
        }

        #endregion

        

        

        #region Navigation Methods
        /// <summary>
        /// Ignored while IsBusy is set, so going home cannot cut into a load, insert or delete that
        /// is under way.
        /// </summary>
        private void VoltarInicio()
        {
            if (IsBusy)
            {
                return;
            }
            else
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        #endregion

        #region Commands Methods

        /// <summary>
        /// Leaves the screen without touching the entry; its stored services and total stay as they
        /// are.
        /// </summary>
        async Task ExecuteReceberDepoisCommandAsync()
        {
            VoltarInicio();
        }
        /// <summary>
        /// Also called after each insert attempt and during CarregaCarro, so the catalogue is
        /// refreshed from the repository each time.
        /// </summary>
        public async Task ExecuteCarregaViewsCommandAsync()
        {
            await ExecuteLoadServicoCommandAsync().ConfigureAwait(true);
        }
        /// <summary>
        /// On an exception the previous NomesServicosList is kept and no message is shown. The
        /// finally block clears IsBusy even when a caller had set it for its own work.
        /// </summary>
        async Task ExecuteLoadServicoCommandAsync()
        {
            try
            {
                LoadingMessage = "Carregando Serviços...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
               
                var Result = await _servicoRepository.GetAllServico().ConfigureAwait(true);
                NomesServicosList = Result;
            }

            catch
            {
                return;
            }

            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        /// <summary>
        /// Without internet access, an alert is shown and the page is popped before any data is
        /// loaded. Any exception during loading shows a generic alert, and PODE_RECEBER then stays
        /// false.
        /// </summary>
        private async Task CarregaCarro(TAB_ENTRADA carro)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK").ConfigureAwait(true);
                await _navigation.PopAsync().ConfigureAwait(true);
                return;
            }

            try
            {
                LoadingMessage = "Aguarde...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);

                _entrada = carro;
                PLACA = _entrada.PLACA;
                SEQUENCIAL_ENTRADA = _entrada.SEQUENCIAL_ENTRADA;

                // An 11-character document gets the ###.###.###-## mask, and any other length gets
                // ##.###.###/####-##. A null value throws here and ends up in the catch below.
                if (_entrada.CPF_CNPJ_CLIENTE.Length == 11)
                    CPF_CNPJ_CLIENTE = formatar_string.Formatar(_entrada.CPF_CNPJ_CLIENTE, "###.###.###-##");
                else
                    CPF_CNPJ_CLIENTE = formatar_string.Formatar(_entrada.CPF_CNPJ_CLIENTE, "##.###.###/####-##");

                // The catalogue load clears IsBusy and LoadingMessage in its own finally block, so
                // the busy indicator is already off while the added services load.
                await ExecuteCarregaViewsCommandAsync().ConfigureAwait(true);
                await ExecuteLoadServicosLancadosCommandAsync(_entrada.Id).ConfigureAwait(true);
                // The total is taken only after the launched services are reloaded, because
                // Totaliza sums whatever EntradaServicosList holds at that moment. A visit opened by
                // value has no service lines: its total is the value stored at entry.
                TOTAL_SERVICO = EntradaServicosList.Count > 0 ? Totaliza() : _entrada.TOTAL_SERVICO;
                PODE_RECEBER = true;
            }

            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "CarregaCarro", "OK").ConfigureAwait(true);
            }


            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        /// <summary>
        /// TOTAL_SERVICO is copied onto the entry so RecebimentoView receives the current total
        /// together with the current list of lines.
        /// </summary>
        async Task ExecuteReceberCommandAsync()
        {
            if (IsBusy)
            {
                return;
            }

            _entrada.TOTAL_SERVICO = TOTAL_SERVICO;
            await _navigation.PushAsync(new RecebimentoView(_entrada, EntradaServicosList)).ConfigureAwait(true);
        }
        #endregion

        #region Public Properties 

        /// <summary>
        /// The getter just returns the last pick. Setting null leaves the field and the list
        /// unchanged.
        /// </summary>
        public TAB_SERVICOS SelectedServico
        {
            set
            {
                if (value != null)
                {
                    _selectedServico = value;
                    // Handling is queued on the UI thread and not awaited, so the setter
                    // returns at once and the prompts and inserts happen afterwards. Picking the
                    // same item again still starts a new run, because only null is ignored.
                    Device.BeginInvokeOnMainThread(async () => await Trata_Servico().ConfigureAwait(true));
                    NotifyPropertyChanged(nameof(SelectedServico));
                }
            }

            get
            {
                return _selectedServico;
            }

        }

        /// <summary>
        /// Steps run in order: ask for a price if the service has none, ask for a quantity if box
        /// control is on, build the line, insert it, then reload the lines and the total.
        /// </summary>
        private async Task Trata_Servico()
        {
            try
            {
                decimal Valor = decimal.Zero;
                // PRECO_FIXO 0 means the price must be typed in, and the prompt cannot be
                // cancelled. A blank or unparsable entry parses to zero, so the prompt shows
                // again. Any non-zero value, negative ones included, ends the loop and is stored
                // on the selected catalogue object.
                if (_selectedServico.PRECO_FIXO == 0)
                {
                    do
                    {
                        var resultadoComodatostr = await UserDialogs.Instance.PromptAsync(new PromptConfig
                        {

                            Title = "Digite Valor do Serviço",
                            Message = _selectedServico.DESCRICAO,
                            IsCancellable = false,
                            InputType = InputType.DecimalNumber,
                            OnTextChanged = (args) =>
                            {
                                args.Value = args.Value.ToUpper();
                            }

                        }).ConfigureAwait(true);


                        decimal.TryParse(resultadoComodatostr.Text, out decimal ResultadoComodatoDecimal); 
                        Valor = ResultadoComodatoDecimal;                           

                        
                    }
                    while (Valor == decimal.Zero);
                    

                    //preco semfixo
                    _selectedServico.VALOR_SERVICO = Valor;
                }


                int QTE_INFORMADA = 0;
             
                // Only when CONTROLA_BOX is 1 is the quantity asked for; zero or unparsable input
                // repeats the prompt. Otherwise the quantity is 1.
                if (App.PARAMETROS.CONTROLA_BOX == 1)
                {
                    do
                    {
                        var resultadoComodatostr = await UserDialogs.Instance.PromptAsync(new PromptConfig
                        {

                            Title = "Digite a quantidate",
                            Message = _selectedServico.DESCRICAO,
                            IsCancellable = false,
                            InputType = InputType.Number,
                            OnTextChanged = (args) =>
                            {
                                args.Value = args.Value.ToUpper();
                            }

                        }).ConfigureAwait(true);

                        int.TryParse(resultadoComodatostr.Text, out int ResultadoComodatoDecimal);
                        QTE_INFORMADA = ResultadoComodatoDecimal;

                    }
                    while (QTE_INFORMADA == 0);
                }
                else
                {
                    QTE_INFORMADA = 1;
                }


                // The line is tied to the entry by Id, IDENTIFICADOR, NUMERO_LOJA and the entry
                // sequence. Its total is price times quantity: a price of 15.00 with quantity 3
                // gives 45.00.
                TAB_ENTRADA_SERVICOS SERV = new TAB_ENTRADA_SERVICOS
                {
                    ID_TAB_ENTRADA = _entrada.Id,
                    IDENTIFICADOR = _entrada.IDENTIFICADOR,
                    NUMERO_LOJA = _entrada.NUMERO_LOJA,
                    SEQ_ENTRADA = _entrada.SEQUENCIAL_ENTRADA,
                    CODIGO_SERVICO = _selectedServico.CODIGO_SERVICO,
                    DESCRICAO_SERVICO = _selectedServico.DESCRICAO,
                    QTE_SERVICO = QTE_INFORMADA,
                    VALOR_SERVICO = _selectedServico.VALOR_SERVICO,
                    TOTAL_SERVICO = _selectedServico.VALOR_SERVICO * QTE_INFORMADA,
                    Id = null,
                };

                // This local repository does the insert; loads and deletes use the
                // _entradaServicosRepository field.
                IEntradaServicoRepository _entradaServicoRepository = new EntradaServicoRepository();

                try
                {
                    // Payment stays blocked until the insert gives a result, and each result path
                    // sets PODE_RECEBER back to true.
                    PODE_RECEBER = false;
                    LoadingMessage = "Inserindo...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);

                    SERV = await _entradaServicoRepository.InsertEntradaServico(SERV).ConfigureAwait(true);
                    // A null result from the insert means the cloud write failed. The list and
                    // total are left unchanged in that case, and payment is open again.
                    if (SERV == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro Nuvem !", "Erro ao acessar nuvem", "OK").ConfigureAwait(true);
                        PODE_RECEBER = true;
                    }
                    else
                    {
                        // On success the list is reloaded from the repository, and the total is
                        // recomputed from that reloaded list.
                        await ExecuteLoadServicosLancadosCommandAsync(_entrada.Id).ConfigureAwait(true);

                        LoadingMessage = "Calculando...";
                        PODE_RECEBER = true;
                        TOTAL_SERVICO = Totaliza();
                    }
                }
                catch
                {
                    // The return still runs the inner finally (catalogue reload) and the outer
                    // finally before the method ends.
                    await Application.Current.MainPage.DisplayAlert("Erro Nuvem !", "Erro ao acessar nuvem", "OK").ConfigureAwait(true);
                    PODE_RECEBER = true;
                    return;
                }


                finally
                {
                    // Runs on every insert outcome. Its own finally clears IsBusy, which the outer
                    // finally also does.
                    await ExecuteCarregaViewsCommandAsync().ConfigureAwait(true);
                }
            }


            catch
            {
                // Catches failures outside the insert block, such as errors from the prompts or
                // from building the line.
                await Application.Current.MainPage.DisplayAlert("Erro!!", "SelecionarServiço", "OK").ConfigureAwait(true);
            }


            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }


        /// <summary>
        /// Each read of the property creates a new Command. The parameter is the line to remove.
        /// Removal runs only after the user confirms, and after a password when SENHA_TECLA_EXCLUI
        /// is non-zero.
        /// </summary>
        public ICommand ApagarServicoCommand
        {

            get
            {
                return new Command(async e =>
                {
                    
                    try
                    {
                        var item = e as TAB_ENTRADA_SERVICOS;
                        if (await Application.Current.MainPage.DisplayAlert("Apaga Serviço", "Apaga este Serviço " + item.DESCRICAO_SERVICO + " " + string.Format("{0:N2}", item.VALOR_SERVICO) + " ?", "OK", "Cancelar").ConfigureAwait(true))
                        {

                            //SE CONTROLA PEDE SENHA PARA CANCELAR
                            //SENHA_TECLA_EXCLUI 0 - desabilitada 1 - Supervisor 2 - Mestre
                            if (App.SENHAS.SENHA_TECLA_EXCLUI != 0)
                            {

                                // Level 1 asks for a supervisor password and level 2 for the
                                // master one. Any other non-zero level leaves the title empty, and
                                // because no password matches at that level, the removal is
                                // rejected.
                                var SENHA_INFORMADA = string.Empty;

                                switch (App.SENHAS.SENHA_TECLA_EXCLUI)
                                {
                                    case 1:
                                        SENHA_INFORMADA = "Digite a Senha de Supervisor";
                                        break;

                                    case 2:
                                        SENHA_INFORMADA = "Digite a Senha Mestre";
                                        break;
                                }


                                var resultado = await new InputAlertDialogService().OpenCancellableTextInputAlertDialog(SENHA_INFORMADA, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);

                                // A null result means the dialog was cancelled, and nothing is
                                // removed.
                                if (resultado == null)
                                    return;

                                if (resultado != null)
                                {
                                    bool SENHA_CONFIRMADA = false;
                                    switch (App.SENHAS.SENHA_TECLA_EXCLUI)
                                    {
                                        case 1:
                                            // Level 1 accepts any of the six supervisor passwords
                                            // or the master password; level 2 accepts only the
                                            // master password.
                                            if (resultado == App.SENHAS.SENHA_SUPERVISOR_1 ||
                                                resultado == App.SENHAS.SENHA_SUPERVISOR_2 ||
                                                resultado == App.SENHAS.SENHA_SUPERVISOR_3 ||
                                                resultado == App.SENHAS.SENHA_SUPERVISOR_4 ||
                                                resultado == App.SENHAS.SENHA_SUPERVISOR_5 ||
                                                resultado == App.SENHAS.SENHA_SUPERVISOR_6 ||
                                                resultado == App.SENHAS.SENHA_MESTRE)

                                                SENHA_CONFIRMADA = true;
                                            break;

                                        case 2:
                                            if (resultado == App.SENHAS.SENHA_MESTRE)
                                                SENHA_CONFIRMADA = true;
                                            break;
                                    }

                                    if (!SENHA_CONFIRMADA)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                                        return;
                                    }
                                }
                            }

                            PODE_RECEBER = false;
                            LoadingMessage = "Removendo...";
                            IsBusy = true;
                            await Task.Delay(App.DelayIsBusy);

                            // The row is taken off the local list before the server delete.
                            EntradaServicosList.Remove(item);

                            // Occurrence 27 is recorded with the line's value only when the delete
                            // reports true. A false result records nothing, and the reload below
                            // then replaces the local list with the repository's lines.
                            if (await _entradaServicosRepository.DeleteEntradaServico(item).ConfigureAwait(true))
                            {
                                await GravaOcorrencia.Grava_Ocorrencia(27, item.VALOR_SERVICO).ConfigureAwait(true); 
                            }
                            

                            LoadingMessage = "Calculando...";
                            await Task.Delay(80).ConfigureAwait(true);
                            PODE_RECEBER = true;
                            // The total is taken from the local list after Remove and before the
                            // reload. For example, lines of 20 and 30 with the 30 removed give 20.
                            TOTAL_SERVICO = Totaliza();
                            await ExecuteLoadServicosLancadosCommandAsync(_entrada.Id).ConfigureAwait(true);
                            LoadingMessage = string.Empty;
                            IsBusy = false;

                            // When the total reaches zero, the whole entry is deleted, a red toast
                            // shows for 2.5 s, and after a 2 s wait the screen returns home.
                            // IsBusy was already cleared above, so VoltarInicio is not blocked.
                            if (TOTAL_SERVICO == decimal.Zero)
                            {
                                _entradaRepository = new EntradaRepository();
                                await _entradaRepository.DeleteEntrada(_entrada).ConfigureAwait(true);

                                ToastConfig toast = new ToastConfig("Conta ZERADA, excluindo...");
                                toast.Position = ToastPosition.Bottom;
                                toast.SetDuration(2500);
                                toast.SetBackgroundColor(System.Drawing.Color.Red);
                                UserDialogs.Instance.Toast(toast);
                                await Task.Delay(2000).ConfigureAwait(true);

                                VoltarInicio();
                            }
                            
                        }


                    }

                    catch
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro!!", "ApagarServico", "OK").ConfigureAwait(true);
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
        /// Sums TOTAL_SERVICO over the current lines, so an empty list gives zero. For example,
        /// lines of 2×10.00 and 1×5.00 give 25.00.
        /// </summary>
        private decimal Totaliza()
        {
            decimal TOTAL = decimal.Zero;
            foreach (var s in EntradaServicosList)
            {
                TOTAL += s.TOTAL_SERVICO;
            }
            return TOTAL;
        }

        /// <summary>
        /// Replaces EntradaServicosList with the repository's lines for entry ID. On an error an
        /// alert is shown and the old list is kept.
        /// </summary>
        private async Task ExecuteLoadServicosLancadosCommandAsync(string ID)
        {
            try
            {
                var result = await _entradaServicosRepository.GetEntradaServico(ID).ConfigureAwait(true);
                EntradaServicosList = result;
            }

            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "CaregarServicos", "OK").ConfigureAwait(true);
            }
        }

        #endregion
       
    }
}
