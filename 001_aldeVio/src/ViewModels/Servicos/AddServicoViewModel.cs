/*
 * Creates a new TAB_SERVICOS from the bound fields. AddServicoCommand validates the record, then
 * looks up the entered CODIGO_SERVICO and refuses a duplicate. It then asks for confirmation,
 * strips accents from DESCRICAO, inserts the record and pops the page. IsBusy blocks a second run
 * while one is in progress and is reset in the finally block on every path.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.Validator.Servicos;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Servicos
{
    public class AddServicoViewModel : BaseServicoViewModel
    {
        public ICommand BACKTOHOME { get; private set; }
        public ICommand AddServicoCommand { get; private set; }
        public AddServicoViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _servicoValidator = new ServicoValidador();
            _servico = new TAB_SERVICOS();

            _servicoRepository = new ServicoRepository();

            AddServicoCommand = new Command(async () => await ExecuteAddServicoCommandAsync().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());
            // Must come after _servico is created, because the setter writes into it; new records
            // therefore start with PRECO_FIXO at 1.
            PRECO_FIXO = 1;
        }

        private void VoltarInicio()
        {
            if (!IsBusy)
                BackToHome.VoltarNome(_navigation);
        }
        private async Task ExecuteAddServicoCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;


                ValidationResult _validation = _servicoValidator.Validate(_servico);

                if (_validation.IsValid)
                {
                    LoadingMessage = "Consultando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);

                    // The result is dereferenced immediately, so the repository has to return an
                    // object even for an unused code; a null result would land in the catch.
                    TAB_SERVICOS _servicoTemp = await _servicoRepository.GetServico(_servico.CODIGO_SERVICO).ConfigureAwait(true);

                    // Example: entering code 15 when a stored service already has code 15 returns
                    // that record with a set IDENTIFICADOR, so the user is told it exists and the
                    // page closes without saving.
                    if (_servicoTemp.IDENTIFICADOR != null)
                        if (_servicoTemp.CODIGO_SERVICO == _servico.CODIGO_SERVICO)
                        {
                            // Busy state is cleared before the alert, so the dialog does not
                            // appear alongside the loading display.
                            LoadingMessage = string.Empty;
                            IsBusy = false;
                            await Application.Current.MainPage.DisplayAlert("Atenção !", "Este Serviço já existe", "OK").ConfigureAwait(true);
                            await _navigation.PopAsync().ConfigureAwait(true);
                            return;
                        }

                    // Choosing Cancel saves nothing and leaves the form open with its values; the
                    // finally block clears the busy state.
                    if (await Application.Current.MainPage.DisplayAlert("Adiciona Serviço", "Deseja salvar este Serviço ?", "OK", "Cancelar").ConfigureAwait(true))
                    {
                        LoadingMessage = "Incluindo...";
                        IsBusy = true;
                        await Task.Delay(App.DelayIsBusy);
                        _servico.DESCRICAO = formatar_string.RemoverAcentuacao(_servico.DESCRICAO);
                        TAB_SERVICOS _servicoNew = await _servicoRepository.InsertServico(_servico).ConfigureAwait(true);
                        // _servico now refers to the record returned by InsertServico, just before
                        // the page is popped.
                        _servico = _servicoNew;
                        await _navigation.PopAsync().ConfigureAwait(true);
                    }
                }
                else
                {
                    // All validation errors are joined, one per line, into a single alert.
                    string messagem = _validation.IsValid ? "Success!" : string.Join(Environment.NewLine, _validation.Errors);
                    await Application.Current.MainPage.DisplayAlert("Adiciona Serviço", messagem, "Ok").ConfigureAwait(true);
                }   
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "AddServico", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
