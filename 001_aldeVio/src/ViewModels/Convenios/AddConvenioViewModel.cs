/*
 * Drives the add-agreement screen: it wires the save and back commands, validates the record the
 * base-class properties filled, strips accents, refuses a name already stored, asks for
 * confirmation and inserts. IsBusy works as a guard against repeated taps and is cleared in
 * finally on every exit, including errors and early returns. The constructor sets all four shared
 * base fields, so the bound properties find _convenio already in place.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Convenios;
using aldeVio.Utils;
using aldeVio.Validator.Convenios;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Convenios
{
    /// <summary>
    /// Screen for adding an agreement. It starts from an empty record that the base class
    /// properties fill in.
    /// </summary>
    public class AddConvenioViewModel : BaseConvenioViewModel
    {
        public ICommand BACKTOHOME { get; private set; }

        public ICommand AddConvenioCommand { get; private set; }

        public AddConvenioViewModel(INavigation navigation)
        {
            _navigation = navigation;

            _convenioValidator = new ConvenioValidador();

            _convenio = new TAB_CONVENIO();

            _convenioRepository = new ConvenioRepository();

            // The async lambda has no awaiting caller, which is why the method it runs catches its
            // own errors and shows them as alerts.
            AddConvenioCommand = new Command(async () => await ExecuteAddConvenioCommandAsync().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());

            // The postal-code field starts enabled; ProcuraCEP toggles it during a lookup.
            HABILITA_CEP = true;
        }

        void VoltarInicio()
        {
            // Going home is ignored while a save or lookup holds IsBusy, so navigation cannot cut
            // into it.
            if (IsBusy == false)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        async Task ExecuteAddConvenioCommandAsync()
        {
            try
            {
                if (IsBusy) { return; }

                // Validation runs on the record as typed, before accents are stripped.
                ValidationResult answer = _convenioValidator.Validate(_convenio);

                if (answer.IsValid)
                {
                    LoadingMessage = "Consultando...";
                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    // Accents are stripped after validation and before the name is looked up, as it is stored.
                    _convenio.NOME = formatar_string.RemoverAcentuacao(_convenio.NOME);
                    _convenio.RUA = formatar_string.RemoverAcentuacao(_convenio.RUA);
                    _convenio.COMPLEMENTO = formatar_string.RemoverAcentuacao(_convenio.COMPLEMENTO);

                    // An agreement with the same name counts as already registered.
                    TAB_CONVENIO convenioexiste = await _convenioRepository.GetConvenio(_convenio.NOME).ConfigureAwait(true);

                    // A match needs a result with an IDENTIFICADOR and exactly the same name; a
                    // null or partial result is treated as a new agreement.
                    if (convenioexiste != null && convenioexiste.IDENTIFICADOR != null && convenioexiste.NOME == _convenio.NOME)
                    {
                        LoadingMessage = string.Empty;

                        IsBusy = false;

                        await Application.Current.MainPage.DisplayAlert("Atenção !", "Este Convênio já está cadastrado", "OK").ConfigureAwait(true);

                        // On a duplicate the screen closes without saving.
                        await _navigation.PopAsync().ConfigureAwait(true);

                        return;
                    }

                    // A second, explicit confirmation; choosing Cancelar leaves the screen open
                    // with the typed data.
                    bool answer4 = await Application.Current.MainPage.DisplayAlert("Incluir Convênio", "Deseja salvar este novo Convênio ?", "OK", "Cancelar").ConfigureAwait(true);

                    if (answer4 == true)
                    {
                        LoadingMessage = "Incluindo...";

                        IsBusy = true;

                        await Task.Delay(App.DelayIsBusy);

                        TAB_CONVENIO x = await _convenioRepository.InsertConvenio(_convenio).ConfigureAwait(true);

                        // The record returned by the insert replaces the local one before the page
                        // is popped.
                        _convenio = x;

                        await _navigation.PopAsync().ConfigureAwait(true);
                    }
                }
                else
                {
                    // answer.IsValid is always false in this branch, so ver is the joined
                    // validation errors, one per line.
                    string ver = answer.IsValid ? "Success!" : string.Join(Environment.NewLine, answer.Errors);
                    await Application.Current.MainPage.DisplayAlert("Incluir Convênio", ver, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                // Any error in the lookup, insert or navigation ends here with a generic alert.
                await Application.Current.MainPage.DisplayAlert("Erro!!", "AddConvenio", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
