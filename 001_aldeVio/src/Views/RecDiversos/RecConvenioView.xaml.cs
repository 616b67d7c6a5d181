/*
 * Code-behind for a Xamarin.Forms page that lists convenio records in a ListView, building each
 * row in code instead of XAML. The constructor creates the view model with the page's Navigation,
 * makes it the binding context, and installs a DataTemplate whose factory builds one card per
 * item. Each time the page appears, it runs the view model's CarregaViewsCommand. Row labels bind
 * to ID, NOME, CPF_CNPJ, RUA and NUMERO on each item, and CPF_CNPJ passes through a converter
 * looked up by key.
 */
using System.Net.NetworkInformation;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.ViewModels.PagRecDiversos;
using aldeVio.Views;
using aldeVio.Views.Convenios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// Learn more about making custom code visible in the Xamarin.Forms previewer
// by visiting https://aka.ms/xamarinforms-previewer
namespace aldeVio.Views.RecDiversos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecConvenioView : ContentPage
    {
        /// <summary>
        /// Kept as a field so OnAppearing can reach the same instance that was set as
        /// BindingContext.
        /// </summary>
        RecConvenioViewModel vm;

        public RecConvenioView()
        {
            InitializeComponent();
            BindingContext = vm = new RecConvenioViewModel(Navigation);
            // The DataTemplate calls LoadConvenioTemplate for each cell it creates, so every row
            // gets its own set of views.
            ConvenioDebitoListView.ItemTemplate = new DataTemplate(LoadConvenioTemplate);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from a pushed page, so the command
            // executes again each time.
            vm.CarregaViewsCommand.Execute(null);
        }

        private object LoadConvenioTemplate()
        {
            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // A fixed 20-unit column holds the ID badge, and the star column takes the remaining
            // width for details.
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var idLabel = new Label
            {
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            idLabel.SetBinding(Label.TextProperty, new Binding("ID"));
            Grid.SetRow(idLabel, 0);
            Grid.SetColumn(idLabel, 0);

            var idGrid = new Grid { BackgroundColor = Color.Purple };
            idGrid.Children.Add(idLabel);
            // idGrid gets no row or column of its own, so it sits at the defaults, row 0 and
            // column 0.
            rootGrid.Children.Add(idGrid);

            var detailsStack = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(detailsStack, 0);
            Grid.SetColumn(detailsStack, 1);

            var nomeLabel = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            nomeLabel.SetBinding(Label.TextProperty, new Binding("NOME"));
            detailsStack.Children.Add(nomeLabel);

            var cpfCnpjLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            // If no FormatarCPFCNPJ resource is found, or it isn't an IValueConverter, the
            // converter is null and the raw CPF_CNPJ value is shown.
            cpfCnpjLabel.SetBinding(Label.TextProperty, new Binding("CPF_CNPJ", converter: FindConverter("FormatarCPFCNPJ")));
            detailsStack.Children.Add(cpfCnpjLabel);

            var enderecoStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            var ruaLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black
            };
            ruaLabel.SetBinding(Label.TextProperty, new Binding("RUA"));
            enderecoStack.Children.Add(ruaLabel);

            // A static separator between street and number that keeps the default font size and
            // colour, unlike its neighbours.
            enderecoStack.Children.Add(new Label { Text = "N:" });

            var numeroLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black
            };
            numeroLabel.SetBinding(Label.TextProperty, new Binding("NUMERO"));
            enderecoStack.Children.Add(numeroLabel);

            detailsStack.Children.Add(enderecoStack);
            rootGrid.Children.Add(detailsStack);

            var frame = new Frame
            {
                Padding = new Thickness(5),
                CornerRadius = 10f,
                Margin = new Thickness(5, 3, 5, 3),
                HasShadow = true,
                BorderColor = Color.DarkBlue,
                BackgroundColor = Color.White,
                Content = rootGrid
            };

            // The Frame makes each row a rounded, shadowed card, and the ViewCell wraps it as the
            // cell the ListView expects.
            return new ViewCell { View = frame };
        }

        private IValueConverter FindConverter(string key)
        {
            // The page's own resources are checked first, so a page entry shadows a global one
            // with the same key. A page entry that isn't a converter yields null through as,
            // without falling back to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var local))
                return local as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var global))
                return global as IValueConverter;
            return null;
        }
    }
}
