/*
 * Drives the parameter editing page. It loads the stored settings record into the inherited
 * _parametro, lets bound properties edit it, then validates and saves it, or deletes it after
 * confirmation. Commands built in the constructor await with ConfigureAwait(true), so
 * notifications and alerts resume on the captured UI context. IsBusy acts as a guard: the update
 * and back commands do nothing while a load or save runs. After a save, App.PARAMETROS is pointed
 * at the edited record, and follow-up checks warn about missing setup before the page is popped.
 */
using aldeVio.Models;
using aldeVio.Utils;
using System;
using Xamarin.Forms;
using System.Windows.Input;
using aldeVio.Services.Parametros;
using aldeVio.Validator.Parametros;
using System.Threading.Tasks;
using aldeVio.Services.Servicos;
using System.Collections.Generic;
using aldeVio.Services.Mensagens;


namespace aldeVio.ViewModels.Parametros
{
    public class DetalheParametrosViewModel : BaseParametroViewModel
    {
        public ICommand UpdateParametroCommand { get; private set; }
        public ICommand DeleteAllParametroCommand { get; private set; }
        public ICommand LoadParametroCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }

        /// <summary>
        /// Starts from an empty record carrying only INX, so bindings can read properties before
        /// the load command runs. GERA_NFSE and CONTROLA_SERVICO go through their setters and raise
        /// notifications, but neither value clears a partner flag: 0 for NFSE and 1 for service
        /// trigger no rule. These defaults are lost when the load command replaces _parametro.
        /// </summary>
        public DetalheParametrosViewModel(INavigation navigation, int INX)
        {
            _navigation = navigation;
            _parametroValidator = new ParametroValidador();

            _parametro = new TAB_PARAMETROS();
            _parametro.INX = INX;
            _parametroRepository = new ParametroRepository();

            UpdateParametroCommand = new Xamarin.Forms.Command(async () => await UpdateParametro().ConfigureAwait(true));
            DeleteAllParametroCommand = new Xamarin.Forms.Command(async () => await DeleteAllParametro().ConfigureAwait(true));
            BACKTOHOME = new Xamarin.Forms.Command(() => VoltarInicio());
            LoadParametroCommand = new Xamarin.Forms.Command(async () => await ExecuteLoadParametroCommandAsync().ConfigureAwait(true));
            GERA_NFSE = 0;
            CONTROLA_SERVICO = 1;

        }
        /// <summary>
        /// Ignored while busy, so the page is not left during a load or save.
        /// </summary>
        private void VoltarInicio()
        {
            if (!this.IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        /// <summary>
        /// Runs the delay, the fetch and the notifications inside one try block, so a failure at
        /// any step ends in the same generic alert.
        /// </summary>
        private async Task ExecuteLoadParametroCommandAsync()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Carregando...";
                await Task.Delay(App.DelayIsBusy);
                // A record whose IDENTIFICADOR is null is treated as nothing stored, and
                // CriaPadrao supplies a default record in its place.
                TAB_PARAMETROS resp = await _parametroRepository.GetAllParametro().ConfigureAwait(true);
                if (resp.IDENTIFICADOR == null)
                {
                    TAB_PARAMETROS nulo = await _parametroRepository.CriaPadrao().ConfigureAwait(true);
                    _parametro = nulo;
                }
                else
                {
                    _parametro = resp;
                }
                // Publishes the loaded record app-wide. Each property is then notified by name
                // because _parametro was swapped without its setters running, and a property left
                // out of this list would keep showing its old value.
                App.PARAMETROS = _parametro;
                NotifyPropertyChanged("EMITE_2_ENTRADAS");
                NotifyPropertyChanged("EMITE_RECIBO");
                NotifyPropertyChanged("EMITE_2_RECIBOS");
                NotifyPropertyChanged("EMITE_RECIBO_DIRETO");
                NotifyPropertyChanged("EMITE_RECIBO_CONTA_ZERADA");
                NotifyPropertyChanged("IMPRIME_MSG");
                NotifyPropertyChanged("USA_PROMOCAO");
                NotifyPropertyChanged("TEMPO_PROMOCAO");
                NotifyPropertyChanged("VALOR_DESCONTO_PROMOCAO");
                NotifyPropertyChanged("PERMITE_DAR_DESCONTO_ACRESCIMO");
                NotifyPropertyChanged("PERMITE_DAR_CORTESIA");
                NotifyPropertyChanged("TOLERANCIA_MINUTOS_SAIDA");
                NotifyPropertyChanged("USA_TABELA_SEGUNDA");
                NotifyPropertyChanged("USA_TABELA_TERCA");
                NotifyPropertyChanged("USA_TABELA_QUARTA");
                NotifyPropertyChanged("USA_TABELA_QUINTA");
                NotifyPropertyChanged("USA_TABELA_SEXTA");
                NotifyPropertyChanged("USA_TABELA_SABADO");
                NotifyPropertyChanged("USA_TABELA_DOMINGO");
                NotifyPropertyChanged("TOLERANCIA_ENTRADA");
                NotifyPropertyChanged("GERA_RPS");
                NotifyPropertyChanged("GERA_NFSE");
                NotifyPropertyChanged("SERVICO_RPS");
                NotifyPropertyChanged("CONTROLA_MARCA_MODELO");
                NotifyPropertyChanged("CONTROLA_COR");
                NotifyPropertyChanged("CONTROLA_VAGA_SALA");
                NotifyPropertyChanged("CONTROLA_SERVICO");
                NotifyPropertyChanged("CONTROLA_BOX");
                NotifyPropertyChanged("CONTROLA_EVENTO");
                NotifyPropertyChanged("PEDE_TAB_ENTRADA");
                NotifyPropertyChanged("PEGA_DADOS_CLIENTE");
                NotifyPropertyChanged("AVULSOS_SO_SERVICO");
                NotifyPropertyChanged("IMPRIME_CODIGO_BARRAS");
                NotifyPropertyChanged("IMPRIME_CODIGO_QRCODE");
                NotifyPropertyChanged("NUMERO_LOJA");
                NotifyPropertyChanged("PERGUNTA_IMPRIME");
                NotifyPropertyChanged("IMPRIME_CUPOM_ABERTURA");
                NotifyPropertyChanged("ENTRADA_POR_SEQUENCIAL");
                NotifyPropertyChanged("ENTRADA_POR_PLACA");
                NotifyPropertyChanged("IMPOSTO_TOTAL");
                NotifyPropertyChanged("PEDE_SO_FABRICANTE");
                NotifyPropertyChanged("PEDE_AVARIA");
                NotifyPropertyChanged("TROCA_TABELA_APOS");
                NotifyPropertyChanged("TABELA_APOS_HORA");
                NotifyPropertyChanged("QUE_HORA_APOS");
                NotifyPropertyChanged("ZERA_SEQ_ENTRADA");
                NotifyPropertyChanged("TIRA_FOTO");
                NotifyPropertyChanged("USA_RECALCULO");
                NotifyPropertyChanged("EVENTO_COM_AVULSO");
                NotifyPropertyChanged("PEDE_DECLARACAO_OBJETOS");
                NotifyPropertyChanged("USA_VOZ_PEDE_PLACA");
                NotifyPropertyChanged("IMPRIME_FOTO_CUPOM");
                NotifyPropertyChanged("VOLTA_INICIO_ENTRADA");
                NotifyPropertyChanged("TABELA_LIMITA_VALOR_MAXIMO_CONTA");
            }
            catch 
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "Loadparametros", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on success and on failure, so the busy overlay always closes and the
                // guarded commands work again.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        async Task UpdateParametro()
        {
            // Returns at once while a load or another save is running. IsBusy is set before the
            // first await below, so a second invocation during a save does nothing.
            if (IsBusy)
                return;
            try
            {
                var results = _parametroValidator.Validate(_parametro);
                if (results.IsValid)
                {
                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    // INX is set to 2 on every save, whatever value the constructor or the load
                    // left in it.
                    _parametro.INX = 2;                 
                    // SERVICO_RPS is normalized with RemoverAcentuacao before storage, so the
                    // saved text and the text bound afterwards can differ from what was typed.
                    _parametro.SERVICO_RPS = formatar_string.RemoverAcentuacao(_parametro.SERVICO_RPS);
                    await _parametroRepository.UpdateParametro(_parametro).ConfigureAwait(true);
                    NotifyPropertyChanged("ParametroList");
                    App.PARAMETROS = _parametro;

                    // The post-save checks only warn. A missing message setup or an empty service
                    // list shows an alert, but the update stands and the page still pops.
                    if (App.PARAMETROS.IMPRIME_MSG == 1)
                    {
                        LoadingMessage = "Check mensagem...";
                        IMensagemRepository _mensagemRepository = new MensagemRepository();
                        TAB_MSG mensagens = await _mensagemRepository.GetAllMensagem().ConfigureAwait(true);
                        if (mensagens.IDENTIFICADOR == null)
                        {
                            await Application.Current.MainPage.DisplayAlert("Falta cadastro", "Programar Mensagens", "OK").ConfigureAwait(true);
                        }
                    }
                    if (App.PARAMETROS.CONTROLA_SERVICO == 1)
                    {
                        LoadingMessage = "Check serviços...";
                        IServicoRepository _servicoRepository = new ServicoRepository();
                        List<TAB_SERVICOS> servicos = await _servicoRepository.GetAllServico().ConfigureAwait(true);
                        // A null list skips the warning silently; only an empty list triggers it.
                        if (servicos != null)
                        {
                            if (servicos.Count == 0)
                            {
                                await Application.Current.MainPage.DisplayAlert("Falta cadastro", "Programar os Serviços", "OK").ConfigureAwait(true);
                            }
                        }
                    }
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                {
                    // Shows only the first validation error. Nothing is saved and the page stays
                    // open.
                    await Application.Current.MainPage.DisplayAlert("Adiciona Parâmetros", results.Errors[0].ErrorMessage, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "UpdateParametro", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
        /// <summary>
        /// Deletes the record held in _parametro only when the user confirms with OK; Cancel does
        /// nothing. This runs without the IsBusy guard or a busy message, then pops the page.
        /// </summary>
        async Task DeleteAllParametro()
        {
            if (await Application.Current.MainPage.DisplayAlert("Parametros", "Apaga Parametros ?", "OK", "Cancelar").ConfigureAwait(true))
            {
                await _parametroRepository.DeleteParametro(_parametro).ConfigureAwait(true);
                NotifyPropertyChanged("ParametroList");
                await _navigation.PopAsync().ConfigureAwait(true);
            }
        }
    }
}
