/*
 * Edits or deletes one existing service passed in by the caller. UpdateServicoCommand validates
 * the record, removes accents from DESCRICAO, saves it and pops the page. DeleteServicoCommand
 * asks for confirmation, deletes the record and pops the page, and BACKTOHOME leaves only when
 * idle. Both async commands return at once if IsBusy is set. They clear the busy state in finally,
 * even after the page has been popped or an error alert shown.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.Validator.Servicos;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Servicos
{
    class DetalheServicoViewModel : BaseServicoViewModel
    {
        public ICommand UpdateServicoCommand { get; private set; }
        public ICommand DeleteServicoCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public DetalheServicoViewModel(INavigation navigation, TAB_SERVICOS SERVICO)
        {
            _navigation = navigation;
            _servicoValidator = new ServicoValidador();
            // The fresh instance is replaced on the next line, so the base properties read and
            // write the SERVICO argument instead.
            _servico = new TAB_SERVICOS();
            _servico = SERVICO;

            _servicoRepository = new ServicoRepository();

            UpdateServicoCommand = new Command(async () => await UpdateServico().ConfigureAwait(true));
            DeleteServicoCommand = new Command(async () => await DeleteServico().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
        }
        private void VoltarInicio()
        {
            if (!IsBusy)
                BackToHome.VoltarNome(_navigation);
        }

        private async Task UpdateServico()
        {
            try
            {
                if (IsBusy)
                    return;

                // Validation sees the values as bound, already upper-cased by the DESCRICAO
                // setter; accents are removed only after validation passes.
                ValidationResult _validation = _servicoValidator.Validate(_servico);

                if (_validation.IsValid)
                {
                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    _servico.DESCRICAO = formatar_string.RemoverAcentuacao(_servico.DESCRICAO);
                    await _servicoRepository.UpdateServico(_servico).ConfigureAwait(true);
                    // Raises a change notification for ServicoList on this view model; no list is
                    // reloaded here.
                    NotifyPropertyChanged(nameof(ServicoList));
                    await _navigation.PopAsync().ConfigureAwait(true);

                }
                else
                {
                    // Invalid input shows every error, one per line, under the same alert title
                    // the add screen uses.
                    string messagem = _validation.IsValid ? "Success!" : string.Join(Environment.NewLine, _validation.Errors);
                    await Application.Current.MainPage.DisplayAlert("Adiciona Serviço", messagem, "Ok").ConfigureAwait(true);
                }   
            }
            catch
            {
                // Failures from the delay, the repository update or navigation all end in this one
                // generic alert.
                await Application.Current.MainPage.DisplayAlert("Erro!!", "UpdateServico", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
        private async Task DeleteServico()
        {
            try
            {
                if (IsBusy)
                    return;

                if (await Application.Current.MainPage.DisplayAlert("Detalhe do Serviço", "Apaga Serviço ?", "OK", "Cancelar").ConfigureAwait(true))
                {
                    LoadingMessage = "Apagando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    // Reached only when the user chooses OK; Cancel leaves the record and the page
                    // unchanged.
                    await _servicoRepository.DeleteServico(_servico).ConfigureAwait(true);
                    NotifyPropertyChanged(nameof(ServicoList));
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "DeleteServico", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
