/*
 * View model for a payment screen that settles one TAB_ENTRADA and its list of
 * TAB_ENTRADA_SERVICOS. The bill is divided among DINHEIRO, CHEQUE, CARTAO, CONVENIO and CORTESIA,
 * with optional DESCONTO and ACRESCIMO. These amounts are stored straight in a TAB_CAIXA record
 * through bound wrapper properties. TOTAL_SERVICO holds what is still owed, and every change to a
 * payment amount recomputes TROCO. ExecuteCarregaViewsCommandAsync must run before any payment,
 * because TOTAL_DA_CONTA_ORIGINAL stays zero until then. ExecuteFinalizarCommandAsync checks the
 * amounts, inserts the TAB_CAIXA, logs occurrences, deletes the entry, records any convenio debit
 * and sold services, and can print receipts and emit an NFSe/RPS before navigating back.
 */
using Acr.UserDialogs;
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services;
using aldeVio.Services.Caixa;
using aldeVio.Services.Clientes_Avulsos;
using aldeVio.Services.Convenios;
using aldeVio.Services.Entrada;
using aldeVio.Services.ServicosVendidos;
using aldeVio.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Recebimento
{
    /// <summary>
    /// INotifyPropertyChanged is implemented by hand. Each bound setter calls NotifyPropertyChanged
    /// with its own name, so a binding refreshes only when its value goes through that setter.
    /// Writes made straight to _caixa or to the backing fields raise no notification.
    /// </summary>
    public class RecebimentoViewModel : INotifyPropertyChanged
    {
        #region Variáveis

        /// <summary>
        /// Kept for BackToHome.VoltarNome, which both the end of finalization and the BACKTOHOME
        /// command call.
        /// </summary>
        public INavigation _navigation;
        /// <summary>
        /// Backing store for most bound payment and record properties, so the values the operator
        /// types are the ones inserted at finalization. After the insert, this field is replaced by
        /// the record the repository returns, and the later occurrence checks and receipts read
        /// from that returned object.
        /// </summary>
        private TAB_CAIXA _caixa = new TAB_CAIXA();
        /// <summary>
        /// Replaced in the constructor by the entry passed in. Finalization reads its vehicle, time
        /// and event fields. CONVENIO_GUARDA_DEBITO on it is written by convenio selection and
        /// zeroed by LIMPARCOMMAND.
        /// </summary>
        public TAB_ENTRADA _entrada = new TAB_ENTRADA();
        /// <summary>
        /// A single instance is reused for every service inserted at finalization. It is replaced
        /// by each insert's result, and its Id is cleared before the next pass.
        /// </summary>
        public TAB_SERVICOS_VENDIDOS _servicoVendido = new TAB_SERVICOS_VENDIDOS();
        /// <summary>
        /// Finalization checks it for null and emptiness before writing sold services. It is also
        /// passed to the receipt printer.
        /// </summary>
        public List<TAB_ENTRADA_SERVICOS> _servicos = new List<TAB_ENTRADA_SERVICOS>();
        /// <summary>
        /// Not set by the constructor. Finalization creates it just before the entry is deleted.
        /// </summary>
        public IEntradaRepository _entradaRepository;
        public ICartaoRepository _cartaoRepository;
        public IConvenioRepository _convenioRepository;
        public ICaixaRepository _caixaRepository;
        public IServicoVendidoRepository _ServicoVendidoRepostory;

        /// <summary>
        /// The bill every check and formula compares against. It is zero from construction until
        /// ExecuteCarregaViewsCommandAsync copies _entrada.TOTAL_SERVICO into it.
        /// </summary>
        public decimal TOTAL_DA_CONTA_ORIGINAL;

        /// <summary>
        /// Backing value of TOTAL_SERVICO, the amount still owed. It is held separately from _caixa
        /// and is never inserted.
        /// </summary>
        private decimal _total_servico { get; set; }

        #endregion Variáveis

        #region Inicializador

        /// <summary>
        /// Seeds _caixa from the entry: A_RECEBER and SERVICOS take the entry total, while ESTADIA
        /// and DESCONTO_PROMO start at zero. The displayed remaining total and the original bill
        /// both start at zero and are only set by the load.
        /// </summary>
        public RecebimentoViewModel(INavigation navigation, TAB_ENTRADA _veio_entrada, List<TAB_ENTRADA_SERVICOS> EntradaServicosList)
        {
            _navigation = navigation;
            _cartaoRepository = new CartaoRepository();
            _convenioRepository = new ConvenioRepository();
            _caixaRepository = new CaixaRepository();
            _ServicoVendidoRepostory = new ServicoVendidoRepository();
            _entrada = _veio_entrada;
            _servicos = EntradaServicosList;
            // Set through the property so the bound display shows zero until the load fills in the
            // real bill.
            TOTAL_SERVICO = 0;
            TOTAL_DA_CONTA_ORIGINAL = 0;
            _caixa.A_RECEBER = _entrada.TOTAL_SERVICO;
            _caixa.ESTADIA = 0;
            _caixa.SERVICOS = _entrada.TOTAL_SERVICO;
            _caixa.DESCONTO_PROMO = 0;
            TEM_CARTAO = false;
            TEM_CONVENIO = false;
            // Permission values are copied from App.PARAMETROS once, at construction, so later
            // changes to the parameters do not reach this screen.
            PERMITE_DAR_DESCONTO_ACRESCIMO = App.PARAMETROS.PERMITE_DAR_DESCONTO_ACRESCIMO;
            PERMITE_DAR_CORTESIA = App.PARAMETROS.PERMITE_DAR_CORTESIA;

            // The screen starts busy. The finally block of ExecuteCarregaViewsCommandAsync clears
            // the flag, and until then VoltarInicio ignores the back command.
            IsBusy = true;
            LoadingMessage = "Aguarde...";
            Task.Delay(App.DelayIsBusy);

            // Command instances are created once here. CarregaViewsCommand is what starts the load
            // that makes the bill amounts valid.
            CarregaViewsCommand = new Command(async () => await ExecuteCarregaViewsCommandAsync());
            FINALIZARCOMMAND = new Command(async () => await ExecuteFinalizarCommandAsync());
            BACKTOHOME = new Command(async () => VoltarInicio());

            // A chained assignment that resets both flags. While DEU_ACRESCIMO is false, TROCO can
            // be worked out.
            DEU_DESCONTO = DEU_ACRESCIMO = false;
        }

        #endregion Inicializador

        #region Métodos Chamada Inicialização

        public ICommand CarregaViewsCommand { get; set; }

        /// <summary>
        /// Loads cards first, then convenios, then sets the bill amounts. The load also runs again
        /// from LIMPARCOMMAND and from the courtesy reset, so each reset reloads both lists and
        /// restores the remaining total to the full bill. An error in any step shows a dialog, and
        /// the finally block still clears the busy state.
        /// </summary>
        public async Task ExecuteCarregaViewsCommandAsync()
        {
            try
            {
                await ExecuteLoadCartaoCommandAsync().ConfigureAwait(true);
                await ExecuteLoadConvenioCommandAsync().ConfigureAwait(true);
                // Resets the remaining total, the original bill and A_RECEBER to the entry's
                // total. For example, an entry total of 25.00 leaves TOTAL_SERVICO,
                // TOTAL_DA_CONTA_ORIGINAL and _caixa.A_RECEBER all at 25.00, which undoes any
                // partial payment state shown in TOTAL_SERVICO.
                TOTAL_SERVICO = _entrada.TOTAL_SERVICO;
                TOTAL_DA_CONTA_ORIGINAL = TOTAL_SERVICO;
                // Written on _caixa instead of through the A_RECEBER property, so no change
                // notification is raised for A_RECEBER.
                _caixa.A_RECEBER = TOTAL_SERVICO;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "RecCarregaviews", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs whether the load succeeded or failed. It also clears the busy flag that the
                // card load set without clearing.
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }

        #endregion Métodos Chamada Inicialização

        #region Métodos Load´s

        /// <summary>
        /// TEM_CARTAO becomes true only when at least one card comes back. Nothing here sets it
        /// back to false, so it keeps the false value from the constructor on an empty list. If the
        /// repository returns null, reading Count throws, and the catch shows the error dialog.
        /// </summary>
        private async Task ExecuteLoadCartaoCommandAsync()
        {
            try
            {
                LoadingMessage = "Carregando Cartões...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                // ConfigureAwait(true) resumes on the captured context, so the bound list and flag
                // are set from the UI side.
                var _cartaoList = await _cartaoRepository.GetAllCartao().ConfigureAwait(true);
                CartaoList = _cartaoList;
                if (CartaoList.Count > 0)
                {
                    TEM_CARTAO = true;
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "LoadCartao", "OK").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Convenios are not loaded for an entry with a positive COD_EVENTO, which leaves
        /// ConvenioList null and TEM_CONVENIO false. That return comes before the try, so this
        /// method's finally does not run, and the caller's finally clears the busy state.
        /// </summary>
        private async Task ExecuteLoadConvenioCommandAsync()
        {
            if (_entrada.COD_EVENTO > 0)
            {
                return;
            }
            try
            {
                LoadingMessage = "Carregando Convenios...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                var _convenioList = await _convenioRepository.GetAllConvenio().ConfigureAwait(true);
                ConvenioList = _convenioList;
                if (ConvenioList.Count > 0)
                {
                    // Like the card flag, it is only ever raised here and never lowered.
                    TEM_CONVENIO = true;
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "LoadConvenio", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Clears the busy state set here and by the card load just before it.
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }

        #endregion Métodos Load´s

        #region Carrega Listas

        /// <summary>
        /// Change is given only when no surcharge was applied and cash less surcharge plus
        /// discount goes past the original bill. Cheque, card, agreement and courtesy are left out,
        /// so only cash produces change. For example, a bill of 20.00 with 50.00 in cash and no
        /// discount gives 30.00 change. Any other case sets change back to zero.
        /// </summary>
        public async Task Vai_Totalizando()
        {
            // Called from the DINHEIRO, CHEQUE, CARTAO, CONVENIO and CORTESIA setters, but not
            // from the DESCONTO or ACRESCIMO setters. Changing only the discount or the surcharge
            // keeps TROCO at its previous value until a payment amount changes.
            if (DEU_ACRESCIMO == false && ((DINHEIRO - ACRESCIMO + DESCONTO) > TOTAL_DA_CONTA_ORIGINAL))
            {
                TROCO = (DINHEIRO - ACRESCIMO + DESCONTO) - TOTAL_DA_CONTA_ORIGINAL;
            }
            else
            {
                TROCO = 0;
            }
        }

        /// <summary>
        /// An expression-bodied property, so each read builds a new Command. When DINHEIRO is zero,
        /// it fills DINHEIRO with whatever the other payments leave unpaid. Otherwise it works out
        /// either TROCO or the remaining total from the DINHEIRO already typed.
        /// </summary>
        public ICommand REPETE_DINHEIRO => new Command(() =>
        {
            if (DINHEIRO == 0)
            {
                // The amount left after the other payments, with the surcharge added and the
                // discount taken off. For example, a bill of 50.00 with CARTAO 20.00 and DESCONTO
                // 5.00 gives 50.00 − (20.00 − 0 + 5.00) = 25.00.
                var _Temp_a_considerar = TOTAL_DA_CONTA_ORIGINAL - (CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                if (_Temp_a_considerar > 0)
                {
                    DINHEIRO = _Temp_a_considerar;
                    // Continuing the example, DINHEIRO becomes 25.00 and TOTAL_SERVICO = 50.00 −
                    // (25.00 + 20.00 + 5.00) = 0.
                    TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                }
                else
                {
                    // Shown when the other payments already cover the bill. DINHEIRO stays at
                    // zero. The alert is not awaited, so the command ends at once.
                    Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ou igual ao total da estadia", "OK");
                }
            }
            else
            {
                // Same TROCO rule as Vai_Totalizando. Only DINHEIRO, less the surcharge and plus
                // the discount, is measured against the bill.
                if (DEU_ACRESCIMO == false && ((DINHEIRO - ACRESCIMO + DESCONTO) > TOTAL_DA_CONTA_ORIGINAL))
                {
                    TROCO = (DINHEIRO - ACRESCIMO + DESCONTO) - TOTAL_DA_CONTA_ORIGINAL;
                }
                else
                {
                    // The remaining total is only recomputed while everything paid stays within
                    // the bill after surcharge and discount. Once the bill is overpaid, the total
                    // keeps its last value.
                    if ((DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO) <= (TOTAL_DA_CONTA_ORIGINAL))
                    {
                        TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                    }
                }
            }
        });

        /// <summary>
        /// The cheque check compares only cash, cheque and card against the original bill plus any
        /// surcharge. If those three alone exceed it, the cheque amount is cleared. Courtesy,
        /// agreement and any discount do not count toward this limit.
        /// </summary>
        public ICommand REPETE_CHEQUE => new Command(() =>
        {
            if ((DINHEIRO + CHEQUE + CARTAO) > TOTAL_DA_CONTA_ORIGINAL + ACRESCIMO)
            {
                Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ao total da estadia", "OK");
                CHEQUE = 0;
            }
            else
            {
                // With a valid running sum and CHEQUE still zero, CHEQUE is filled with the unpaid
                // amount, the same way DINHEIRO is filled above.
                if (CHEQUE == 0)
                {
                    // For example, a bill of 30.00 with DINHEIRO 10.00 and no other amounts gives
                    // 30.00 − 10.00 = 20.00 for CHEQUE, and then TOTAL_SERVICO becomes 0.
                    var _Temp_a_considerar = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                    if (_Temp_a_considerar > 0)
                    {
                        CHEQUE = _Temp_a_considerar;
                        TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ou igual ao total da estadia", "OK");
                    }
                }
                else
                {
                    // A CHEQUE that is already filled leaves the amounts as they are and only
                    // updates TROCO or the remaining total.
                    if (DEU_ACRESCIMO == false && ((DINHEIRO - ACRESCIMO + DESCONTO) > TOTAL_DA_CONTA_ORIGINAL))
                    {
                        TROCO = (DINHEIRO - ACRESCIMO + DESCONTO) - TOTAL_DA_CONTA_ORIGINAL;
                    }
                    else
                    {
                        if ((DINHEIRO + CHEQUE + CARTAO + CONVENIO - ACRESCIMO + DESCONTO) <= (TOTAL_DA_CONTA_ORIGINAL))
                        {
                            TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                        }
                    }
                }
            }
        });

        /// <summary>
        /// Same shape as REPETE_CHEQUE, but it clears CARTAO. The cap counts only DINHEIRO, CHEQUE
        /// and CARTAO against the bill plus the surcharge. For example, a bill of 30.00 with
        /// DINHEIRO 10.00, CHEQUE 10.00 and CARTAO 15.00 sums to 35.00, which is over 30.00, so
        /// CARTAO goes back to zero.
        /// </summary>
        public ICommand REPETE_CARTAO => new Command(() =>
        {
            if ((DINHEIRO + CHEQUE + CARTAO) > TOTAL_DA_CONTA_ORIGINAL + ACRESCIMO)
            {
                Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ao total da estadia", "OK");
                CARTAO = 0;
            }
            else
            {
                // With CARTAO at zero, it takes whatever the other payments leave unpaid. The card
                // itself is chosen separately through SelectedCartao, and finalization refuses a
                // CARTAO amount when no card code is set.
                if (CARTAO == 0)
                {
                    var _Temp_a_considerar = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                    if (_Temp_a_considerar > 0)
                    {
                        CARTAO = _Temp_a_considerar;
                        TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ou igual ao total da estadia", "OK");
                    }
                }
                else
                {
                    if (DEU_ACRESCIMO == false && ((DINHEIRO - ACRESCIMO + DESCONTO) > TOTAL_DA_CONTA_ORIGINAL))
                    {
                        TROCO = (DINHEIRO - ACRESCIMO + DESCONTO) - TOTAL_DA_CONTA_ORIGINAL;
                    }
                    else
                    {
                        if ((DINHEIRO + CHEQUE + CARTAO + CONVENIO - ACRESCIMO + DESCONTO) <= (TOTAL_DA_CONTA_ORIGINAL))
                        {
                            TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                        }
                    }
                }
            }
        });

        /// <summary>
        /// The cap here compares CONVENIO alone with the original bill, without adding the other
        /// payments or the surcharge.
        /// </summary>
        public ICommand REPETE_CONVENIO => new Command(() =>
        {
            if (CONVENIO > TOTAL_DA_CONTA_ORIGINAL)
            {
                Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ao total da estadia", "OK");
                CONVENIO = 0;
            }
            else
            {
                if (CONVENIO == 0)
                {
                    // When CONVENIO is zero, it is filled with the unpaid amount. Unlike the cash,
                    // cheque and card commands, this branch leaves TOTAL_SERVICO unchanged.
                    var _Temp_a_considerar = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA - ACRESCIMO + DESCONTO);
                    if (_Temp_a_considerar > 0)
                    {
                        CONVENIO = _Temp_a_considerar;
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayAlert("Aviso !", "Valor informado superior ou igual ao total da estadia", "OK");
                    }
                }
                else
                {
                    if (DEU_ACRESCIMO == false && ((DINHEIRO - ACRESCIMO + DESCONTO) > TOTAL_DA_CONTA_ORIGINAL))
                    {
                        TROCO = (DINHEIRO - ACRESCIMO + DESCONTO) - TOTAL_DA_CONTA_ORIGINAL;
                    }
                    else
                    {
                        if ((DINHEIRO + CHEQUE + CARTAO + CONVENIO - ACRESCIMO + DESCONTO) <= TOTAL_DA_CONTA_ORIGINAL)
                        {
                            TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
                        }
                    }
                }
            }
        });

        /// <summary>
        /// Courtesy may first require a password, depending on App.SENHAS.SENHA_TECLA_CORTESIA. A
        /// value of zero skips the prompt. Mode 1 accepts any of the six supervisor passwords or
        /// the master password, and mode 2 accepts only the master password. A cancelled prompt or
        /// a wrong password ends the command without changing any amount.
        /// </summary>
        public ICommand REPETE_CORTESIA => new Command(async () =>
        {
            if (App.SENHAS.SENHA_TECLA_CORTESIA != 0)
            {
                string value1 = string.Empty;
                // Sets the prompt title. For any nonzero mode other than 1 and 2, the title stays
                // empty.
                switch (App.SENHAS.SENHA_TECLA_CORTESIA)
                {
                    case 1:
                        value1 = "Digite a Senha de Supervisor";
                        break;

                    case 2:
                        value1 = "Digite a Senha Mestre";
                        break;
                }
                IInputAlertDialogService DS = new InputAlertDialogService();
                string value = await DS.OpenCancellableTextInputAlertDialog(value1, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                // A null result means the prompt was cancelled. An empty string is not null and
                // goes on to the password comparison.
                if (value != null)
                {
                    bool tem = false;
                    switch (App.SENHAS.SENHA_TECLA_CORTESIA)
                    {
                        case 1:
                            if (value == App.SENHAS.SENHA_SUPERVISOR_1 || value == App.SENHAS.SENHA_SUPERVISOR_2 || value == App.SENHAS.SENHA_SUPERVISOR_3 || value == App.SENHAS.SENHA_SUPERVISOR_4 || value == App.SENHAS.SENHA_SUPERVISOR_5 || value == App.SENHAS.SENHA_SUPERVISOR_6 || value == App.SENHAS.SENHA_MESTRE)
                            {
                                tem = true;
                            }
                            break;

                        case 2:
                            if (value == App.SENHAS.SENHA_MESTRE)
                            {
                                tem = true;
                            }
                            break;

                        // Any other nonzero mode ends the command after the prompt, even when text
                        // was entered, so no courtesy can be applied in that mode.
                        default:
                            return;
                    }
                    if (!tem)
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
            // Courtesy covers only the whole bill. If any payment, discount or surcharge already
            // exists, every amount, rate, flag and the card name is cleared and the load runs
            // again. The operator then has to press courtesy a second time on the clean state.
            if (DINHEIRO > 0 || CHEQUE > 0 || CARTAO > 0 || CONVENIO > 0 || DESCONTO > 0 || ACRESCIMO > 0)
            {
                await Application.Current.MainPage.DisplayAlert("Aviso !", "CORTESIA SOMENTE NO TOTAL DA CONTA. REFAÇA PAGAMENTO", "OK").ConfigureAwait(true);
                DINHEIRO = CHEQUE = CARTAO = CONVENIO = CORTESIA = DESCONTO = ACRESCIMO = 0;
                TAXA_DESCONTO = TAXA_ACRESCIMO = 0;
                NOME_CARTAO = "";
                DEU_DESCONTO = DEU_ACRESCIMO = false;
                TROCO = 0;
                // The reload is started without being awaited. The command returns while the lists
                // and totals are still being reset.
                ExecuteCarregaViewsCommandAsync();
                return;
            }
            // CORTESIA takes the current remaining total. For example, after a load with a 40.00
            // bill and no payments, CORTESIA becomes 40.00 and TOTAL_SERVICO = 40.00 − 40.00 = 0.
            // If the load has not run yet, the remaining total is zero, so CORTESIA becomes zero.
            CORTESIA = TOTAL_SERVICO;
            TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - (DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO - ACRESCIMO + DESCONTO);
        });

        /// <summary>
        /// Resets every payment amount, the rates, the flags and TROCO, and also zeroes
        /// CONVENIO_GUARDA_DEBITO on the entry. The chained assignment sets the entry field first
        /// and then carries zero leftward to each property, so each property setter still raises
        /// its notification.
        /// </summary>
        public ICommand LIMPARCOMMAND => new Command(() =>
        {
            DINHEIRO = CHEQUE = CARTAO = CONVENIO = CORTESIA = DESCONTO = ACRESCIMO = _entrada.CONVENIO_GUARDA_DEBITO = 0;
            TAXA_DESCONTO = TAXA_ACRESCIMO = 0;
            NOME_CARTAO = "";
            DEU_DESCONTO = DEU_ACRESCIMO = false;
            TROCO = 0;
            // The reload puts the remaining total, the bill and A_RECEBER back to the entry total.
            // It is not awaited, so the command returns before the lists finish loading.
            ExecuteCarregaViewsCommandAsync();
        });

        /// <summary>
        /// A discount must come before any payment. If a payment is already entered, all payments
        /// are cleared before the discount is worked out.
        /// </summary>
        public ICommand CALCULADESCONTOCOMMAND => new Command(() =>
        {
            if ((DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO) > 0)
            {
                Application.Current.MainPage.DisplayAlert("Aviso!!", "O DESCONTO deve ser aplicado ANTES de qualquer forma de Pagamento.", "OK");
                DINHEIRO = CHEQUE = CARTAO = CORTESIA = CONVENIO = 0;
                // After the payments are cleared, the remaining total goes back to the full bill
                // before the discount is applied.
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL;
            }
            // With a rate of zero, the typed discount amount is used as it is. Otherwise the
            // amount is worked out from the bill plus any surcharge. For example, a bill of 40.00
            // at a 10 percent rate gives a discount of 4.00 and leaves 36.00. Run again, it
            // replaces the discount instead of taking it off a second time.
            if (TAXA_DESCONTO == 0)
            {
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL + ACRESCIMO - DESCONTO;
            }
            else
            {
                DESCONTO = (((TOTAL_DA_CONTA_ORIGINAL + ACRESCIMO) * TAXA_DESCONTO) / 100);
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL + ACRESCIMO - DESCONTO;
            }
            // The flag is raised here but never lowered here. A later discount of zero leaves
            // DEU_DESCONTO true until LIMPARCOMMAND or the courtesy reset clears it.
            if (DESCONTO > 0)
            {
                DEU_DESCONTO = true;
            }
        });

        /// <summary>
        /// Mirrors the discount command. A payment already entered is cleared first. A zero rate
        /// uses the typed ACRESCIMO as is, and any other rate is applied to the bill less the
        /// discount. For example, a bill of 40.00 with DESCONTO 4.00 at a 10 percent rate gives
        /// ACRESCIMO 3.60 and a remaining total of 39.60.
        /// </summary>
        public ICommand CALCULAACRESCIMOCOMMAND => new Command(() =>
        {
            if ((DINHEIRO + CHEQUE + CARTAO + CORTESIA + CONVENIO) > 0)
            {
                Application.Current.MainPage.DisplayAlert("Aviso!!", "O ACRÉSCIMO deve ser aplicado ANTES de qualquer forma de Pagamento.", "OK");
                DINHEIRO = CHEQUE = CARTAO = CORTESIA = CONVENIO = 0;
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL;
            }
            if (TAXA_ACRESCIMO == 0)
            {
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - DESCONTO + ACRESCIMO;
            }
            else
            {
                ACRESCIMO = (((TOTAL_DA_CONTA_ORIGINAL - DESCONTO) * TAXA_ACRESCIMO) / 100);
                TOTAL_SERVICO = TOTAL_DA_CONTA_ORIGINAL - DESCONTO + ACRESCIMO;
            }
            // Once this is true, Vai_Totalizando and every REPETE branch skip the TROCO formula
            // and set or keep TROCO at zero, so no change is computed while a surcharge exists.
            if (ACRESCIMO > 0)
            {
                DEU_ACRESCIMO = true;
            }
        });

        /// <summary>
        /// Assigned in the constructor to run ExecuteFinalizarCommandAsync.
        /// Recalcular_Convenio_Selecionado also calls that method directly.
        /// </summary>
        public ICommand FINALIZARCOMMAND { get; set; }

        /// <summary>
        /// The checks run in a fixed order: card chosen, CONVENIO and CORTESIA each within the
        /// bill, then convenio chosen. Each failed check shows an alert that is not awaited and
        /// returns. The return passes through the finally block, which clears the busy state. Only
        /// after all four checks does the payment total decide whether anything is written.
        /// </summary>
        public async Task ExecuteFinalizarCommandAsync()
        {
            try
            {
                // COD_CARTAO reads _caixa.COD_CARTAO, which the SelectedCartao setter fills. With
                // no card picked, it stays at its default, so any CARTAO amount is refused.
                if ((CARTAO > 0) && (COD_CARTAO == 0))
                {
                    Application.Current.MainPage.DisplayAlert("Recebimento", "Selecionar QUAL CARTÃO", "OK").ConfigureAwait(true);
                    return;
                }
                // A CONVENIO over the bill is zeroed here before the alert, so pressing finalize
                // again after a fix starts without that value.
                if (CONVENIO > TOTAL_DA_CONTA_ORIGINAL)
                {
                    CONVENIO = 0;
                    Application.Current.MainPage.DisplayAlert("Erro", "Valor em CONVENIO não pode ser superior ao valor da estadia", "OK").ConfigureAwait(true);
                    return;
                }
                if (CORTESIA > TOTAL_DA_CONTA_ORIGINAL)
                {
                    CORTESIA = 0;
                    Application.Current.MainPage.DisplayAlert("Erro", "Valor em CORTESIA não pode ser superior ao valor da estadia", "OK").ConfigureAwait(true);
                    return;
                }
                // COD_CONVENIO is set only by the SelectedConvenio setter, to the convenio's
                // CPF_CNPJ. This check is what makes the later COD_CONVENIO.Length read possible
                // when CONVENIO is positive.
                if ((CONVENIO > 0) && (COD_CONVENIO == null))
                {
                    Application.Current.MainPage.DisplayAlert("Recebimento", "Selecionar QUAL CONVÊNIO", "OK").ConfigureAwait(true);
                    return;
                }
                // The payment is complete when all payments plus the discount, less the surcharge,
                // reach the original bill. For example, a bill of 50.00 with DINHEIRO 45.00 and
                // DESCONTO 5.00 gives exactly 50.00 and passes. With ACRESCIMO 5.00 instead of the
                // discount, DINHEIRO would need 55.00.
                if (((DINHEIRO + CHEQUE + CARTAO + CONVENIO + CORTESIA + DESCONTO) - ACRESCIMO) >= TOTAL_DA_CONTA_ORIGINAL)
                {
                    IsBusy = true;
                    LoadingMessage = "Gravando...";
                    await Task.Delay(App.DelayIsBusy);

                    // Copies the entry's identity, photos, dates, vehicle, event, room and table
                    // data into the TAB_CAIXA before it is inserted. The payment amounts are
                    // already on _caixa through the bound properties.
                    _caixa.FOTO_1 = _entrada.FOTO_1;
                    _caixa.FOTO_2 = _entrada.FOTO_2;
                    _caixa.FOTO_3 = _entrada.FOTO_3;
                    _caixa.FOTO_4 = _entrada.FOTO_4;
                    _caixa.IDENTIFICADOR = _entrada.IDENTIFICADOR;
                    _caixa.NUMERO_LOJA = _entrada.NUMERO_LOJA;
                    _caixa.OPERADOR = App.COD_OPERADOR;
                    _caixa.NOME_OPERADOR = App.NOME_OPERADOR;
                    _caixa.SEQUENCIAL = _entrada.SEQUENCIAL_ENTRADA;
                    _caixa.DATA_MOVIMENTO = DateTime.Now;
                    _caixa.DATA_ENTRADA = _entrada.DATA_ENTRADA;
                    _caixa.DATA_HORA_VALIDADO = _entrada.DATA_HORA_VALIDADO;
                    // Both checks write ENTROU_COMO on the entry. The convenio check runs second,
                    // so when CORTESIA and CONVENIO are both positive, the value 8 from that
                    // branch is the one kept.
                    if (CORTESIA > 0)
                    {
                        _entrada.ENTROU_COMO = 6;
                    }
                    if (CONVENIO > 0 && COD_CONVENIO.Length > 0)
                    {
                        _entrada.ENTROU_COMO = 8;
                    }
                    _caixa.TIPO_OPERACAO = 3;
                    _caixa.SERVICOS = _entrada.TOTAL_SERVICO;
                    _caixa.ESTADIA = _entrada.TOTAL_ESTADIA;
                    _caixa.TOTAL_TEMPO_UTILIZADO = _entrada.TOTAL_TEMPO_UTILIZADO;
                    _caixa.TOTAL_PERIODO_UTILIZADO = _entrada.TOTAL_PERIODO_UTILIZADO;
                    _caixa.PLACA = _entrada.PLACA;
                    _caixa.MODELO_CARRO = _entrada.MODELO_CARRO;
                    _caixa.FABRICANTE_CARRO = _entrada.FABRICANTE_CARRO;
                    _caixa.COR_CARRO = _entrada.COR_CARRO;
                    _caixa.COD_EVENTO = _entrada.COD_EVENTO;
                    _caixa.NOME_EVENTO = _entrada.NOME_EVENTO;
                    _caixa.EVENTO = _entrada.VALOR_EVENTO;
                    _caixa.COD_SALA = _entrada.COD_SALA;
                    _caixa.NOME_SALA = _entrada.NOME_SALA;
                    _caixa.TABELA_COBRADA = _entrada.COBRA_QUE_TABELA;
                    _caixa.NOME_TABELA = _entrada.NOME_TABELA;
                    _caixa.DESCONTO_PROMO = _entrada.TOTAL_DESC_PROMOCAO;
                    _caixa.QTE_SELO = 0;
                    _caixa.USOU_OPENALPR = _entrada.USOU_OPENALPR;
                    _caixa.RZ = 0;
                    // Id is cleared before the insert. The returned record then replaces _caixa,
                    // and the occurrence checks below read DESCONTO, ACRESCIMO, CONVENIO and
                    // CORTESIA from that returned record.
                    _caixa.Id = null;
                    var l_caixa = await _caixaRepository.InsertCaixa(_caixa).ConfigureAwait(true);
                    _caixa = l_caixa;

                    // One occurrence is always written with the operation type. Further
                    // occurrences follow, one for each condition that holds: services on the
                    // entry, and a positive discount, surcharge, convenio or courtesy.
                    await GravaOcorrencia.Grava_Ocorrencia(_caixa.TIPO_OPERACAO, 0).ConfigureAwait(true);
                    if (_entrada.TOTAL_SERVICO > 0)
                    {
                        await GravaOcorrencia.Grava_Ocorrencia(20, 0).ConfigureAwait(true);
                    }
                    if (_caixa.DESCONTO > 0)
                    {
                        await GravaOcorrencia.Grava_Ocorrencia(23, 0).ConfigureAwait(true);
                    }
                    if (_caixa.ACRESCIMO > 0)
                    {
                        await GravaOcorrencia.Grava_Ocorrencia(24, 0).ConfigureAwait(true);
                    }
                    if (_caixa.CONVENIO > 0)
                    {
                        await GravaOcorrencia.Grava_Ocorrencia(8, 0).ConfigureAwait(true);
                    }
                    if (_caixa.CORTESIA > 0)
                    {
                        await GravaOcorrencia.Grava_Ocorrencia(6, 0).ConfigureAwait(true);
                    }
                    // The entry is deleted only after the cash record and occurrences are written.
                    // If the delete or any later step throws, the catch shows an error, but the
                    // records written so far remain.
                    _entradaRepository = new EntradaRepository();
                    await _entradaRepository.DeleteEntrada(_entrada).ConfigureAwait(true);
                    // The debit reads the convenio's CPF_CNPJ and NOME from SelectedConvenio. It
                    // takes ID_TAB_ENTRADA, PLACA and SEQUENCIAL from the in-memory entry object,
                    // which is still readable after the delete.
                    if (CONVENIO > 0)
                    {
                        var _convenio_entrada = new TAB_CONVENIO_DEBITOS();
                        _convenio_entrada.CPF_CNPJ_CODIGO_CONV = SelectedConvenio.CPF_CNPJ;
                        _convenio_entrada.DATA_HORA = DateTime.Now;
                        _convenio_entrada.FOI_PAGO = 0;
                        _convenio_entrada.ID_TAB_ENTRADA = _entrada.Id;
                        _convenio_entrada.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                        _convenio_entrada.NUMERO_LOJA = App.LOJA_SELECIONADA;
                        _convenio_entrada.PLACA = _entrada.PLACA;
                        _convenio_entrada.SEQUENCIAL = _entrada.SEQUENCIAL_ENTRADA;
                        _convenio_entrada.VALOR_DEBITO = CONVENIO;
                        _convenio_entrada.NOME = SelectedConvenio.NOME;
                        var l_convenio_debitos = await _convenioRepository.InsertConvenioDebito(_convenio_entrada).ConfigureAwait(true);
                    }
                    if (_servicos != null && _servicos.Count > 0)
                    {
                        LoadingMessage = "Gravando serviços...";
                        // The same _servicoVendido object is filled for each service. After each
                        // insert it is replaced by the returned record, and its Id is set to null
                        // so the next pass starts without one. QTE_SERVICO is cast to decimal for
                        // the sold-service record.
                        foreach (var _serv in _servicos)
                        {
                            _servicoVendido.ID_TAB_ENTRADA = _serv.Id;
                            _servicoVendido.SEQUENCIAL = _serv.SEQ_ENTRADA;
                            _servicoVendido.CODIGO_SERVICO = _serv.CODIGO_SERVICO;
                            _servicoVendido.DESCRICAO_SERVICO = _serv.DESCRICAO_SERVICO;
                            _servicoVendido.VALOR_SERVICO = _serv.VALOR_SERVICO;
                            _servicoVendido.TOTAL_SERVICO = _serv.TOTAL_SERVICO;
                            _servicoVendido.DATA_SERVICO = DateTime.Now;
                            _servicoVendido.QTE_SERVICO = (decimal)_serv.QTE_SERVICO;
                            _servicoVendido.OPERADOR = App.COD_OPERADOR;
                            _servicoVendido.NOME_OPERADOR = App.NOME_OPERADOR;
                            _servicoVendido.RZ = 0;
                            var L_ServicoVendido = await _ServicoVendidoRepostory.InsertServicoVendido(_servicoVendido).ConfigureAwait(true);
                            _servicoVendido = L_ServicoVendido;
                            _servicoVendido.Id = null;
                        }
                    }
                    // Printing is offered only when EMITE_RECIBO equals 1 and App.USA_IMPRESSORA
                    // is set, and only if the operator confirms.
                    if (App.PARAMETROS.EMITE_RECIBO == 1 && App.USA_IMPRESSORA)
                    {
                        if (await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja imprimir o Recibo ?", "Sim", "Não").ConfigureAwait(true))
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);
                            var _AvulsoRepositorio = new ClientesAvulsosRepository();
                            var _Avulso = await _AvulsoRepositorio.GetClienteAvulso(_entrada.CPF_CNPJ_MENSALISTA).ConfigureAwait(true);
                            ImprimeRecibo PRT = new ImprimeRecibo();
                            // The receipt is printed from the inserted _caixa, SelectedConvenio
                            // and the service list. A false result shows the printer setup alert,
                            // and the flow then goes on to the optional second copy.
                            var imprimiu = await PRT.Imprime_Recibo_Caixa("", _caixa, SelectedConvenio, null, _servicos).ConfigureAwait(true);
                            IsBusy = false;
                            LoadingMessage = string.Empty;
                            await Task.Delay(30).ConfigureAwait(true);
                            if (!imprimiu)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK").ConfigureAwait(true);
                            }
                            // The second copy is offered whenever EMITE_2_RECIBOS equals 1,
                            // whether or not the first copy printed.
                            if (App.PARAMETROS.EMITE_2_RECIBOS == 1)
                            {
                                if (await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja o segundo Recibo ?", "Sim", "Não").ConfigureAwait(true))
                                {
                                    IsBusy = true;
                                    LoadingMessage = "Imprimindo...";
                                    await Task.Delay(App.DelayIsBusy);
                                    imprimiu = await PRT.Imprime_Recibo_Caixa("", _caixa, SelectedConvenio, null, _servicos).ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = string.Empty;
                                    await Task.Delay(30).ConfigureAwait(true);
                                }
                            }
                        }
                    }
                    // The document number comes from the entry's CPF_CNPJ_CLIENTE, and the name
                    // sent with the note is the entry's PLACA. Either one stays empty when the
                    // entry field is null or empty.
                    string CPF_CNPJ = "";
                    string NOME_CLIENTE = "";

                    if (!string.IsNullOrEmpty(_entrada.CPF_CNPJ_CLIENTE))
                    {
                        CPF_CNPJ = _entrada.CPF_CNPJ_CLIENTE;
                    }
                    if (!string.IsNullOrEmpty(_entrada.PLACA))
                    {
                        NOME_CLIENTE = _entrada.PLACA;
                    }

                    var EMITENOTA = false;
                    // A note is offered only when there is no CONVENIO or CORTESIA amount, and
                    // only if GERA_RPS or GERA_NFSE equals 1.
                    if (CONVENIO == 0 && CORTESIA == 0)
                    {
                        if (App.PARAMETROS.GERA_RPS == 1 || App.PARAMETROS.GERA_NFSE == 1)
                        {
                            if (await Application.Current.MainPage.DisplayAlert("Emite NFSe/RPS", "Deseja emitir a NFSe/RPS para ser convertida posteriormente ?", "Sim", "Não").ConfigureAwait(true))
                            {
                                EMITENOTA = true;
                            }
                        }
                    }

                    if (EMITENOTA)
                    {
                        bool VaiEmitirNota = true;

                        // The operator is asked for a document only when the entry has none. The
                        // loop repeats after each invalid number and stops on an empty answer or
                        // on one that Valida.valida_CPF_CNPJ accepts. The prompt title depends on
                        // GERA_RPS.
                        if (string.IsNullOrEmpty(CPF_CNPJ))
                        {
                            while (true)
                            {
                                if (App.PARAMETROS.GERA_RPS == 1)
                                {
                                    var CPF_CNPJ_RPS = await UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig
                                    {
                                        Title = "Digite o CPF / CNPJ para RPS",
                                        Message = "",
                                        IsCancellable = false,
                                        InputType = Acr.UserDialogs.InputType.Number,
                                        OnTextChanged = (args) =>
                                        {
                                            // Upper-cases the prompt text as it is typed. The
                                            // prompt uses numeric input.
                                            args.Value = args.Value.ToUpper();
                                        }
                                    }).ConfigureAwait(true);
                                    CPF_CNPJ = CPF_CNPJ_RPS.Text;
                                }
                                else
                                {
                                    var CPF_CNPJ_NFSe = await UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig
                                    {
                                        Title = "Digite o CPF / CNPJ para NFSe",
                                        Message = "",
                                        IsCancellable = false,
                                        InputType = Acr.UserDialogs.InputType.Number,
                                        OnTextChanged = (args) =>
                                        {
                                            args.Value = args.Value.ToUpper();
                                        }
                                    }).ConfigureAwait(true);
                                    CPF_CNPJ = CPF_CNPJ_NFSe.Text;
                                }
                                if (string.IsNullOrEmpty(CPF_CNPJ))
                                { break; }
                                else
                                {
                                    if (Valida.valida_CPF_CNPJ(CPF_CNPJ))
                                    {
                                        VaiEmitirNota = true;
                                        break;
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Erro !!", "CPF / CNPJ INVÁLIDO !!!", "Ok").ConfigureAwait(true);
                                    }
                                }
                            }
                            // An empty document after the loop leads to a yes/no question.
                            // Answering no sets VaiEmitirNota to false and skips emission. The
                            // wording of the question depends on GERA_RPS.
                            if (string.IsNullOrEmpty(CPF_CNPJ))
                            {
                                if (App.PARAMETROS.GERA_RPS == 1)
                                {
                                    if (await Application.Current.MainPage.DisplayAlert("Aviso !!", "Deseja Emitir RPS sem informar CPF/CNPJ ?", "Sim", "Não").ConfigureAwait(true))
                                    {
                                        VaiEmitirNota = true;
                                    }
                                    else
                                    {
                                        VaiEmitirNota = false;
                                    }
                                }
                                else
                                {
                                    if (await Application.Current.MainPage.DisplayAlert("Aviso !!", "Deseja Emitir NFSe/RPS sem informar CPF/CNPJ ?", "Sim", "Não").ConfigureAwait(true))
                                    {
                                        VaiEmitirNota = true;
                                    }
                                    else
                                    {
                                        VaiEmitirNota = false;
                                    }
                                }
                            }
                        }
                        if (VaiEmitirNota)
                        {
                            IsBusy = true;
                            LoadingMessage = "Emitindo NFSe/RPS";
                            await Task.Delay(App.DelayIsBusy);
                            Emite_RPS_NFSE em_Nota = new Emite_RPS_NFSE();
                            // The note amounts come from the inserted _caixa: A_RECEBER, DESCONTO
                            // and ACRESCIMO, along with the document and name gathered above.
                            await em_Nota.Emite_Nota(CPF_CNPJ, NOME_CLIENTE, _caixa.A_RECEBER, _caixa.DESCONTO, _caixa.ACRESCIMO).ConfigureAwait(true);
                            IsBusy = false;
                            LoadingMessage = string.Empty;
                            await Task.Delay(80).ConfigureAwait(true);
                        }
                    }
                    // Navigation back happens only on the complete-payment path, after the
                    // printing and note steps, whatever the operator chose in them.
                    BackToHome.VoltarNome(_navigation);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Recebimento", "Valor INCOMPLETO", "OK").ConfigureAwait(true);
                }
                // Ends the complete and the incomplete paths alike. The finally block below still
                // runs, so the busy overlay is cleared in both cases.
                return;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "FinalizarRec", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Also runs after each validation return and after an exception, so the screen
                // never stays busy because of this method.
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }

        #endregion Carrega Listas

        #region Property Bindings

        /// <summary>
        /// The amount still owed. It is updated by the REPETE commands, by discount and surcharge,
        /// and by convenio selection, but not by the payment setters themselves.
        /// </summary>
        public decimal TOTAL_SERVICO
        {
            get
            {
                return _total_servico;
            }
            set
            {
                _total_servico = value;
                NotifyPropertyChanged(nameof(TOTAL_SERVICO));
            }
        }

        /// <summary>
        /// A public auto-property behind TEM_CARTAO. Assigning it directly skips the notification
        /// that TEM_CARTAO raises.
        /// </summary>
        public bool _temCartao { get; set; }
        public bool TEM_CARTAO
        {
            get
            {
                return _temCartao;
            }
            set
            {
                _temCartao = value;
                NotifyPropertyChanged(nameof(TEM_CARTAO));
            }
        }

        private List<TAB_CARTOES> _cartaoList;
        public List<TAB_CARTOES> CartaoList
        {
            get { return _cartaoList; }
            set
            {
                _cartaoList = value;
                NotifyPropertyChanged(nameof(CartaoList));
            }
        }
        private TAB_CARTOES _selectedCartao;
        /// <summary>
        /// A null value is ignored, so clearing the picker keeps the previous card. The card code
        /// and name are written straight to _caixa, so the COD_CARTAO and NOME_CARTAO bindings get
        /// no notification from here.
        /// </summary>
        public TAB_CARTOES SelectedCartao
        {
            get
            {
                return _selectedCartao;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                _selectedCartao = value;
                _caixa.COD_CARTAO = _selectedCartao.COD_CARTAO;
                _caixa.NOME_CARTAO = _selectedCartao.NOME_CARTAO;
                NotifyPropertyChanged(nameof(SelectedCartao));
            }
        }

        public bool _temConvenio { get; set; }
        public bool TEM_CONVENIO
        {
            get
            {
                return _temConvenio;
            }
            set
            {
                _temConvenio = value;
                NotifyPropertyChanged(nameof(TEM_CONVENIO));
            }
        }

        private List<TAB_CONVENIO> _convenioList;

        public List<TAB_CONVENIO> ConvenioList
        {
            get { return _convenioList; }
            set
            {
                _convenioList = value;
                NotifyPropertyChanged(nameof(ConvenioList));
            }
        }

        /// <summary>
        /// Puts the whole remaining total into CONVENIO and sets TOTAL_SERVICO to zero. For
        /// example, with 30.00 still owed, CONVENIO becomes 30.00, CONVENIO_GUARDA_DEBITO becomes
        /// 30.00 and TOTAL_SERVICO becomes 0.
        /// </summary>
        public async Task Recalcular_Convenio_Selecionado(TAB_CONVENIO SelectedConvenio)
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Convênio...";
                await Task.Delay(App.DelayIsBusy);
                CONVENIO = TOTAL_SERVICO;
                // Replaces the CONVENIO_REEMBOLSO value that the SelectedConvenio setter stored
                // just before, so the remaining total is what stays in CONVENIO_GUARDA_DEBITO.
                _entrada.CONVENIO_GUARDA_DEBITO = TOTAL_SERVICO;
                CONVENIO = TOTAL_SERVICO;
                TOTAL_SERVICO = 0;
                if (TOTAL_SERVICO == 0)
                {
                    // Finalization starts on its own only when the entry itself has a service
                    // total of zero. Otherwise the operator still presses finalize.
                    if (_entrada.TOTAL_SERVICO == 0)
                    {
                        await ExecuteFinalizarCommandAsync().ConfigureAwait(true);
                    }
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !!", "REcalcularConvenioSelecionado", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }

        private TAB_CONVENIO _selectedConvenio;

        /// <summary>
        /// A null value is ignored. A real selection writes the convenio code and name to _caixa,
        /// stores CONVENIO_REEMBOLSO on the entry, and starts the recalculation.
        /// </summary>
        public TAB_CONVENIO SelectedConvenio
        {
            get
            {
                return _selectedConvenio;
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                _selectedConvenio = value;
                _caixa.COD_CONVENIO = _selectedConvenio.CPF_CNPJ;
                _caixa.NOME_CONVENIO = _selectedConvenio.NOME;
                _entrada.CONVENIO_GUARDA_DEBITO = _selectedConvenio.CONVENIO_REEMBOLSO;
                // Started without being awaited. The recalculation runs up to its first await,
                // setting the busy state, and then the setter raises its notification while the
                // rest continues later.
                Recalcular_Convenio_Selecionado(SelectedConvenio);
                NotifyPropertyChanged(nameof(SelectedConvenio));
            }
        }

        public int _da_desconto_acrescimo { get; set; }
        /// <summary>
        /// Copied from App.PARAMETROS in the constructor. It is exposed for binding and is not
        /// checked by any command in this class.
        /// </summary>
        public int PERMITE_DAR_DESCONTO_ACRESCIMO
        {
            get
            {
                return _da_desconto_acrescimo;
            }
            set
            {
                _da_desconto_acrescimo = value;
                NotifyPropertyChanged(nameof(PERMITE_DAR_DESCONTO_ACRESCIMO));
            }
        }

        public int _da_cortesia { get; set; }
        public int PERMITE_DAR_CORTESIA
        {
            get
            {
                return _da_cortesia;
            }
            set
            {
                _da_cortesia = value;
                NotifyPropertyChanged(nameof(PERMITE_DAR_CORTESIA));
            }
        }

        private decimal _tx_desconto { get; set; }

        /// <summary>
        /// A percentage. Zero makes the discount command use the typed DESCONTO as is, and any
        /// other value makes it compute DESCONTO from the bill plus the surcharge.
        /// </summary>
        public decimal TAXA_DESCONTO
        {
            get
            {
                return _tx_desconto;
            }
            set
            {
                _tx_desconto = value;
                NotifyPropertyChanged(nameof(TAXA_DESCONTO));
            }
        }

        private decimal _tx_acrescimo { get; set; }

        /// <summary>
        /// A percentage applied to the bill less the discount. Zero means the typed ACRESCIMO is
        /// used as is.
        /// </summary>
        public decimal TAXA_ACRESCIMO
        {
            get
            {
                return _tx_acrescimo;
            }
            set
            {
                _tx_acrescimo = value;
                NotifyPropertyChanged(nameof(TAXA_ACRESCIMO));
            }
        }

        /// <summary>
        /// Reads and writes _caixa.DINHEIRO, so the stored value is the one inserted. After
        /// notifying, it runs Vai_Totalizando. That method has no await, so TROCO is updated before
        /// the setter returns.
        /// </summary>
        public decimal DINHEIRO
        {
            get
            {
                return _caixa.DINHEIRO;
            }
            set
            {
                _caixa.DINHEIRO = value;
                NotifyPropertyChanged(nameof(DINHEIRO));
                Vai_Totalizando();
            }
        }
        public decimal CHEQUE
        {
            get
            {
                return _caixa.CHEQUE;
            }
            set
            {
                _caixa.CHEQUE = value;
                NotifyPropertyChanged(nameof(CHEQUE));
                Vai_Totalizando();
            }
        }
        /// <summary>
        /// Read by finalization to require a chosen card whenever CARTAO is positive.
        /// </summary>
        public int COD_CARTAO
        {
            get
            {
                return _caixa.COD_CARTAO;
            }
            set
            {
                _caixa.COD_CARTAO = value;
                NotifyPropertyChanged(nameof(COD_CARTAO));
            }
        }
        public decimal CARTAO
        {
            get
            {
                return _caixa.CARTAO;
            }
            set
            {
                _caixa.CARTAO = value;
                NotifyPropertyChanged(nameof(CARTAO));
                Vai_Totalizando();
            }
        }
        public string NOME_CARTAO
        {
            get
            {
                return _caixa.NOME_CARTAO;
            }
            set
            {
                _caixa.NOME_CARTAO = value;
                NotifyPropertyChanged(nameof(NOME_CARTAO));
            }
        }
        /// <summary>
        /// Finalization requires it to be non-null when CONVENIO is positive. Its length is then
        /// used to decide ENTROU_COMO.
        /// </summary>
        public string COD_CONVENIO
        {
            get
            {
                return _caixa.COD_CONVENIO;
            }
            set
            {
                _caixa.COD_CONVENIO = value;
                NotifyPropertyChanged(nameof(COD_CONVENIO));
            }
        }
        public decimal CONVENIO
        {
            get
            {
                return _caixa.CONVENIO;
            }
            set
            {
                _caixa.CONVENIO = value;
                NotifyPropertyChanged(nameof(CONVENIO));
                Vai_Totalizando();
            }
        }
        public string NOME_CONVENIO
        {
            get
            {
                return _caixa.NOME_CONVENIO;
            }
            set
            {
                _caixa.NOME_CONVENIO = value;
                NotifyPropertyChanged(nameof(NOME_CONVENIO));
            }
        }
        /// <summary>
        /// Set only by Vai_Totalizando, the REPETE commands and the resets. It becomes part of the
        /// inserted cash record.
        /// </summary>
        public decimal TROCO
        {
            get
            {
                return _caixa.TROCO;
            }
            set
            {
                _caixa.TROCO = value;
                NotifyPropertyChanged(nameof(TROCO));
            }
        }
        public decimal CORTESIA
        {
            get
            {
                return _caixa.CORTESIA;
            }
            set
            {
                _caixa.CORTESIA = value;
                NotifyPropertyChanged(nameof(CORTESIA));
                Vai_Totalizando();
            }
        }
        /// <summary>
        /// Seeded with the entry total by the constructor and by the load, both of which bypass
        /// this setter. Finalization sends it to note emission.
        /// </summary>
        public decimal A_RECEBER
        {
            get
            {
                return _caixa.A_RECEBER;
            }
            set
            {
                _caixa.A_RECEBER = value;
                NotifyPropertyChanged(nameof(A_RECEBER));
            }
        }
        /// <summary>
        /// Unlike the payment setters, it does not call Vai_Totalizando. TROCO is recomputed only
        /// on the next payment change or REPETE command.
        /// </summary>
        public decimal ACRESCIMO
        {
            get
            {
                return _caixa.ACRESCIMO;
            }
            set
            {
                _caixa.ACRESCIMO = value;
                NotifyPropertyChanged(nameof(ACRESCIMO));
            }
        }
        /// <summary>
        /// Like ACRESCIMO, it does not call Vai_Totalizando when it changes.
        /// </summary>
        public decimal DESCONTO
        {
            get
            {
                return _caixa.DESCONTO;
            }
            set
            {
                _caixa.DESCONTO = value;
                NotifyPropertyChanged(nameof(DESCONTO));
            }
        }
        public bool _deuAcrescimo { get; set; }
        /// <summary>
        /// When true, change is not computed anywhere in this class. It is cleared only by
        /// LIMPARCOMMAND, the courtesy reset and the constructor.
        /// </summary>
        public bool DEU_ACRESCIMO
        {
            get
            {
                return _deuAcrescimo;
            }
            set
            {
                _deuAcrescimo = value;
                NotifyPropertyChanged(nameof(DEU_ACRESCIMO));
            }
        }
        public bool _deuDesconto { get; set; }
        public bool DEU_DESCONTO
        {
            get
            {
                return _deuDesconto;
            }
            set
            {
                _deuDesconto = value;
                NotifyPropertyChanged(nameof(DEU_DESCONTO));
            }
        }
        /// <summary>
        /// This property and the ones after it wrap _caixa fields one to one. Finalization
        /// overwrites OPERADOR, SEQUENCIAL, DATA_MOVIMENTO, TIPO_OPERACAO, TOTAL_TEMPO_UTILIZADO,
        /// SERVICOS, PLACA and RZ straight on _caixa, so values bound here before finalizing are
        /// replaced.
        /// </summary>
        public int OPERADOR
        {
            get
            {
                return _caixa.OPERADOR;
            }
            set
            {
                _caixa.OPERADOR = value;
                NotifyPropertyChanged(nameof(OPERADOR));
            }
        }
        public int SEQUENCIAL
        {
            get
            {
                return _caixa.SEQUENCIAL;
            }
            set
            {
                _caixa.SEQUENCIAL = value;
                NotifyPropertyChanged(nameof(SEQUENCIAL));
            }
        }
        public DateTime DATA_MOVIMENTO
        {
            get
            {
                return _caixa.DATA_MOVIMENTO;
            }
            set
            {
                _caixa.DATA_MOVIMENTO = value;
                NotifyPropertyChanged(nameof(DATA_MOVIMENTO));
            }
        }
        public int TIPO_OPERACAO
        {
            get
            {
                return _caixa.TIPO_OPERACAO;
            }
            set
            {
                _caixa.TIPO_OPERACAO = value;
                NotifyPropertyChanged(nameof(TIPO_OPERACAO));
            }
        }
        public int TOTAL_TEMPO_UTILIZADO
        {
            get
            {
                return _caixa.TOTAL_TEMPO_UTILIZADO;
            }
            set
            {
                _caixa.TOTAL_TEMPO_UTILIZADO = value;
                NotifyPropertyChanged(nameof(TOTAL_TEMPO_UTILIZADO));
            }
        }
        public decimal SERVICOS
        {
            get
            {
                return _caixa.SERVICOS;
            }
            set
            {
                _caixa.SERVICOS = value;
                NotifyPropertyChanged(nameof(SERVICOS));
            }
        }
        public string PLACA
        {
            get
            {
                return _caixa.PLACA;
            }
            set
            {
                _caixa.PLACA = value;
                NotifyPropertyChanged(nameof(PLACA));
            }
        }
        public int RZ
        {
            get
            {
                return _caixa.RZ;
            }
            set
            {
                _caixa.RZ = value;
                NotifyPropertyChanged(nameof(RZ));
            }
        }

        #endregion Property Bindings

        #region NÃO SEI UTILIDADE

        /// <summary>
        /// A public field behind LoadingMessage. Writing it directly skips the notification.
        /// </summary>
        public string loadingMessage;
        bool isbusy;

        public ICommand BACKTOHOME { get; private set; }

        /// <summary>
        /// Does nothing while IsBusy is set. Because the constructor starts busy, back navigation
        /// waits until the load or a finalization has cleared the flag.
        /// </summary>
        private void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        public string LoadingMessage
        {
            get
            {
                return loadingMessage;
            }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }
        public bool IsBusy
        {
            get
            {
                return isbusy;
            }
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is given. Every setter here
        /// passes nameof explicitly, so the notified name matches the property.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion NÃO SEI UTILIDADE
    }
}
