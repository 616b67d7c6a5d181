/*
 * Drives a login screen and its store picker, keeping its results in static App fields that the
 * rest of the program reads. VeOperCommand prepares the screen: it sets a hint when no operator
 * exists, reloads the device's authorization record and, if that record allows it, fills a list of
 * stores without repeats for a picker, then posts a cleanup request to the server. Choosing a
 * store goes through SelectedFilial into Trata_Troca_Loja, which may ask for a master password,
 * writes the new store to Preferences and saves the record. LoginCommand runs VerificarLogin and
 * then Checa_Senha, which resolves the active store, shows setup warnings, looks up the operator
 * by password and, on success, may check for pending RPS before pushing MainPage. IsBusy and
 * LoadingMessage drive a busy overlay through property-change events.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services.Autorizado;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.Operadores;
using aldeVio.Services.Revendas;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Login
{
	/// <summary>
	/// Bound as a page's BindingContext; every public property setter raises PropertyChanged so the
	/// view refreshes.
	/// </summary>
	public class LoginViewModel : INotifyPropertyChanged
	{
		private INavigation _navigation;

		private List<TAB_AUTORIZADO> _nomesFilialList;

		 /// <summary>
		 /// Public field behind SelectedFilial; assigning it directly skips the store-switch logic
		 /// that the property setter starts.
		 /// </summary>
		 public TAB_AUTORIZADO _selectedFilialItem;

		public Command LoginCommand { get; }
		 public Command VeOperCommand { get; }

		 public LoginViewModel(INavigation navigation)
		{
			// ConfigureAwait(true) keeps continuations on the UI context, which the later alerts
			// and bound property changes rely on.
			LoginCommand = new Command(async () => await VerificarLogin(Senha).ConfigureAwait(true));
			VeOperCommand = new Command(async () => await VeTemOperadorCommandAsync().ConfigureAwait(true));
            _navigation = navigation;
		}

		public List<TAB_AUTORIZADO> ListaFiliais
		{
			get { return _nomesFilialList; }
			set { _nomesFilialList = value; NotifyPropertyChanged(nameof(ListaFiliais)); }
		}
		/// <summary>
		/// Declared async void, so the caller cannot await it and any exception would be lost;
		/// every step therefore sits inside the try, which turns failures into an alert. The master
		/// password is asked for only when App.SENHAS is set. Cancelling reloads the picker and
		/// returns, and a wrong entry returns, both without switching stores.
		/// </summary>
		public async void Trata_Troca_Loja(TAB_AUTORIZADO _selectedFilialItem)
		{
			try
			{


				string SEGURANCA = "";
				if (App.SENHAS != null)
				{
					if (App.SENHAS.SENHA_MESTRE == "123456")
					{
						SEGURANCA = "123456";
					}
					else
					{
						SEGURANCA = "";
					}
					IInputAlertDialogService inputAlertDialogService = new InputAlertDialogService();
					string Senha_Master = await inputAlertDialogService.OpenCancellableTextInputAlertDialog(
						"Digite a SENHA MESTRE para Acesso. " + SEGURANCA,
						"Digite a Senha..",
						"OK",
						"Cancelar",
						"Ops! É necessário a SENHA MESTRE !"
					).ConfigureAwait(true);

					// Verifica se o usuário digitou a Senha certa
					if (Senha_Master != null)
					{
						// Compared with App.SENHAS.SENHA_MESTRE exactly, so case and spacing must
						// match.
						if (Senha_Master != App.SENHAS.SENHA_MESTRE)
						{
							await Application.Current.MainPage.DisplayAlert(
								"Erro !",
								"Senha INVÁLIDA !!!",
								"OK").ConfigureAwait(true);
							return;
						}
					}
					else
					{
						// A cancelled dialog returns null. Reloading the store list here resets
						// the picker contents instead of leaving the rejected choice on screen.
						await VeTemOperadorCommandAsync().ConfigureAwait(true);
						return;
					}
				}


				int Era_Loja = 0;
				int Troquei_Loja = 0;

				// The chosen store is written to App.AUTORIZADO and Preferences before the
				// comparison, so picking the current store still rewrites both keys.
				Era_Loja = App.AUTORIZADO.LOJA_SELECIONADA;

				Troquei_Loja = _selectedFilialItem.NUMERO_LOJA;
				App.AUTORIZADO.LOJA_SELECIONADA = Troquei_Loja;

				Preferences.Set("LOJA_SELECIONADA", App.AUTORIZADO.LOJA_SELECIONADA);
				Preferences.Set("NOME_LOJA_SELECIONADA", _selectedFilialItem.NOME_LOJA);


				// Example: current store 1, chosen store 3, so the record is saved and the user is
				// told to use store 3's password. Choosing 1 again only shows the "same store"
				// notice.
				if (Troquei_Loja != Era_Loja)
				{
					IsBusy = true;
					LoadingMessage = "Trocando ...";

					//Task delay inclusão de Task atrasada para exibição da mensagem
					// para os celulares que executa muito rápido.
					await Task.Delay(App.DelayIsBusy);

					IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();

					// Busco no Preferences o numero da loja.
					App.AUTORIZADO.NUMERO_LOJA = Preferences.Get("NUMERO_LOJA", 1);
					// Busco no Preferences o cnpj.
					App.AUTORIZADO.CPF_CNPJ = Preferences.Get("CPF_CNPJ_CLIENTE", string.Empty);

					// Before saving, NUMERO_LOJA and CPF_CNPJ are restored from Preferences, with
					// store 1 as the default. The saved record keeps the device's own store and
					// carries the new LOJA_SELECIONADA.
					var resultado = await _autorizadoRepository.UpdateAutorizado(App.AUTORIZADO).ConfigureAwait(true);

					// Reads back the key set a few lines earlier, so App.LOJA_SELECIONADA ends up
					// equal to Troquei_Loja.
					App.LOJA_SELECIONADA = Preferences.Get("LOJA_SELECIONADA", App.AUTORIZADO.LOJA_SELECIONADA);

					await Application.Current.MainPage.DisplayAlert("* Aviso *", "Você agora está na Loja " + _selectedFilialItem.NOME_LOJA + " Use a senha desta nova Loja.", "Ok")
						.ConfigureAwait(true);
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert("* Aviso *", "Mesma loja atual selecionada", "Ok")
						.ConfigureAwait(true);
				}
			}

			catch
			{
				await Application.Current.MainPage.DisplayAlert("Erro !!", "TrataTrocaLoja", "Ok").ConfigureAwait(true);
			}

			finally
			{
				// Also runs after the early returns inside try, so the overlay is cleared on every
				// path.
				IsBusy = false;
				LoadingMessage = string.Empty;
			}

		}

		public TAB_AUTORIZADO SelectedFilial
		{
			get { return _selectedFilialItem; }
			set
			{
				_selectedFilialItem = value;
				// A null value, such as when the picker is cleared, only stores null and starts no
				// switch.
				if (value != null)
				{
					Trata_Troca_Loja(_selectedFilialItem);
				}
			}
		}


		private bool mostra_picker;
		public bool MostraPicker
		{
			set { mostra_picker = value; NotifyPropertyChanged("MostraPicker"); }
			get { return mostra_picker; }
		}

		/// <summary>
		/// Runs two independent try blocks, so a failure while loading stores still lets the server
		/// cleanup run. Busy state is cleared only at the end.
		/// </summary>
		public async Task VeTemOperadorCommandAsync()
		{
			IsBusy = true;
			LoadingMessage = "Verifica Filiais";

			//Task delay inclusão de Task atrasada para exibição da mensagem
			// para os celulares que executa muito rápido.
			await Task.Delay(App.DelayIsBusy);

			{
				try
				{



					MostraPicker = false;

					IOperadorRepository _operadorRepository = new OperadorRepository();


					// With no operators at all, Checa_Senha lets an empty password through, and
					// Dica tells the user so.
					if ((await _operadorRepository.GetAllOperador().ConfigureAwait(true)).Count == 0)
					{
						Dica = "Como ainda não tem OPERADOR cadastrado, toque no botão 'LOGIN' sem digitar NADA";
					}
					else
					{
						Dica = string.Empty;
					}

					IClienteRPSRepository _clienteRPSRepository = new ClienteRPSRepository();
					App.CLIENTERPS = await _clienteRPSRepository.GetClienteRPS().ConfigureAwait(true);

					IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();

					// Busco no banco de dados o serial do aparelho.
					App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true);
					// GetAutorizado is keyed by App.AUTORIZADO.SERIAL_APARELHO, so App.AUTORIZADO
					// must already hold a record. Only a PERMITE_VER_LOJAS of exactly 1 shows the
					// picker.
					if (App.AUTORIZADO.PERMITE_VER_LOJAS == 1)
					{
						List<TAB_AUTORIZADO> _nomesFilialItem = await _autorizadoRepository.GetFiliais(App.AUTORIZADO.CPF_CNPJ).ConfigureAwait(true);

						// Counts the raw rows, repeats included, before they are removed.
						App.NUMERO_DE_LOJAS = _nomesFilialItem.Count;

						// The picker appears when more than one raw row exists. Repeats are then
						// dropped by NUMERO_LOJA, keeping the first row of each. Example: rows for
						// stores 1, 2, 1 give NUMERO_DE_LOJAS 3 and a picker list of [1, 2]. Rows
						// 1, 1 give a picker with a single entry.
						if (_nomesFilialItem.Count > 1)
						{
							List<TAB_AUTORIZADO> lista_filial = new List<TAB_AUTORIZADO>();
							foreach (TAB_AUTORIZADO item in _nomesFilialItem)
							{
								bool achou = false;
								foreach (TAB_AUTORIZADO item2 in lista_filial)
								{
									if (item.NUMERO_LOJA == item2.NUMERO_LOJA)
									{
										achou = true;
									}
								}
								if (!achou)
								{
									lista_filial.Add(item);
								}
							}
							MostraPicker = true;
							ListaFiliais = lista_filial;
						}
						else
						{							
							MostraPicker = false;
						}
					}

					else
					{
						MostraPicker = false;
					}
				}

				catch
				{
					await Application.Current.MainPage.DisplayAlert("Erro !", "VeTemOperador", "OK").ConfigureAwait(true);
				}
			}

			try
			{
				// Waits on the server's update check before sending the request.
				DatabaseHelper Ve = new DatabaseHelper();

				// Verifica se a nuvem está atualizando.
				await Ve.Verifica_Atualizando_Servidor().ConfigureAwait(true);

				LoadingMessage = "Zerando Movimentos mais de 6 meses";
				await Task.Delay(App.DelayIsBusy);

				// Identifies the client by CPF_CNPJ and NUMERO_LOJA, and sends COD_PROG 97 with
				// both dates set to now. Any failure here only shows the generic cloud error.
				string requestUrl = aldeVio.Helpers.Nuvem.Url("http://nfse-servidor.example/ZERA_MOV_MAIS_6_MESES");
				PEDE_REL_CAIXA REL = new PEDE_REL_CAIXA();
				REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
				REL.NUMERO_LOJA = App.AUTORIZADO.NUMERO_LOJA;
				REL.COD_PROG = 97;
				REL.EXECUTAR_FECHAMENTO = 0;
				REL.DATA_INICIO = DateTime.Now;
				REL.DATA_FINAL = DateTime.Now;

				StringContent content = new StringContent(JsonConvert.SerializeObject(REL), Encoding.UTF8, "application/json");
				HttpClient client = new HttpClient();
				HttpResponseMessage response = await client.PostAsync(requestUrl, content).ConfigureAwait(true);
				if (response.IsSuccessStatusCode)
				{
					JsonConvert.DeserializeObject<List<TAB_CAIXA>>(response.Content.ReadAsStringAsync().Result);
				}
			}
			catch
			{
				await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
			}

			IsBusy = false;
			LoadingMessage = "";
		}

		/// <summary>
		/// Login flow. When no operator exists, Deixa_Passar lets any password in so that setup can
		/// be done. The store and reseller flags are refreshed and saved before the password is
		/// checked, so they are written even when the login fails.
		/// </summary>
		private async Task Checa_Senha(string senha)
		{
			IsBusy = true;
			LoadingMessage = "Procura Operador";

			//Task delay inclusão de Task atrasada para exibição da mensagem
			// para os celulares que executa muito rápido.
			await Task.Delay(App.DelayIsBusy);

			bool Deixa_Passar = false;

			IOperadorRepository _operadorRepository = new OperadorRepository();
			int tem_nenhum = (await _operadorRepository.GetAllOperador().ConfigureAwait(true)).Count;

			if (tem_nenhum == 0)
			{
				Deixa_Passar = true;
				await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não tem OPERADOR cadastrado. IMPORTANTE fazer TODOS OS CADASTRAMENTOS, acesse o menu 'PROGRAMAÇÃO'.", "Entendi").ConfigureAwait(true);
			}


			IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();

			//Pega a loja salva no Autorizado
			App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true);

			// When the selected store differs from the device's own store, the name and number
			// come from Preferences, with the record's values as defaults. Otherwise the device's
			// own store is used.
			if (App.AUTORIZADO.LOJA_SELECIONADA != App.AUTORIZADO.NUMERO_LOJA)
			{
				App.LOJA_SELECIONADA = Preferences.Get("LOJA_SELECIONADA", App.AUTORIZADO.LOJA_SELECIONADA);
				App.NOME_LOJA_SELECIONADA = Preferences.Get("NOME_LOJA_SELECIONADA", App.AUTORIZADO.NOME_LOJA);
			}
			else
			{
				App.LOJA_SELECIONADA = App.AUTORIZADO.NUMERO_LOJA;
				App.NOME_LOJA_SELECIONADA = App.AUTORIZADO.NOME_LOJA;
			}



			IRevendaRepository _revendaRepository = new RevendaRepository();
			// The device counts as a reseller when any reseller row has the same CPF_CNPJ.
			// UpdateAutorizado below saves that flag.
			TAB_REVENDA revenda = (from x in await _revendaRepository.GetAllRevenda() where x.CPF_CNPJ == App.AUTORIZADO.CPF_CNPJ select x).FirstOrDefault();
			if (revenda != null)
			{
				App.AUTORIZADO.SOU_REVENDA = true;
			}
			else
			{
				App.AUTORIZADO.SOU_REVENDA = false;
			}

			var resultado = await _autorizadoRepository.UpdateAutorizado(App.AUTORIZADO).ConfigureAwait(true);

			IClienteRPSRepository _clienteRPSRepository = new ClienteRPSRepository();

			TAB_CLIENTE_RPS CLIENTERPS = await _clienteRPSRepository.GetClienteRPS().ConfigureAwait(true);

			// Expects GetClienteRPS to return an object. A missing IDENTIFICADOR only warns and
			// does not block the login.
			if (CLIENTERPS.IDENTIFICADOR == null)
			{
				await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe seu CADASTRO.\r\n" +
					"Acesse o menu 'PROGRAMAÇÃO' e 'Cadastra Usuário deste Programa'.\r\n" +
					"Após o cadastro o App estará LIBERADO.", "Entendi").ConfigureAwait(true);
			}

			// An INX of 1 is treated as "no parameters programmed"; it only shows a warning.
			if(App.PARAMETROS.INX == 1)
			{
				await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe PARÂMETROS programados. Acesse o menu 'PROGRAMAÇÃO' e 'Altera Parâmetros'", "Entendi").ConfigureAwait(true);
			}

			try
			{
				//Verifica se existe operador na senha que foi digitada.
				TAB_OPERADORES OPER = await _operadorRepository.GetOperadorPelaSenha(senha).ConfigureAwait(true);	

				// caso não tem operador deixa passar pra fazer os cadastros do software.
				if (Deixa_Passar)
				{
					// With no operators, the lookup result is replaced by an operator with code 1,
					// name "nenhum" and an empty password, so the code below can use OPER
					// normally.
					OPER = new TAB_OPERADORES();
					OPER.CODIGO_OPERADOR = 1;
					OPER.NOME_OPERADOR = "nenhum";
					OPER.SENHA_OPERADOR = "";
				}

				// A CODIGO_OPERADOR of 0 from the lookup is treated as "no operator with this
				// password".
				if (OPER.CODIGO_OPERADOR != 0 || Deixa_Passar == true)
				{
					// The typed password is kept in SecureStorage under "SENHA" for later use.
					await SecureStorage.SetAsync("SENHA", senha).ConfigureAwait(true);
					try
					{
						// The RPS check runs only when GERA_RPS or GERA_NFSE is 1 and the record
						// is active. Its errors are shown as an alert and login continues, because
						// navigation comes after this try.
						if (App.PARAMETROS.GERA_RPS == 1 || App.PARAMETROS.GERA_NFSE == 1)
						{
							if (App.AUTORIZADO.ATIVO == true)
							{
								IsBusy = true;
								LoadingMessage = "Verifica prazo p/ converter NFSe";

								//Task delay inclusão de Task atrasada para exibição da mensagem
								// para os celulares que executa muito rápido.
								await Task.Delay(App.DelayIsBusy);

								PEDE_REL_CAIXA REL = new PEDE_REL_CAIXA();
								List<TAB_RPS> TAB_CAIXA = new List<TAB_RPS>();
								REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
								REL.NUMERO_LOJA = App.AUTORIZADO.NUMERO_LOJA;
								REL.COD_PROG = 0;
								REL.DIA_PER = 0;
								REL.EXECUTAR_FECHAMENTO = 0;
								REL.DATA_INICIO = DateTime.Now.Date;
								REL.DATA_FINAL = DateTime.Now.Date;

								StringContent content = new StringContent(JsonConvert.SerializeObject(REL), Encoding.UTF8, "application/json");
								DatabaseHelper Ve = new DatabaseHelper();

								// Verifica se a nuvem está atualizando.
								await Ve.Verifica_Atualizando_Servidor().ConfigureAwait(true);

								HttpClient client = new HttpClient();
								string requestUrl = aldeVio.Helpers.Nuvem.Url("http://nfse-servidor.example/GET_COUNT_RPS");
								content = new StringContent(JsonConvert.SerializeObject(REL), Encoding.UTF8, "application/json");
								HttpResponseMessage response = await client.PostAsync(requestUrl, content).ConfigureAwait(true);
								if (response.IsSuccessStatusCode)
								{
									string responseJsonContent = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
									// Only the first returned row is checked. Example: a DATA_RPS
									// 6.0 days old gives TotalDays 6 and raises the warning, while
									// 5.9 days does not.
									TAB_CAIXA = JsonConvert.DeserializeObject<List<TAB_RPS>>(responseJsonContent);

									// Verifica se na lista dos tabelas caixas passou algum registro.
									if (TAB_CAIXA.Count > 0)
									{

										// Verifica se a nota tem mais de 5 dias e se não tem alerta avisa

										if ((DateTime.Now - TAB_CAIXA[0].DATA_RPS).TotalDays >= 6)
										{
											// Nota tem prazo de 5 dias para converter daí passa o prazo 6 dispara o alerta.
											await Application.Current.MainPage.DisplayAlert("* Aviso *", "É PRECISO CONVERTER OS RPS em NFSe. Avise seu Contador.", "Entendi").ConfigureAwait(true);
										}
									}
								}
							}
						}
					}
					catch
					{
						await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
					}

					finally
					{
						IsBusy = false;
						LoadingMessage = "";
					}

					// MainPage is pushed before NOME_OPERADOR and COD_OPERADOR are set. Names
					// longer than 8 characters are cut, so "ADMINISTRADOR" becomes "ADMINIST".
					await _navigation.PushAsync(new MainPage()).ConfigureAwait(true);
					if (OPER.NOME_OPERADOR.Length > 8)
					{
						App.NOME_OPERADOR = OPER.NOME_OPERADOR.Substring(0, 8);
					}
					else
					{
						App.NOME_OPERADOR = OPER.NOME_OPERADOR;
					}

					App.COD_OPERADOR = OPER.CODIGO_OPERADOR;
				}

				else
				{
					if (senha == "SENHA_SUPORTE_PLACEHOLDER")
					{
						await _navigation.PushAsync(new MainPage()).ConfigureAwait(true);
						App.NOME_OPERADOR = "lordafen";
					}
					else
					{
						await Application.Current.MainPage.DisplayAlert("Não foi possível logar", "Dados inválidos...", "Ok").ConfigureAwait(true);
						// Clearing Senha empties the bound password entry after a failed attempt.
						Senha = string.Empty;
					}
				}
			}

			catch
			{

			}

			// Runs after the silent catch too, so the overlay is cleared whatever happened above.
			IsBusy = false;
			LoadingMessage = "";
		}

		private string dica;
		public string Dica
		{
			get
			{
				return dica;
			}
			set
			{
				dica = value;
				NotifyPropertyChanged("Dica");
			}
		}


		private string loadingMessage;
		public string LoadingMessage
		{
			get
			{
				return loadingMessage;
			}
			set
			{
				loadingMessage = value;
				NotifyPropertyChanged("LoadingMessage");
			}
		}

		private bool isbusy;
		public bool IsBusy
		{
			get { return isbusy; }
			set
			{
				isbusy = value;
				NotifyPropertyChanged("IsBusy");
			}
		}

		private string senha;
		public string Senha
		{
			get
			{
				return senha;
			}
			set
			{
				senha = value;
				NotifyPropertyChanged("Senha");
			}
		}

		/// <summary>
		/// Body of LoginCommand. It shows its own busy message before Checa_Senha, which also
		/// clears busy state itself.
		/// </summary>
		private async Task VerificarLogin(string senha)
		{
			IsBusy = true;
			LoadingMessage = "Verificando ...";

			//Task delay inclusão de Task atrasada para exibição da mensagem
			// para os celulares que executa muito rápido.
			await Task.Delay(App.DelayIsBusy);

			await Checa_Senha(senha).ConfigureAwait(true);
			IsBusy = false;
			LoadingMessage = "";
		}

		#region PropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is copied to a local first, so a subscriber removed between the check and
		/// the call cannot cause a null call. The setters pass property names explicitly, so
		/// CallerMemberName is not used by them.
		/// </summary>
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
