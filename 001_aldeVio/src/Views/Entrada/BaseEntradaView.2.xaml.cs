/*
 * Builds in code the row template for the services list. Each row shows the quantity, the
 * description, a total with two decimals and add/subtract buttons, all inside a swipe view whose
 * right item deletes the row. The buttons and the swipe item take the list's binding context, so
 * their commands come from the list's view model, while their command parameter is the row's own
 * data item. The template is assigned after InitializeComponent, because the list field is only
 * set by that call.
 */
using aldeVio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Entrada
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaseEntradaView : ContentView
	{
		public BaseEntradaView ()
		{
			InitializeComponent ();
			// A DataTemplate built from a factory calls CriarItemServico for each cell it creates,
			// so every row gets its own controls and bindings.
			EntradaServicosListView.ItemTemplate = new DataTemplate (CriarItemServico);
		}

		private ViewCell CriarItemServico ()
		{
			var item = new Grid ();
			item.RowDefinitions.Add (new RowDefinition { Height = new GridLength (40) });
			// Column widths: 50 for quantity, star for description, 60 for total, and 90 for the
			// two 40-wide buttons.
			item.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (50) });
			item.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
			item.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (60) });
			item.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (90) });

			var excluir = new SwipeItem
			{
				Text = "Excluir"
			};
			// The command path is taken from the list's BindingContext, so it resolves on the view
			// model and not on the row's data item.
			excluir.SetBinding (MenuItem.CommandProperty, new Binding ("BindingContext.ApagarServicoCommand", source: EntradaServicosListView));
			// The row grid inherits the cell's data item as its BindingContext, so that item
			// becomes the parameter of the delete command.
			excluir.SetBinding (MenuItem.CommandParameterProperty, new Binding ("BindingContext", source: item));
			excluir.SetBinding (BindableObject.BindingContextProperty, new Binding ("BindingContext", source: EntradaServicosListView));
			excluir.BackgroundColor = Color.Red;
			excluir.IconImageSource = "delete.png";

			var quantidade = new Label
			{
				FontSize = 20,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.White
			};
			Grid.SetRow (quantidade, 0);
			Grid.SetColumn (quantidade, 0);
			quantidade.SetBinding (Label.TextProperty, "QTE_SERVICO");

			var quantidadeFundo = new Grid
			{
				BackgroundColor = Color.Blue
			};
			quantidadeFundo.Children.Add (quantidade);
			item.Children.Add (quantidadeFundo);

			var descricao = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14,
				TextColor = Color.Black
			};
			descricao.SetBinding (Label.TextProperty, "DESCRICAO_SERVICO");

			var descricaoLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			Grid.SetRow (descricaoLayout, 0);
			Grid.SetColumn (descricaoLayout, 1);
			descricaoLayout.Children.Add (descricao);
			item.Children.Add (descricaoLayout);

			var total = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14,
				TextColor = Color.Black
			};
			total.SetBinding (Label.TextProperty, new Binding ("TOTAL_SERVICO", stringFormat: "{0:N2}"));

			var totalLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetRow (totalLayout, 0);
			Grid.SetColumn (totalLayout, 2);
			totalLayout.Children.Add (total);
			item.Children.Add (totalLayout);

			var botoes = new Grid ();
			botoes.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (40) });
			botoes.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (40) });

			var adicionar = new Button ();
			Grid.SetColumn (adicionar, 0);
			// Replacing the button's BindingContext lets the plain "AddUmServicoCommand" path on
			// the next line resolve on the list's view model.
			adicionar.SetBinding (BindableObject.BindingContextProperty, new Binding ("BindingContext", source: EntradaServicosListView));
			adicionar.SetBinding (Button.CommandProperty, "AddUmServicoCommand");
			// The parameter names the row grid as its explicit source, so it still gets the row's
			// item even though the button's own context was replaced.
			adicionar.SetBinding (Button.CommandParameterProperty, new Binding ("BindingContext", source: item));
			adicionar.ImageSource = "adicionar36.png";
			adicionar.BackgroundColor = Color.Transparent;
			botoes.Children.Add (adicionar);

			var subtrair = new Button ();
			Grid.SetColumn (subtrair, 1);
			subtrair.SetBinding (BindableObject.BindingContextProperty, new Binding ("BindingContext", source: EntradaServicosListView));
			subtrair.SetBinding (Button.CommandProperty, "SubUmServicoCommand");
			subtrair.SetBinding (Button.CommandParameterProperty, new Binding ("BindingContext", source: item));
			subtrair.ImageSource = "subtrair36.png";
			subtrair.BackgroundColor = Color.Transparent;
			botoes.Children.Add (subtrair);

			var botoesLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			// No row is set here, so the buttons fall into row 0, the grid's only row.
			Grid.SetColumn (botoesLayout, 3);
			botoesLayout.Children.Add (botoes);
			item.Children.Add (botoesLayout);

			var swipe = new SwipeView
			{
				RightItems = new SwipeItems { excluir },
				Content = item
			};

			var layout = new StackLayout
			{
				Margin = new Thickness (0, 0, 0, 10)
			};
			layout.Children.Add (swipe);

			return new ViewCell { View = layout };
		}
	}
}
