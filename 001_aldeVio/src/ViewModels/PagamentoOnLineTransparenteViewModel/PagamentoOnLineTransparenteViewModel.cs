/*
 * Reuses the whole card payment flow of PagamentoOnLineViewModel and changes only what differs for
 * the payer. The form panel becomes PANCAKE_DADOS_PAGADOR and its alert title becomes "Dados do
 * Pagador" through the two overridden properties. The clear, check and build-charge hooks are
 * extended with state and city. Because the base methods call these virtual members, the base
 * command path works unchanged on the payer's form. The LABEL and BASE_ strings are the fixed
 * texts the payer form binds to.
 */
using aldeVio.ModelsOrendapay;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace aldeVio.ViewModels.PagamentoOnLineTransparenteViewModel
{
    /// <summary>
    /// Subscription payment with the payer's data (PagamentoOnLineViewTransparente): as the card
    /// payment, plus the payer's state and city and the texts of the payer's form. The charge goes
    /// to the OrendaPay gateway, whose answer is shown. Nothing here changes the licence.
    /// </summary>
    public class PagamentoOnLineTransparenteViewModel : aldeVio.ViewModels.PagamentoOnLineViewModel.PagamentoOnLineViewModel
    {
        /// <summary>
        /// Assigned by the page. Until then it is null, and the base MostraPancake skips a null
        /// panel.
        /// </summary>
        public PancakeView PANCAKE_DADOS_PAGADOR { get; set; }

        /// <summary>
        /// Bound to the same clear and confirm logic as the base TitularLimparCommand and
        /// TitularConfirmarCommand, so either pair works on the payer's form.
        /// </summary>
        public ICommand PagadorLimparCommand { get; set; }
        public ICommand PagadorConfirmarCommand { get; set; }

        string _label1;
        public string LABEL1 { get { return _label1; } set { SetProperty(ref _label1, value); } }

        string _label2;
        public string LABEL2 { get { return _label2; } set { SetProperty(ref _label2, value); } }

        string _basecpf;
        public string BASE_CPF { get { return _basecpf; } set { SetProperty(ref _basecpf, value); } }

        string _basenome;
        public string BASE_NOME { get { return _basenome; } set { SetProperty(ref _basenome, value); } }

        string _basecep;
        public string BASE_CEP { get { return _basecep; } set { SetProperty(ref _basecep, value); } }

        string _basenumero;
        public string BASE_NUMERO { get { return _basenumero; } set { SetProperty(ref _basenumero, value); } }

        string _basebotao;
        public string BASE_BOTAO_CONFIRMAR { get { return _basebotao; } set { SetProperty(ref _basebotao, value); } }

        string _titestado;
        public string TITULAR_ESTADO { get { return _titestado; } set { SetProperty(ref _titestado, value); } }

        string _titcidade;
        public string TITULAR_CIDADE { get { return _titcidade; } set { SetProperty(ref _titcidade, value); } }

        /// <summary>
        /// Set by ConfereTitular and reset by TitularLimpar. The page binds to them to mark the
        /// state and city fields.
        /// </summary>
        bool _estadohaserror;
        public bool TITULAR_ESTADO_HasError { get { return _estadohaserror; } set { SetProperty(ref _estadohaserror, value); } }

        bool _cidadehaserror;
        public bool TITULAR_CIDADE_HasError { get { return _cidadehaserror; } set { SetProperty(ref _cidadehaserror, value); } }

        /// <summary>
        /// The base constructor runs first and sets all the card-page texts and commands.
        /// TEXTO_BOTAO_PAGAMENTO is then overwritten below.
        /// </summary>
        public PagamentoOnLineTransparenteViewModel(INavigation navigation) : base(navigation)
        {
            LABEL1 = "Muito Importante para aceitação do Pagamento";
            LABEL2 = "Preencher com os dados do Pagador";
            BASE_CPF = "CPF do Pagador";
            BASE_NOME = "Nome do Pagador";
            BASE_CEP = "Cep do endereço do Pagador";
            BASE_NUMERO = "Número do endereço";
            BASE_BOTAO_CONFIRMAR = "Confirmar Dados do Pagador";
            TEXTO_BOTAO_PAGAMENTO = "Efetuar Pagamento";

            PagadorLimparCommand = new Command(() => TitularLimpar());
            PagadorConfirmarCommand = new Command(async () => await TitularConfirmar().ConfigureAwait(true));
        }

        /// <summary>
        /// The base code reads these two properties when it opens, closes or titles the form, so
        /// overriding them moves that behaviour to the payer's panel.
        /// </summary>
        protected override PancakeView PANCAKE_FORMULARIO => PANCAKE_DADOS_PAGADOR;
        protected override string TITULO_FORMULARIO => "Dados do Pagador";

        /// <summary>
        /// The base clears the five shared fields, their flags and DADOS_TITULAR_OK; this adds
        /// state and city.
        /// </summary>
        protected override void TitularLimpar()
        {
            base.TitularLimpar();
            TITULAR_ESTADO = string.Empty;
            TITULAR_CIDADE = string.Empty;
            TITULAR_ESTADO_HasError = false;
            TITULAR_CIDADE_HasError = false;
        }

        /// <summary>
        /// The base check runs first and unconditionally, so all seven flags are set in one pass.
        /// For example, a bad CPF and an empty city mark both fields and return false.
        /// </summary>
        protected override bool ConfereTitular()
        {
            bool ok = base.ConfereTitular();
            TITULAR_ESTADO_HasError = string.IsNullOrWhiteSpace(TITULAR_ESTADO);
            TITULAR_CIDADE_HasError = string.IsNullOrWhiteSpace(TITULAR_CIDADE);
            return ok && !(TITULAR_ESTADO_HasError || TITULAR_CIDADE_HasError);
        }

        /// <summary>
        /// The base builds the charge, including VALOR from PRECOS, and the payer's state and city
        /// are added to it. It is only reached after ConfirmarPagamento has checked that PRECOS is
        /// loaded.
        /// </summary>
        protected override TAB_COBRANCA_ORENDA NovaCobranca()
        {
            TAB_COBRANCA_ORENDA COBRANCA = base.NovaCobranca();
            COBRANCA.TITULAR_ESTADO = TITULAR_ESTADO;
            COBRANCA.TITULAR_CIDADE = TITULAR_CIDADE;
            return COBRANCA;
        }
    }
}
