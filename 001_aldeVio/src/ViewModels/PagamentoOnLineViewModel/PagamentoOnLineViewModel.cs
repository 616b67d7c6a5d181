/*
 * Runs the paid-subscription flow. Choosing a month count calls MostraTotal, which loads the price
 * table once and shows VALOR_MENSAL times QTE_MESES. ConfirmarPagamento needs a month count and
 * prices, and opens the holder form until TitularConfirmar sets DADOS_TITULAR_OK. It then asks the
 * user, builds the charge with NovaCobranca and sends it with ORENDA_EnviaPedido, keeping the
 * returned MP_IDPAGAMENTO. VerificarPagamento queries the gateway by that id. PRECOS,
 * DADOS_TITULAR_OK and MP_IDPAGAMENTO are the state shared between these steps. The virtual form
 * panel, form title and hooks let the payer page change the form without touching this flow.
 */
using aldeVio.ModelsOrendapay;
using aldeVio.ModelsRelatorios;
using aldeVio.Services.AtualizandoServidor;
using aldeVio.Services.OrendaPay;
using aldeVio.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace aldeVio.ViewModels.PagamentoOnLineViewModel
{
    /// <summary>
    /// Subscription payment by card (PagamentoOnLineView): the months chosen give the total from
    /// the price table, the card holder's form is checked, and the charge goes to the OrendaPay
    /// gateway, whose answer is shown. Nothing here changes the licence.
    /// </summary>
    public class PagamentoOnLineViewModel : BasePagamentoOnLineViewModel
    {
        /// <summary>
        /// Loaded on the first MostraTotal and then kept for the life of the page. A failed load
        /// leaves it null, so the next selection tries again.
        /// </summary>
        TAB_PRECOS PRECOS;
        /// <summary>
        /// Set only by TitularConfirmar and cleared only by TitularLimpar. Editing a field after
        /// confirming does not reset it.
        /// </summary>
        protected bool DADOS_TITULAR_OK;
        /// <summary>
        /// The gateway id of the last charge sent from this page. A second payment replaces it.
        /// </summary>
        string MP_IDPAGAMENTO;

        /// <summary>The panel with the holder's form (the payer's, on the other payment page).</summary>
        protected virtual PancakeView PANCAKE_FORMULARIO => PANCAKE_DADOS_CARTAO;
        protected virtual string TITULO_FORMULARIO => "Dados do Cartão";

        public PagamentoOnLineViewModel(INavigation navigation)
        {
            _navigation = navigation;

            UM_MES = "1 Mês";
            DOIS_MESES = "2 Meses";
            TRES_MESES = "3 Meses";
            QUATRO_MESES = "4 Meses";
            CINCO_MESES = "5 Meses";
            SEIS_MESES = "6 Meses";
            SETE_MESES = "7 Meses";
            OITO_MESES = "8 Meses";
            NOVE_MESES = "9 Meses";
            DEZ_MESES = "10 Meses";
            ONZE_MESES = "11 Meses";
            DOZE_MESES = "12 Meses";

            // App.CLIENTERPS may be null, which leaves NOME_CLIENTE null. App.AUTORIZADO is read
            // without a check, so it must be set before this page is built.
            NOME_CLIENTE = App.CLIENTERPS?.NOME;
            MOSTRA_LICENCA = "Licença válida até " + App.AUTORIZADO.DATA_VALIDADE.ToString("dd/MM/yyyy");
            MOSTRA_TOTAL = string.Empty;
            MOSTRA_DADOS_PEDIDO = string.Empty;
            TEXTO_BOTAO_PAGAMENTO = "Pagar com Cartão";
            HABILITA_CEP = true;

            MesSelecionadoCommand = new Command(async () => await MostraTotal().ConfigureAwait(true));
            ConfirmarPagamentoCommand = new Command(async () => await ConfirmarPagamento().ConfigureAwait(true));
            VerificarCommand = new Command(async () => await VerificarPagamento().ConfigureAwait(true));
            CancelarPagamentoCommand = new Command(async () => await Fechar().ConfigureAwait(true));
            FecharAgradecimentoCommand = new Command(async () => await Fechar().ConfigureAwait(true));
            // Closing the form only hides it, so DADOS_TITULAR_OK keeps its previous value.
            FechaFormularioTitularCartao = new Command(() => MostraPancake(PANCAKE_FORMULARIO, false));
            TitularLimparCommand = new Command(() => TitularLimpar());
            TitularConfirmarCommand = new Command(async () => await TitularConfirmar().ConfigureAwait(true));
        }

        protected void MostraPancake(PancakeView PANCAKE, bool MOSTRA)
        {
            // The pages hand their panels over in OnAppearing.
            if (PANCAKE != null)
            {
                PANCAKE.IsVisible = MOSTRA;
            }
        }

        /// <summary>
        /// The first call shows the busy overlay while the table is fetched; later calls only
        /// recompute the total from the kept table.
        /// </summary>
        async Task MostraTotal()
        {
            if (PRECOS == null)
            {
                IsBusy = true;
                LoadingMessage = "Consultando preços";
                await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
                try
                {
                    IAtualizandoRepository ATX = new AtualizandoRepository();
                    PRECOS = await ATX.GetPrecos("infse").ConfigureAwait(true);
                }
                catch (Exception Ex)
                {
                    // The exception is dropped, and the null check below reports the failure.
                    Ex.ToString();
                }
                IsBusy = false;
                LoadingMessage = string.Empty;

                if (PRECOS == null)
                {
                    MOSTRA_TOTAL = string.Empty;
                    await Application.Current.MainPage.DisplayAlert("Erro!!", "GetPrecos", "OK").ConfigureAwait(true);
                    return;
                }
            }

            // The total uses N2 in the current culture; for example, VALOR_MENSAL 29.90 and 3
            // months gives "Total: R$ 89,70" under pt-BR.
            MOSTRA_TOTAL = "Total: R$ " + (PRECOS.VALOR_MENSAL * QTE_MESES).ToString("N2");
        }

        protected virtual void TitularLimpar()
        {
            TITULAR_CPF = string.Empty;
            TITULAR_NOME = string.Empty;
            TITULAR_CEP = string.Empty;
            TITULAR_RUA = string.Empty;
            TITULAR_NUMERO = string.Empty;

            TITULAR_CPF_HasError = false;
            TITULAR_NOME_HasError = false;
            TITULAR_CEP_HasError = false;
            TITULAR_RUA_HasError = false;
            TITULAR_NUMERO_HasError = false;

            DADOS_TITULAR_OK = false;
        }

        /// <summary>Marks the fields in error; true when every field is right.</summary>
        protected virtual bool ConfereTitular()
        {
            TITULAR_CPF_HasError = !Valida.valida_CPF_CNPJ(TITULAR_CPF);
            TITULAR_NOME_HasError = string.IsNullOrWhiteSpace(TITULAR_NOME);
            // Only digits are counted, so "01310-100" passes with 8 digits and "1310-100" fails. A
            // null CEP counts as empty.
            TITULAR_CEP_HasError = new string((TITULAR_CEP ?? string.Empty).Where(char.IsDigit).ToArray()).Length != 8;
            TITULAR_RUA_HasError = string.IsNullOrWhiteSpace(TITULAR_RUA);
            TITULAR_NUMERO_HasError = string.IsNullOrWhiteSpace(TITULAR_NUMERO);

            // All five flags are set before returning, so every wrong field is marked at once.
            return !(TITULAR_CPF_HasError || TITULAR_NOME_HasError || TITULAR_CEP_HasError || TITULAR_RUA_HasError || TITULAR_NUMERO_HasError);
        }

        protected async Task TitularConfirmar()
        {
            // ConfereTitular is virtual, so a derived form's extra checks decide the result too.
            DADOS_TITULAR_OK = ConfereTitular();

            if (DADOS_TITULAR_OK)
            {
                MostraPancake(PANCAKE_FORMULARIO, false);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(TITULO_FORMULARIO, "Preencher corretamente os campos em vermelho", "OK").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Needs PRECOS to be loaded. VALOR is the same product used for MOSTRA_TOTAL; for example,
        /// 3 months gives the description "Mensalidade &lt;NOME_APP&gt; - 3 mes(es)".
        /// </summary>
        protected virtual TAB_COBRANCA_ORENDA NovaCobranca() => new TAB_COBRANCA_ORENDA
        {
            CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ,
            SERIAL_APARELHO = App.AUTORIZADO.SERIAL_APARELHO,
            DESCRICAO = "Mensalidade " + App.NOME_APP + " - " + QTE_MESES + " mes(es)",
            QTE_MESES = QTE_MESES,
            VALOR = PRECOS.VALOR_MENSAL * QTE_MESES,
            TITULAR_CPF = TITULAR_CPF,
            TITULAR_NOME = TITULAR_NOME,
            TITULAR_CEP = TITULAR_CEP,
            TITULAR_RUA = TITULAR_RUA,
            TITULAR_NUMERO = TITULAR_NUMERO
        };

        async Task ConfirmarPagamento()
        {
            if (IsBusy) { return; }

            // PRECOS is still null when no month was chosen or the price load failed.
            if (QTE_MESES == 0 || PRECOS == null)
            {
                await Application.Current.MainPage.DisplayAlert("Pagamento", "Escolha quantos meses deseja pagar", "OK").ConfigureAwait(true);
                return;
            }

            // The holder's data come first: the form opens until they are confirmed.
            if (!DADOS_TITULAR_OK)
            {
                // Opens the form and stops; after confirming the data, the user presses the
                // payment button again to continue.
                MostraPancake(PANCAKE_FORMULARIO, true);
                return;
            }

            bool resp = await Application.Current.MainPage.DisplayAlert("Pagamento", "Confirma o pagamento de " + QTE_MESES + " mes(es), " + MOSTRA_TOTAL + " ?", "OK", "Cancelar").ConfigureAwait(true);
            if (!resp) { return; }

            try
            {
                IsBusy = true;
                LoadingMessage = "Enviando pagamento...";
                await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

                TAB_COBRANCA_ORENDA COBRANCA = NovaCobranca();

                IOrendaPayRepository ORENDA = new OrendaPayRepository();
                RetornoCobranca RETORNO = await ORENDA.ORENDA_EnviaPedido(COBRANCA).ConfigureAwait(true);

                // The busy state is cleared before the alerts so the overlay does not cover them.
                // The finally block clears it again on every path.
                IsBusy = false;
                LoadingMessage = string.Empty;

                if (RETORNO == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Erro!!", "ORENDA_EnviaPedido", "OK").ConfigureAwait(true);
                    return;
                }

                // The id is stored before any further alert, so VerificarPagamento can query it
                // later.
                MP_IDPAGAMENTO = RETORNO.MP_IDPAGAMENTO;
                MOSTRA_DADOS_PEDIDO = "Pedido: " + RETORNO.MP_IDPAGAMENTO + Environment.NewLine + "Situação: " + RETORNO.STATUS;
                MostraPancake(ESTE_PANCAKE, true);

                await Application.Current.MainPage.DisplayAlert("Pagamento", RETORNO.MENSAGEM + Environment.NewLine + "Situação: " + RETORNO.STATUS, "OK").ConfigureAwait(true);
            }
            catch (Exception Ex)
            {
                Ex.ToString();
                await Application.Current.MainPage.DisplayAlert("Erro!!", "ConfirmarPagamento", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        async Task VerificarPagamento()
        {
            if (IsBusy) { return; }

            if (string.IsNullOrEmpty(MP_IDPAGAMENTO))
            {
                await Application.Current.MainPage.DisplayAlert("Pagamento", "Nenhum pagamento enviado", "OK").ConfigureAwait(true);
                return;
            }

            try
            {
                IsBusy = true;
                LoadingMessage = "Consultando pagamento...";
                await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

                IOrendaPayRepository ORENDA = new OrendaPayRepository();
                RetornoCobranca RETORNO = await ORENDA.ORENDA_Consulta(MP_IDPAGAMENTO).ConfigureAwait(true);

                IsBusy = false;
                LoadingMessage = string.Empty;

                if (RETORNO == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Erro!!", "ORENDA_Consulta", "OK").ConfigureAwait(true);
                    return;
                }

                MOSTRA_DADOS_PEDIDO = "Pedido: " + RETORNO.MP_IDPAGAMENTO + Environment.NewLine + "Situação: " + RETORNO.STATUS;

                // PAGO only chooses the wording of the alert; nothing else changes on this page.
                await Application.Current.MainPage.DisplayAlert("Pagamento", (RETORNO.PAGO ? "Pagamento confirmado" : "Pagamento ainda não confirmado") + Environment.NewLine + "Situação: " + RETORNO.STATUS, "OK").ConfigureAwait(true);
            }
            catch (Exception Ex)
            {
                Ex.ToString();
                await Application.Current.MainPage.DisplayAlert("Erro!!", "VerificarPagamento", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Pops a modal page and is blocked while a request is running.
        /// </summary>
        async Task Fechar()
        {
            if (IsBusy) { return; }

            await _navigation.PopModalAsync().ConfigureAwait(true);
        }
    }
}
