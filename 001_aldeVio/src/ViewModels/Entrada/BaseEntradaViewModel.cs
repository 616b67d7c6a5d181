/*
 * Backs an entry screen with bindable properties that read and write two model objects: the entry
 * in _entrada and the walk-in customer in _cliente, raising PropertyChanged on each set. Typing a
 * CPF or CNPJ into CPF_CNPJ_CLIENTE validates it, looks up the stored customer, copies that
 * customer's fields through the properties and applies a mask. It then looks for an existing entry
 * with the same number and, if one is found, clears the field and navigates back. A 9-character
 * CEP triggers an address lookup that fills the street and complement. The flags ClienteExiste,
 * CHAMEI_BUSCA_CLIENTE and JA_FORMATADO decide when the setters start these lookups again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio.Services.CEP;
using aldeVio.Services.Clientes_Avulsos;
using aldeVio.Services.Entrada;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Entrada
{
    public class BaseEntradaViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Passed to BackToHome.VoltarNome when the typed customer already has an entry stored.
        /// </summary>
        public INavigation _navigation;

        /// <summary>
        /// Backing object for SEQUENCIAL_ENTRADA, CPF_CNPJ_CLIENTE and the date properties. It must
        /// be assigned before any of them is read or set, since they dereference it directly.
        /// </summary>
        public Models.TAB_ENTRADA _entrada;

        /// <summary>
        /// Backing object for the customer properties. A successful customer search in
        /// Procura_cpfcnpj replaces it with the repository's result, so any reference to the
        /// earlier object stops seeing later edits.
        /// </summary>
        public Models.TAB_CLIENTES_AVULSOS _cliente;

        /// <summary>
        /// Used by the existing-entry check in Procura_cpfcnpj. If it is unassigned, that check
        /// throws and the catch block shows the generic error alert.
        /// </summary>
        public IEntradaRepository _entradaRepository;

        public IServicoRepository _servicoRepository;

        /// <summary>
        /// Set to true once a stored customer is found. While it is true, the CEP setter skips the
        /// address lookup, so the stored street and complement are kept when CEP is written after
        /// them.
        /// </summary>
        public bool ClienteExiste;

        /// <summary>
        /// When true, this blocks both the CEP lookup and the customer search. The existing-entry
        /// check in Procura_cpfcnpj still runs.
        /// </summary>
        public bool CHAMEI_BUSCA_CLIENTE;

        public string loadingMessage;

        private int _tem_internet { get; set; }

        public int TEM_INTERNET
        {
            get { return _tem_internet;}
            set
            {
                _tem_internet = value;
                NotifyPropertyChanged("TEM_INTERNET");
            }
        }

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

        bool isbusy;

        public bool IsBusy
        {
            get
            {
                return isbusy;
            }
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        private decimal _totalconta;

        public decimal TOTAL_SERVICOS {

            get
                {
                    return _totalconta;
                }

            set
                {
                    _totalconta = value;
                    NotifyPropertyChanged("TOTAL_SERVICOS");
                }

        }

        private decimal _valorinformado;

        public decimal VALOR_INFORMADO
        {

            get
            {
                return _valorinformado;
            }

            set
            {
                _valorinformado = value;
                NotifyPropertyChanged("VALOR_INFORMADO");
            }

        }

        private bool _escondercadastro;

        public bool EsconderCadastro
        {
            get { return _escondercadastro;}
            set
                {

                    _escondercadastro = value;
                    NotifyPropertyChanged("EsconderCadastro");

                }
        }


        private bool _controlaservico;

        public bool ControlaServico
        {
            get { return _controlaservico; }
            set
            {

                _controlaservico = value;
                NotifyPropertyChanged("ControlaServico");

            }
        }


        /// <summary>
        /// Passes through to the entry object, so it requires _entrada to be set.
        /// </summary>
        public int SEQUENCIAL_ENTRADA
        {
            get { return _entrada.SEQUENCIAL_ENTRADA; }
            set
            {
                _entrada.SEQUENCIAL_ENTRADA = value;
                NotifyPropertyChanged("SEQUENCIAL_ENTRADA");
            }
        }


        //Agora agrupado no Objeto VM _cliente
        public string CPF_CNPJ
        {
            get { return _cliente.CPF_CNPJ; }
            set
            {
                _cliente.CPF_CNPJ = value;
                NotifyPropertyChanged("CPF_CNPJ");
            }
        }


        /// <summary>
        /// Stored in upper case. The value must not be null, because ToUpper is called on it. RUA
        /// and COMPLEMENTO follow the same rule.
        /// </summary>
        public string NOME
        {
            get { return _cliente.NOME; }
            set
            {
                _cliente.NOME = value.ToUpper();
                NotifyPropertyChanged("NOME");
            }
        }


        public string RUA
        {
            get { return _cliente.RUA; }
            set
            {
                _cliente.RUA = value.ToUpper();
                NotifyPropertyChanged("RUA");
            }
        }


        public string NUMERO
        {
            get { return _cliente.NUMERO; }
            set
            {
                _cliente.NUMERO = value;
                NotifyPropertyChanged("NUMERO");
            }
        }


        public string COMPLEMENTO
        {
            get { return _cliente.COMPLEMENTO; }
            set
            {
                _cliente.COMPLEMENTO = value.ToUpper();
                NotifyPropertyChanged("COMPLEMENTO");
            }
        }


        /// <summary>
        /// Any non-null value is stored. Only a 9-character value starts an address lookup, for
        /// example "12345-678". An 8-digit "12345678" or the 10-character masked "12.345-678" does
        /// not.
        /// </summary>
        public string CEP
        {
            get { return _cliente.CEP; }
            set
            {
                _cliente.CEP = value;
                NotifyPropertyChanged("CEP");

                if (_cliente.CEP.Length == 9 && ClienteExiste == false && CHAMEI_BUSCA_CLIENTE != true)
                {
                    ProcuraCEP(_cliente.CEP);
                }
            }
        }

        /// <summary>
        /// The method is async void, so the CEP setter returns before the lookup finishes.
        /// ConfigureAwait(true) resumes on the calling context, which is where the property sets
        /// and the alert then run.
        /// </summary>
        public async void ProcuraCEP(string BCEP)
        {
            Models.TAB_CEP BCEPDADOS = new Models.TAB_CEP();

            CEPRepository DadosCEP = new CEPRepository();
            BCEPDADOS = await DadosCEP.BuscaCEP(BCEP).ConfigureAwait(true);

            // A non-empty street counts as a found CEP. Any other result clears the address and
            // warns the user.
            if (!string.IsNullOrEmpty(BCEPDADOS.ENDERECO))
            {

                RUA = BCEPDADOS.ENDERECO;
                COMPLEMENTO = BCEPDADOS.COMPLEMENTO;

                NotifyPropertyChanged("RUA");
                NotifyPropertyChanged("COMPLEMENTO");
            }

            else
            {
                // Clears the street and complement so that an address left from an earlier CEP is
                // not kept with the new one.
                RUA = string.Empty;
                COMPLEMENTO = string.Empty;
                NotifyPropertyChanged("RUA");
                NotifyPropertyChanged("COMPLEMENTO");
                await Application.Current.MainPage.DisplayAlert("Aviso!", "CEP não localizado.", "OK").ConfigureAwait(true);

            }

        }

        public string TELEFOME
        {
            get { return _cliente.TELEFOME; }
            set
            {
                _cliente.TELEFOME = value;
                NotifyPropertyChanged("TELEFOME");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller in this class passes the property name explicitly, so the CallerMemberName
        /// default is not relied on here.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Reduces the typed text to digits. Eleven digits are treated as a CPF and 14 as a CNPJ,
        /// and either length starts a search unless JA_FORMATADO is set. For example,
        /// "123.456.789-09" becomes 11 digits and is searched.
        /// </summary>
        public string CPF_CNPJ_CLIENTE
        {
            get { return _entrada.CPF_CNPJ_CLIENTE; }
            set
            {
                _entrada.CPF_CNPJ_CLIENTE = value;

                NotifyPropertyChanged("CPF_CNPJ_CLIENTE");

                //BUSCA NOME DO CLIENTE PARA XML
                var CPFNumber = formatar_string.retira_so_numericos(_entrada.CPF_CNPJ_CLIENTE);

                if (CPFNumber.Length == 11 ||  CPFNumber.Length == 14)
                 {
                    if (JA_FORMATADO == false)
                     {
                        Procura_cpfcnpj(CPFNumber);

                     }

                 }

                else if (CPFNumber.Length < 10)
                 {
                  // Fewer than 10 digits means the user is retyping, so the guard is reset and the
                  // next complete number is searched. Counts of 10, 12 and 13 digits leave the
                  // flag unchanged.
                  JA_FORMATADO = false;
                 }


            }
        }

        /// <summary>
        /// Guard that stops the setter from searching again. Every masked write-back still strips
        /// to 11 or 14 digits, so without this flag each write-back would start a new search.
        /// </summary>
        private bool JA_FORMATADO;

        /// <summary>
        /// Validates the number, loads the customer and copies the customer's fields through the
        /// properties, then applies masks and checks for an existing entry. Any exception ends in
        /// the generic alert, and the finally block always clears the busy state.
        /// </summary>
        public async void Procura_cpfcnpj(string CPFCNPJDIGITADO)
        {

            try
            {
                if (CHAMEI_BUSCA_CLIENTE != true)
                {

                    //Procura se o CPF do Cliente é válido
                    if (CPFCNPJDIGITADO.Length == 11)
                    {
                        // Verifica a Validaçao do CPF
                        var CPFNumber = Valida.ValidaCPF(CPFCNPJDIGITADO);

                        // An invalid CPF skips the lookup without any alert. The existing-entry
                        // check below still runs.
                        if (CPFNumber == true)
                        {

                        isbusy = true;
                        loadingMessage = "Procura Cliente";
                       
                        await Task.Delay(80).ConfigureAwait(true);


                        ClientesAvulsosRepository
                             ClientesAvulsos = new ClientesAvulsosRepository();
                        // Replaces the current customer object with the repository's result. The
                        // property writes below therefore copy that object's own values onto
                        // itself, which uppercases the text fields and raises PropertyChanged for
                        // each one.
                        _cliente = await
                             ClientesAvulsos.GetClienteAvulso(CPFCNPJDIGITADO).ConfigureAwait(true);

                        // A null IDENTIFICADOR is taken to mean that no stored customer exists for
                        // this number.
                        if (_cliente.IDENTIFICADOR != null)
                        {
                            ClienteExiste = true;
                            // Set before the number is written back so the re-entrant setter does
                            // not search again.
                            JA_FORMATADO = true;

                            CPF_CNPJ_CLIENTE = _cliente.CPF_CNPJ;
                            NOME = _cliente.NOME;

                            RUA = _cliente.RUA;
                            NUMERO = _cliente.NUMERO;
                            COMPLEMENTO = _cliente.COMPLEMENTO;
                            // CEP is written after ClienteExiste is set, so no address lookup
                            // overwrites the stored street.
                            CEP = _cliente.CEP;
                            TELEFOME = _cliente.TELEFOME;

                            // Masks the number as a CPF, for example "12345678909" becomes
                            // "123.456.789-09". The setter strips this back to 11 digits, and
                            // JA_FORMATADO prevents a second search.
                            if (!(CPF_CNPJ.Contains("-")))
                            {
                                CPF_CNPJ_CLIENTE = formatar_string.Formatar(CPF_CNPJ_CLIENTE, "###.###.###-##");
                            }


                            if (!(_cliente.CEP.Contains("-")))
                            {
                                // Masks eight digits such as "12345678" as "12.345-678". That is
                                // 10 characters, so the CEP setter's 9-character rule does not
                                // start a lookup.
                                CEP = formatar_string.Formatar(CEP, "##.###-###");
                            }
                        }

                        else
                        {
                            // No stored customer was found. The typed number is masked and the
                            // user is asked to fill in the fields, and ClienteExiste keeps its
                            // previous value.
                            JA_FORMATADO = true;

                            if (!(CPFCNPJDIGITADO.Contains("-")))
                            {
                                CPF_CNPJ_CLIENTE = formatar_string.Formatar(CPFCNPJDIGITADO, "###.###.###-##");
                            }

                            await Application.Current.MainPage.DisplayAlert("Aviso", "Cliente não Cadastrado, preencher os campos.", "OK").ConfigureAwait(true);

                        }
                     }
                 }
                    else if ((CPFCNPJDIGITADO.Length == 14))
                    {
                        //Procura se o CNPJ do Cliente é válido
                        var ValidaCNPJ = Valida.ValidaCNPJ(CPFCNPJDIGITADO);

                        // Mirrors the CPF branch. Here the "/" checks and the mask are
                        // CNPJ-specific, for example "12345678000195" becomes
                        // "12.345.678/0001-95".
                        if (ValidaCNPJ == true)
                        {

                            isbusy = true;
                            loadingMessage = "Procura Cliente";

                            await Task.Delay(80).ConfigureAwait(true);

                        ClientesAvulsosRepository
                            ClientesAvulsos = new ClientesAvulsosRepository();
                            _cliente = await
                            ClientesAvulsos.GetClienteAvulso(CPFCNPJDIGITADO).ConfigureAwait(true);

                            if (_cliente.IDENTIFICADOR != null)
                            {
                                ClienteExiste = true;
                                JA_FORMATADO = true;

                                CPF_CNPJ_CLIENTE = _cliente.CPF_CNPJ;
                                NOME = _cliente.NOME;

                                RUA = _cliente.RUA;
                                NUMERO = _cliente.NUMERO;
                                COMPLEMENTO = _cliente.COMPLEMENTO;
                                CEP = _cliente.CEP;
                                TELEFOME = _cliente.TELEFOME;

                                if (!(_entrada.CPF_CNPJ_CLIENTE.Contains("/")))
                                {
                                    CPF_CNPJ_CLIENTE = formatar_string.Formatar(_entrada.CPF_CNPJ_CLIENTE, "##.###.###/####-##");
                                }


                                if (!(_cliente.CEP.Contains("-")))
                                {
                                    CEP = formatar_string.Formatar(_cliente.CEP, "##.###-###");
                                }
                            }

                            else
                            {
                                JA_FORMATADO = true;

                                if (!(CPFCNPJDIGITADO.Contains("/")))
                                {
                                    CPF_CNPJ_CLIENTE = formatar_string.Formatar(CPFCNPJDIGITADO, "##.###.###/####-##");
                                }

                                await Application.Current.MainPage.DisplayAlert("Aviso", "Cliente não Cadastrado, preencher os campos.", "OK").ConfigureAwait(true);

                            }
                        }
                    }
                }
                //PROCURA DEVEDOR
                if (!string.IsNullOrEmpty(CPF_CNPJ_CLIENTE))
                {
                  
                        // Runs for any non-empty number, including numbers that failed validation
                        // or whose search was skipped. The repository's result replaces this
                        // placeholder instance.
                        Models.TAB_ENTRADA
                            Entradas
                                 = new Models.TAB_ENTRADA();
                        Entradas
                            = await _entradaRepository.GetEntradaCPFCNPJCLIENTE(CPF_CNPJ_CLIENTE).ConfigureAwait(true);
                        // A stored entry with the same number (stored as digits) means an open
                        // account; the number is cleared and the user is sent back, since a second
                        // entry for the same customer is not allowed here.
                        if (Entradas.CPF_CNPJ_CLIENTE == formatar_string.retira_so_numericos(CPF_CNPJ_CLIENTE))
                        {

                            // Clearing the number removes it from the entry before the user is
                            // sent back.
                            CPF_CNPJ_CLIENTE = string.Empty;
                            NotifyPropertyChanged("CPF_CNPJ_CLIENTE");

                            await Application.Current.MainPage.
                                DisplayAlert("Aviso !!", "Este Cliente já possui uma Conta em Aberto, use o botão 'Em Aberto' para alterar serviços.", "OK").ConfigureAwait(true);

                            BackToHome.VoltarNome(_navigation);
                        }
                   
				}
            }

            catch (Exception ex)
            {
                ex.ToString();
                // Failures in validation, either repository call, the property writes or an alert
                // all end here with one generic message.
                await Application.Current.MainPage.
                                DisplayAlert("Erro !!", "Procura Cliente", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on every path, so the busy state and the message are reset even after an
                // exception or an early return.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }



        /// <summary>
        /// Passes through to the entry object, as does DATA_HORA_VALIDADO.
        /// </summary>
        public DateTime DATA_ENTRADA
        {
            get { return _entrada.DATA_ENTRADA; }
            set
            {
                _entrada.DATA_ENTRADA = value;
                NotifyPropertyChanged("DATA_ENTRADA");
            }
        }

        public DateTime DATA_HORA_VALIDADO
        {
            get { return _entrada.DATA_HORA_VALIDADO; }
            set
            {
                _entrada.DATA_HORA_VALIDADO = value;
                NotifyPropertyChanged("DATA_HORA_VALIDADO");
            }
        }

        /// <summary>
        /// Only assigning a new list raises PropertyChanged. Adding to or removing from the
        /// existing List does not notify bound views.
        /// </summary>
        private List<TAB_SERVICOS> _servicoList;

        public List<TAB_SERVICOS> NomesServicosList
        {

            get { return _servicoList; }
            set
            {
                _servicoList = value;
                NotifyPropertyChanged("NomesServicosList");
            }
        }

        /// <summary>
        /// Same rule as NomesServicosList: assign a new list to make bound views refresh.
        /// </summary>
        private List<TAB_ENTRADA_SERVICOS> _entradaservicoList;

        public List<TAB_ENTRADA_SERVICOS> EntradaServicosList
        {
            get { return _entradaservicoList; }
            set
            {
                _entradaservicoList = value;
                NotifyPropertyChanged("EntradaServicosList");
            }
        }
    }
}
