/*
 * Builds a client entry form in code and binds it to the BindingContext. It has a CPF/CNPJ entry
 * with search and clear buttons, and name and address fields; the address fields hide when
 * EsconderCadastro is true. ControlaServico chooses between a single value entry and a service
 * picker with its list.
 */
using Xamarin.Forms;
using Xamarin.Forms.BehaviorValidationPack;
using Xamarin.Forms.Internals;

namespace aldeVio.Views.Entrada {


    public partial class BaseEntradaView : ContentView {

        private Entry CPF_CNPJ, NOME, RUA, NUMERO, COMPLEMENTO;
        private Button Procurar, Limpar;
        private Picker Picker_Servico;
        private ListView EntradaServicosListView;

        /// <summary>
        /// An invalid CPF/CNPJ is cleared (the binding then empties CPF_CNPJ_CLIENTE) and a
        /// warning is shown, not awaited.
        /// </summary>
        private void CPF_CNPJ_Unfocused(object sender, FocusEventArgs e) {
            if (!Utils.Valida.valida_CPF_CNPJ(((Entry)sender).Text)) {
                CPF_CNPJ.Text = string.Empty;
                Application.Current.MainPage.DisplayAlert("Aviso !!", "CPF / CNPJ é inválido.", "OK");
            }
        }

        /// <summary>
        /// Row template factory for EntradaServicosListView: the same row CriarItemServico builds.
        /// </summary>
        private class mt {
            public object[] parentValues;
            public BaseEntradaView root;
            /// <summary>
            /// The ListView calls this once per row, so each row gets a new view.
            /// </summary>
            public object LoadDataTemplate() => root.CriarItemServico();
        }

        /// <summary>
        /// Content is assigned last, after every control is built and registered.
        /// </summary>
        private void InitializeComponent() {
            var inverterBooleanConverter = new InverterBooleanConverter();
            var inverterBoolConverter = new InverterBoolConverter();
            var decimalValueConverter = new decimalConverter();
            Resources.Add("InverterBooleanConverter", inverterBooleanConverter);
            Resources.Add("InverterBoolConverter", inverterBoolConverter);
            Resources.Add("decimalConverter", decimalValueConverter);

            var rootLayout = new StackLayout();

            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Cpf / Cnpj
            var cpfCnpjLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(cpfCnpjLayout, 0);
            Grid.SetColumn(cpfCnpjLayout, 0);
            Grid.SetColumnSpan(cpfCnpjLayout, 3);
            cpfCnpjLayout.Children.Add(new Label {
                Text = "Cpf / Cnpj:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            CPF_CNPJ = new Entry {
                Placeholder = "Cpf / Cnpj",
                Keyboard = Keyboard.Numeric,
                MaxLength = 20,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                TextColor = Color.Blue
            };
            CPF_CNPJ.SetBinding(Entry.TextProperty, "CPF_CNPJ_CLIENTE");
            CPF_CNPJ.Unfocused += CPF_CNPJ_Unfocused;
            cpfCnpjLayout.Children.Add(CPF_CNPJ);
            grid.Children.Add(cpfCnpjLayout);

            // Procurar
            var procurarLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(procurarLayout, 0);
            Grid.SetColumn(procurarLayout, 3);
            Procurar = new Button {
                ImageSource = ImageSource.FromFile("search36.png"),
                CornerRadius = 8,
                Margin = new Thickness(0, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            Procurar.SetBinding(Button.CommandProperty, "ProcurarClienteCommand");
            Procurar.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: inverterBooleanConverter));
            procurarLayout.Children.Add(Procurar);
            grid.Children.Add(procurarLayout);

            // Limpar
            var limparLayout = new StackLayout { Spacing = 5 };
            Grid.SetRow(limparLayout, 0);
            Grid.SetColumn(limparLayout, 4);
            Limpar = new Button {
                ImageSource = ImageSource.FromFile("close36.png"),
                CornerRadius = 8,
                Margin = new Thickness(0, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            Limpar.SetBinding(Button.CommandProperty, "LimparCommand");
            Limpar.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: inverterBooleanConverter));
            limparLayout.Children.Add(Limpar);
            grid.Children.Add(limparLayout);

            // Nome
            var nomeLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(nomeLayout, 1);
            Grid.SetColumnSpan(nomeLayout, 5);
            nomeLayout.Children.Add(new Label {
                Text = "Nome Cliente:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            NOME = new Entry {
                Placeholder = "Nome do cliente",
                Keyboard = Keyboard.Text,
                MaxLength = 80,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                TextColor = Color.Blue
            };
            NOME.SetBinding(Entry.TextProperty, "NOME");
            nomeLayout.Children.Add(NOME);
            grid.Children.Add(nomeLayout);

            // Cep
            var cepLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(cepLayout, 2);
            Grid.SetColumnSpan(cepLayout, 2);
            cepLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EsconderCadastro", converter: inverterBooleanConverter));
            cepLayout.Children.Add(new Label {
                Text = "Cep:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            var cepEntry = new Entry {
                TextColor = Color.Purple,
                Placeholder = "Cep",
                Keyboard = Keyboard.Numeric,
                WidthRequest = 180,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            cepEntry.SetBinding(Entry.TextProperty, "CEP");
            cepEntry.Behaviors.Add(new CEPValidationBehavior());
            cepEntry.Behaviors.Add(new MaskedBehavior { Mask = "XXXXX-XXX" });
            cepLayout.Children.Add(cepEntry);
            grid.Children.Add(cepLayout);

            // Celular
            var celularLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(celularLayout, 2);
            Grid.SetColumn(celularLayout, 2);
            Grid.SetColumnSpan(celularLayout, 2);
            celularLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EsconderCadastro", converter: inverterBooleanConverter));
            celularLayout.Children.Add(new Label {
                Text = "Celular",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            var telefoneLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var phoneImage = new Image {
                Source = ImageSource.FromFile("phone56.png"),
                WidthRequest = 20,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(phoneImage, 0);
            Grid.SetColumn(phoneImage, 0);
            telefoneLayout.Children.Add(phoneImage);
            var telefoneEntry = new Entry {
                TextColor = Color.Purple,
                Placeholder = "Celular",
                Keyboard = Keyboard.Telephone,
                WidthRequest = 180,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            telefoneEntry.SetBinding(Entry.TextProperty, "TELEFOME");
            telefoneEntry.Behaviors.Add(new NumberValidationBehavior());
            telefoneEntry.Behaviors.Add(new MaskedBehavior { Mask = "(XX)XXXXX-XXXX" });
            telefoneLayout.Children.Add(telefoneEntry);
            celularLayout.Children.Add(telefoneLayout);
            grid.Children.Add(celularLayout);

            // Rua
            var ruaLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(ruaLayout, 3);
            Grid.SetColumn(ruaLayout, 0);
            Grid.SetColumnSpan(ruaLayout, 4);
            ruaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EsconderCadastro", converter: inverterBooleanConverter));
            ruaLayout.Children.Add(new Label {
                Text = "Av/Rua:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            RUA = new Entry {
                Placeholder = "Nome da Rua",
                Keyboard = Keyboard.Text,
                MaxLength = 80,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                TextColor = Color.Blue
            };
            RUA.SetBinding(Entry.TextProperty, "RUA");
            ruaLayout.Children.Add(RUA);
            grid.Children.Add(ruaLayout);

            // Número
            var numeroLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(numeroLayout, 3);
            Grid.SetColumn(numeroLayout, 4);
            numeroLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EsconderCadastro", converter: inverterBooleanConverter));
            numeroLayout.Children.Add(new Label {
                Text = "Número:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            NUMERO = new Entry {
                Placeholder = "Número",
                Keyboard = Keyboard.Numeric,
                MaxLength = 10,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                TextColor = Color.Blue
            };
            NUMERO.SetBinding(Entry.TextProperty, "NUMERO");
            numeroLayout.Children.Add(NUMERO);
            grid.Children.Add(numeroLayout);

            // Complemento
            var complementoLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(complementoLayout, 4);
            Grid.SetColumnSpan(complementoLayout, 5);
            complementoLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("EsconderCadastro", converter: inverterBooleanConverter));
            complementoLayout.Children.Add(new Label {
                Text = "Complemento:",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            COMPLEMENTO = new Entry {
                Placeholder = "Complemento",
                Keyboard = Keyboard.Text,
                MaxLength = 80,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry)),
                TextColor = Color.Blue
            };
            COMPLEMENTO.SetBinding(Entry.TextProperty, "COMPLEMENTO");
            complementoLayout.Children.Add(COMPLEMENTO);
            grid.Children.Add(complementoLayout);

            // Valor informado
            var valorFrame = new Frame {
                CornerRadius = 10f,
                BorderColor = Color.Red,
                HasShadow = true,
                Padding = new Thickness(0)
            };
            Grid.SetRow(valorFrame, 5);
            Grid.SetColumnSpan(valorFrame, 5);
            valorFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ControlaServico", converter: inverterBooleanConverter));
            var valorLayout = new StackLayout { Spacing = 0, BackgroundColor = Color.WhiteSmoke };
            valorLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ControlaServico", converter: inverterBooleanConverter));
            valorLayout.Children.Add(new Label {
                Text = "Informar Valor do(s) Serviço(s)",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Green,
                HorizontalTextAlignment = TextAlignment.Center
            });
            var valorEntry = new Entry {
                Placeholder = "Valor",
                Keyboard = Keyboard.Numeric,
                MaxLength = 10,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Entry)),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Purple
            };
            valorEntry.SetBinding(Entry.TextProperty, new Binding("VALOR_INFORMADO", converter: decimalValueConverter));
            valorLayout.Children.Add(valorEntry);
            valorFrame.Content = valorLayout;
            grid.Children.Add(valorFrame);

            // Seleção de serviço
            var servicoFrame = new Frame {
                CornerRadius = 10f,
                BorderColor = Color.Red,
                HasShadow = true,
                Padding = new Thickness(0)
            };
            Grid.SetRow(servicoFrame, 5);
            Grid.SetColumnSpan(servicoFrame, 5);
            servicoFrame.SetBinding(VisualElement.IsVisibleProperty, "ControlaServico");
            var servicoLayout = new StackLayout { Spacing = 0, BackgroundColor = Color.WhiteSmoke };
            servicoLayout.Children.Add(new Label {
                Text = "Serviço(s) selecionado(s):",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Green,
                HorizontalTextAlignment = TextAlignment.Center
            });
            Picker_Servico = new Picker {
                Title = "Selecione um Serviço",
                ItemDisplayBinding = new Binding("DESCRICAO"),
                TextColor = Color.Blue
            };
            Picker_Servico.SetBinding(Picker.ItemsSourceProperty, "NomesServicosList");
            Picker_Servico.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedServico", BindingMode.TwoWay));
            servicoLayout.Children.Add(Picker_Servico);
            servicoFrame.Content = servicoLayout;
            grid.Children.Add(servicoFrame);

            // Lista de serviços
            var servicosLayout = new StackLayout { Spacing = 0 };
            Grid.SetRow(servicosLayout, 6);
            Grid.SetColumnSpan(servicosLayout, 5);
            servicosLayout.SetBinding(VisualElement.IsVisibleProperty, "ControlaServico");
            EntradaServicosListView = new ListView {
                Margin = new Thickness(5),
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.Default
            };
            EntradaServicosListView.SetBinding(ListView.ItemsSourceProperty, "EntradaServicosList");
            var servicosTemplate = new DataTemplate();
            var servicosTemplateFactory = new mt {
                parentValues = new object[] { servicosTemplate, EntradaServicosListView, servicosLayout, grid, rootLayout, this },
                root = this
            };
            ((IDataTemplate)servicosTemplate).LoadTemplate = servicosTemplateFactory.LoadDataTemplate;
            EntradaServicosListView.ItemTemplate = servicosTemplate;
            servicosLayout.Children.Add(EntradaServicosListView);
            grid.Children.Add(servicosLayout);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null) { element.StyleId = name; }
            }

            Register("CPF_CNPJ", CPF_CNPJ);
            Register("Procurar", Procurar);
            Register("Limpar", Limpar);
            Register("NOME", NOME);
            Register("RUA", RUA);
            Register("NUMERO", NUMERO);
            Register("COMPLEMENTO", COMPLEMENTO);
            Register("Picker_Servico", Picker_Servico);
            Register("EntradaServicosListView", EntradaServicosListView);

            rootLayout.Children.Add(grid);
            Content = rootLayout;
        }
    }
}
