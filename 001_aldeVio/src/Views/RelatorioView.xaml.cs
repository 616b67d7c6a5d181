/*
 * Shows a report page whose data grid is bound to a RelatoriosViewModel built from a program code
 * and a date range. Each time the page appears, it reads the connection state, shows or hides an
 * offline banner, and sets the view model's TEM_INTERNET flag to 1 or 0 to match. It then runs the
 * report command. A connectivity handler keeps the banner and flag in step afterwards. Three grid
 * handlers rewrite cell text: one turns operation codes into labels, and two format CPF/CNPJ
 * columns.
 */
using aldeVio.ViewModels.Relatorios;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatorioView : ContentPage
    {
        /// <summary>
        /// Operation codes stored in the TIPO_OPERACAO column. Only some of them have a case in the
        /// display handler below; the rest get its default text.
        /// </summary>
        public const byte CARRO_SO_SERVICO = 3;
        public const byte CARRO_CORTESIA = 6;
        public const byte CARRO_CONVENIO = 8;
        public const byte CARRO_EXCLUIDO = 9;
        public const byte OCORRENCIA_N_CONTA_COM_SERVICO = 20;
        public const byte OCORRENCIA_N_CONTA_COM_DESCONTO = 23;
        public const byte OCORRENCIA_N_CONTA_COM_ACRESCIMO = 24;
        public const byte OCORRENCIA_N_RELATORIO_EMITIDO = 26;
        public const byte OCORRENCIA_N_ESTORNO_SERVICO = 27;
        public const byte OCORRENCIA_N_PERDA_CUPOM = 29;
        public const byte RECEBIMENTO_DEBITO_CONVENIO = 30;
        public const byte RECEBIMENTO_SANGRIA = 31;
        public const byte RECEBIMENTO_FUNDO_CAIXA = 32;
        public const byte RECEBIMENTO_MENSALIDADE_CONV = 35;

        /// <summary>
        /// Kept as a field, not only as the BindingContext, so the lifecycle and connectivity
        /// handlers can set TEM_INTERNET and run its command.
        /// </summary>
        private RelatoriosViewModel vm;

        public RelatorioView(int COD_PROG, DateTime DINICIO, DateTime DFIM)
        {
            InitializeComponent();
            BindingContext = vm = new RelatoriosViewModel(Navigation, COD_PROG, DINICIO, DFIM);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This is attached on every appearance, and it is what lets the banner and flag follow
            // later changes in the connection.
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;

            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;

            if (OfflineStack.IsVisible == false)
            {
                vm.TEM_INTERNET = 1;
            }else
            {
                vm.TEM_INTERNET = 0;
            }
            
            // Runs after TEM_INTERNET is set, so the command sees the current connection state.
            vm.GerarRelatorioCommand.Execute(null);
        }
        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The event's changes are queued onto the main thread because they touch a visible
            // control. The handler only updates the banner and the flag; it does not regenerate
            // the report.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
                if (OfflineStack.IsVisible == false)
                {
                    vm.TEM_INTERNET = 1;
                }
                else
                {
                    vm.TEM_INTERNET = 0;
                }
            });
        }
        //Traduz os codigos dos tipos de operação em seu significado
        void DataGridView_CustomizeCellDisplayText(object sender, DevExpress.XamarinForms.DataGrid.CustomizeCellDisplayTextEventArgs e)
        {
            // The handler fires for every cell, so any other column keeps its text. Example: a
            // value of 31 parses to 31 and shows "Sangria de Caixa", while a code with no case,
            // such as 20, shows "----".
            if (e.Index.FieldName == "TIPO_OPERACAO")
            {
                int TIPO_OPERACAO = Convert.ToInt16(e.Value.ToString());
                switch (TIPO_OPERACAO)
                {
                    case (CARRO_SO_SERVICO):
                        e.DisplayText = "Contas de Serviços";
                        break;
                    case (CARRO_CORTESIA):
                        e.DisplayText = "Contas de Cortesia";
                        break;
                    case (CARRO_CONVENIO):
                        e.DisplayText = "Contas de Convênio";
                        break;
                    case (CARRO_EXCLUIDO):
                        e.DisplayText = "Contas Excluidas";
                        break;
                    case (RECEBIMENTO_DEBITO_CONVENIO):
                        e.DisplayText = "Rec Débito Convênio";
                        break;
                    case (RECEBIMENTO_SANGRIA):
                        e.DisplayText = "Sangria de Caixa";
                        break;
                    case (RECEBIMENTO_FUNDO_CAIXA):
                        e.DisplayText = "Fundo de Caixa";
                        break;
                    case (RECEBIMENTO_MENSALIDADE_CONV):
                        e.DisplayText = "Rec Débito Convênio";
                        break;
                    default:
                        e.DisplayText = "----";
                        break;
                }
            }

        }

        /// <summary>
        /// An 11-character value gets the CPF mask, and any other non-empty length gets the CNPJ
        /// mask. An empty value sets the display text to an empty string.
        /// </summary>
        void DataGridView_FormataCpfCnpj(object sender, DevExpress.XamarinForms.DataGrid.CustomizeCellDisplayTextEventArgs e)
        {
            string CPF_CNPJ = "";
            if (e.Index.FieldName == "CPF_CNPJ")
            {
                // An exception, such as ToString on a null cell value, is swallowed before
                // DisplayText is assigned, so the grid's own text stays.
                try
                {
                    string cnpj_cpf = e.Value.ToString();
                    if (!string.IsNullOrEmpty(cnpj_cpf))
                    {
                        if (cnpj_cpf.Length == 11)
                        {
                            CPF_CNPJ = Utils.formatar_string.Formatar(cnpj_cpf, @"###.###.###-##");
                        }
                        else
                        {
                            CPF_CNPJ = Utils.formatar_string.Formatar(cnpj_cpf, @"##.###.###/####-##");
                        }
                    }
                    e.DisplayText = CPF_CNPJ;
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Applies the same length rule to the CPF_CNPJ_CONVENIO column. Example: "12345678000190"
        /// has 14 characters, so it gets the "##.###.###/####-##" mask.
        /// </summary>
        void DataGridView_FormataCpfCnpjConvenio(object sender, DevExpress.XamarinForms.DataGrid.CustomizeCellDisplayTextEventArgs e)
        {
            string CPF_CNPJ = "";
            if (e.Index.FieldName == "CPF_CNPJ_CONVENIO")
            {
                try
                {
                    string cnpj_cpf = e.Value.ToString();
                    if (!string.IsNullOrEmpty(cnpj_cpf))
                    {
                        if (cnpj_cpf.Length == 11)
                        {
                            CPF_CNPJ = Utils.formatar_string.Formatar(cnpj_cpf, @"###.###.###-##");
                        }
                        else
                        {
                            CPF_CNPJ = Utils.formatar_string.Formatar(cnpj_cpf, @"##.###.###/####-##");
                        }
                    }
                    e.DisplayText = CPF_CNPJ;
                }
                catch
                {
                }
            }
        }

    }
}
