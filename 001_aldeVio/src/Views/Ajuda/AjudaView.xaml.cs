/*
 * Builds and shows a help menu page. The constructor fills one flat, ordered collection with
 * section header rows and topic rows, each carrying a numeric help code, and hands it to the list
 * control. When a row is tapped, the page checks internet access through Xamarin.Essentials, then
 * passes the row's code to a view model command that runs the help for that code. A separate
 * connectivity plugin drives an offline banner, subscribed while the page is shown and removed
 * when it is hidden. Headers and topics differ only in the values each row carries: headers use
 * code 0, column "0", span "2", a medium bold font and purple text.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using aldeVio.Utils;
using aldeVio.ViewModels;
using aldeVio.ViewModels.Ajuda;
using aldeVio.ViewModels.Convenios;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Ajuda
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AjudaView : ContentPage
    {
        /// <summary>
        /// One row of the help list. Header rows and topic rows share this shape, and only the
        /// values set in the constructor tell them apart.
        /// </summary>
        public class CodAjuda
        {
            /// <summary>
            /// Help code sent to the view model when the row is tapped. Header rows carry 0, and
            /// topic rows a three-digit code, mostly grouped by hundreds per section, such as 4xx
            /// under sales and 6xx under reports.
            /// </summary>
            public Int32 CODIGO { get; set; }
            public String DESCRICAO { get; set; }
            /// <summary>
            /// Column and span are held as text, not numbers: headers use "0" with span "2", and
            /// topics use "1" with span "1".
            /// </summary>
            public String COLUNA { get; set; }
            public String SPAN { get; set; }
            /// <summary>
            /// Colour names held as text, such as "Red", "Black" or "Purple". Every row uses "Red"
            /// for the code, while the description colour marks the kind of topic, with "Red" on
            /// the day-closing and deletion entries.
            /// </summary>
            public String TextColorCodigo { get; set; }
            public String TextColorDescricao { get; set; }
            /// <summary>
            /// Only header rows set this to Bold; topic rows keep the enum's default value.
            /// </summary>
            public FontAttributes FontAttributes { get; set; }
            /// <summary>
            /// Filled from Device.GetNamedSize for Label: Medium on headers and Small on topics, so
            /// the size follows the platform's named sizes.
            /// </summary>
            public Double FontSize { get; set; }
        }

        /// <summary>
        /// Backing collection for the list. It is filled entirely in the constructor and assigned
        /// to ItemsSource only after the last Add; nothing later in the page adds or removes rows.
        /// </summary>
        ObservableCollection<CodAjuda> list = new ObservableCollection<CodAjuda>();

        /// <summary>
        /// View model that runs the help command on tap. It is built with a null argument and is a
        /// different instance from the one set as BindingContext, so values assigned on tap go to
        /// this instance only.
        /// </summary>
        AjudaViewModel vm = new AjudaViewModel(null);

        public AjudaView()
        {
            // InitializeComponent must run first because it creates the named elements lista_ajuda
            // and OfflineStack, which the constructor and OnAppearing use.
            InitializeComponent();

            // This view model receives the page's Navigation and serves the XAML bindings, while
            // taps are routed to the vm field instead.
            BindingContext = new AjudaViewModel(Navigation);

            // Section header: code 0, column "0" spanning 2, and medium bold purple text. Each
            // section below starts with a row of this form, followed by its topics in display
            // order.
            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Primeiros passos", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            // Topic row: column "1", span "1", small font, and black description text for ordinary
            // topics.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 100, DESCRICAO = "Primeiros passos para INICIAR o programa", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 101, DESCRICAO = "Como licenciar app com uma REVENDA", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            // The topic on controlling client licences (102) is added only when the authorised
            // profile is marked as a reseller. The flag is read once here, so the list stays the
            // same if the flag changes while the page exists.
            if (App.AUTORIZADO.SOU_REVENDA)
            {
                list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 102, DESCRICAO = "Como controlar as licenças dos seus clientes", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            }

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Programação inicial", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 200, DESCRICAO = "Guia básico de Programação Inicial", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Guia completo de Programação", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            // This section's codes skip some numbers (303, 305, 309, 310, 313); the list holds
            // only the codes written here.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 301, DESCRICAO = "Como cadastrar Serviços", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 302, DESCRICAO = "Como cadastrar Cliente", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 304, DESCRICAO = "Como cadastrar Convênios", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 306, DESCRICAO = "Como cadastrar Cartões de Credito / Débito", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 307, DESCRICAO = "Como alterar os Parâmetros de Operação", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 308, DESCRICAO = "Como cadastrar as Mensagens de Cabeçalho", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 311, DESCRICAO = "Como cadastrar Senha Mestre, Supervisores e Funções", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 312, DESCRICAO = "Como cadastra Operadores e Senhas", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 314, DESCRICAO = "Como configurar a Impressora", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 315, DESCRICAO = "Como configurar Série e Número RPS inicial", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            // From here the description colour turns green for several topics. Colour is set per
            // row and does not change how the code is handled.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 316, DESCRICAO = "Como cadastrar Usuário para Nota Fiscal de Serviço", TextColorCodigo = "Red", TextColorDescricao = "Green" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 317, DESCRICAO = "Ver detalhes do Licenciamento (validade da licença)", TextColorCodigo = "Red", TextColorDescricao = "Green" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 318, DESCRICAO = "Testar Impressora", TextColorCodigo = "Red", TextColorDescricao = "Green" });
            // Code 319 is listed here and again in the deletion section below. Both rows pass the
            // same code, so either one leads to the same help.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 319, DESCRICAO = "Apaga cadastro deste Celular (não usar mais este App)", TextColorCodigo = "Red", TextColorDescricao = "Red" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Como fazer Vendas", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 400, DESCRICAO = "Como fazer VENDA informando CPF/CNPJ", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 401, DESCRICAO = "Como fazer VENDA de Cliente cadastrado", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 402, DESCRICAO = "Como fazer VENDA SEM informar CPF/CNPJ", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 403, DESCRICAO = "Como reabrir uma Conta", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 404, DESCRICAO = "Como imprimir novamente uma Conta", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 405, DESCRICAO = "Como Excluir um item de uma Conta", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 406, DESCRICAO = "Como Excluir uma Conta", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Como RECEBER uma Conta", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 500, DESCRICAO = "Como RECEBER a Conta de Serviço", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Relatórios e Zeramentos", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            // Day closing uses red description text, like the destructive entries further down.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 600, DESCRICAO = "Fazer Fechamento do Dia", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 601, DESCRICAO = "Ver Movimento do caixa do Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 602, DESCRICAO = "Ver Serviços executados no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 603, DESCRICAO = "Ver Faturamento do operador no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 605, DESCRICAO = "Ver Relações das NFSe/RPS no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 606, DESCRICAO = "Ver Faturamento em Cartão no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 607, DESCRICAO = "Ver Faturamento em Convênio no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 608, DESCRICAO = "Ver Ocorrências do Dia", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            // Code 650 sits under the reports header in maroon text. Codes 701 and 707 fall into
            // the same section, because the next header is added only before 711.
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 650, DESCRICAO = "COMO VER RELATÓRIOS DO PERÍODO", TextColorCodigo = "Red", TextColorDescricao = "Maroon" });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 701, DESCRICAO = "Ver Débitos dos Convênios", TextColorCodigo = "Red", TextColorDescricao = "Green" });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 707, DESCRICAO = "Ver Pagamentos dos Convênios no intervalo", TextColorCodigo = "Red", TextColorDescricao = "Green" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "XML arquivos fiscais", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 711, DESCRICAO = "Como Converter os RPS e gerar XML para ser enviado à Prefeitura", TextColorCodigo = "Red", TextColorDescricao = "Green" });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 712, DESCRICAO = "Recupera RPS, desmarca para gerar XML novamente no intervalo", TextColorCodigo = "Red", TextColorDescricao = "Green" });

            // Every topic under this header, 750 through 754 and the repeated 319, uses red
            // description text.
            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Apagar Banco de Dados (CUIDADO!!)", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 750, DESCRICAO = "Apaga todos os Débitos dos Convênios (CUIDADO!!)", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 751, DESCRICAO = "Apaga TODAS as OCORRÊNCIAS INCLUSIVE O ZERAMENTO TOTAL.  (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 752, DESCRICAO = "Apaga Movimentos com MAIS de 6 Meses.  (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 753, DESCRICAO = "Apaga TODOS os Movimentos SEM LISTAR. (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 754, DESCRICAO = "Apaga TUDO (Movimento, Cadastros, TUDO) (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Red" });
            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 319, DESCRICAO = "Apaga cadastro deste Celular (não usar mais este App)", TextColorCodigo = "Red", TextColorDescricao = "Red" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Recebimentos Diversos", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 800, DESCRICAO = "Como fazer FUNDO DE CAIXA", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 803, DESCRICAO = "Como receber DÉBITOS de CONVÊNIO", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            list.Add(new CodAjuda() { COLUNA = "0", SPAN = "2", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), CODIGO = 0, DESCRICAO = "Pagamentos (Sangria)", TextColorCodigo = "Red", TextColorDescricao = "Purple", FontAttributes = (FontAttributes.Bold) });

            list.Add(new CodAjuda() { COLUNA = "1", SPAN = "1", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), CODIGO = 820, DESCRICAO = "Como fazer PAGAMENTOS/SANGRIA", TextColorCodigo = "Red", TextColorDescricao = "Black" });

            // Assigning ItemsSource once the collection is full makes the list show all rows at
            // once. The ListView keeps this ObservableCollection, so any later Add or Remove on
            // list would also appear on screen.
            lista_ajuda.ItemsSource = list;

        }

        /// <summary>
        /// Handler for a tap on a list row. It takes ItemTappedEventArgs but reads the row from the
        /// ListView's SelectedItem instead of from the event arguments.
        /// </summary>
        async void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Uses Xamarin.Essentials' NetworkAccess, which is a different check from the plugin
            // that drives the offline banner. Any state other than full Internet access, including
            // constrained or local-only access, leads to the alert.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK");
                // After the alert is dismissed, the user is sent back through
                // BackToHome.VoltarNome with this page's Navigation, and the return keeps the help
                // command from running.
                aldeVio.Utils.BackToHome.VoltarNome(Navigation);
                return;
            }

            // Header rows are also CodAjuda instances, so tapping one passes code 0 on to the
            // command just as a topic row passes its own code.
            var item = (sender as ListView)?.SelectedItem as CodAjuda;

            // The code is both stored on the view model and passed as the command parameter, so
            // the command can read it either way. Example: tapping "Como cadastrar Cliente" sets
            // 302 and executes with 302.
            vm.CODIGO_AJUDA_SELECIONADO = item.CODIGO;
            vm.EXECUTA_AJUDA.Execute(item.CODIGO);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in OnDisappearing keeps one handler attached
            // while the page is visible. CrossConnectivity.Current is a shared instance, so
            // without the removal it would keep a reference to this page, and each return to the
            // page would attach another handler.
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            // Sets the banner right away, because the event fires only on a later change: the
            // banner shows when offline and hides when connected.
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the same method that OnAppearing added, so each subscription is paired with
            // one removal.
            CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The event may be raised off the UI thread, so the visibility change is sent to the
            // main thread before it touches OfflineStack.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
