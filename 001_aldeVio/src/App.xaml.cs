/*
 * Sets up the application: it holds shared numeric codes, default settings and session state as
 * static members of App, and its constructor prepares the app before the first page shows. The
 * constructor sets the pt-BR culture, initializes the DevExpress control modules, loads the XAML,
 * and opens a Splash page inside a NavigationPage. Other pages read and write the static fields
 * directly, so they act as global state for the whole app. The lifecycle hooks are empty.
 */
using DevExpress.XamarinForms.Charts;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.DataGrid;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Navigation;
using DevExpress.XamarinForms.Scheduler;
using aldeVio.ModelConectCar;
using aldeVio.Models;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio
{

    public partial class App : Application
    {
        public const byte DIA = 0, PER = 1;
        public const byte CABECALHO_COMPLETO = 1, CABECALHO_RELATORIO = 2;
        /// <summary>
        /// Line width of 42, the same value as NCOLUNAS80 below.
        /// </summary>
        public const byte TAMANHO_LINHA = 42;
        public const string posicao_dia = "POSICAO DO DIA";
        public const string posicao_per = "POSICAO DO PERIODO";
        /// <summary>
        /// Vehicle, occurrence and receipt codes use separate ranges (3–9, 20–29, 30–35, plus 90),
        /// so a single byte can be matched to its group.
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
        public const byte FECHAMENTO_DO_DIA = 90;
        // RELATORIOS
        public const byte LST_MOV_CAIXA_DIA = 1;
        /// <summary>
        /// Day and period listings pair by adding 20 to the day code: LST_MOV_CAIXA_DIA 1 becomes
        /// LST_MOV_CAIXA_PER 21, and LST_OCORRENCIAS_DIA 8 becomes LST_OCORRENCIAS_PER 28.
        /// </summary>
        public const byte LST_SERVICOS_VENDIDOS_DIA = 2;
        public const byte LST_FAT_OPERADOR_DIA = 3;
        public const byte LST_CAIXA_FAT_RPS_DIA = 5;
        public const byte LST_FAT_CARTAO_DIA = 6;
        public const byte LST_FAT_CONVENIO_DIA = 7;
        public const byte LST_OCORRENCIAS_DIA = 8;
        public const byte LST_MOV_CAIXA_PER = 21;
        public const byte LST_SERVICOS_VENDIDOS_PER = 22;
        public const byte LST_FAT_OPERADOR_PER = 23;
        public const byte LST_CAIXA_FAT_RPS_PER = 25;
        public const byte LST_FAT_CARTAO_PER = 26;
        public const byte LST_FAT_CONVENIO_PER = 27;
        public const byte LST_OCORRENCIAS_PER = 28;
        public const byte LST_DEBITOS_DOS_CONVENIOS = 52;
        public const byte LST_PAGAMENTOS_CONVENIO = 47;
        /// <summary>
        /// Codes from 60 upward name actions rather than listings, with 96–99 grouped at the top.
        /// </summary>
        public const byte ENVIAR_XML_CONTADOR = 60;
        public const byte RECUPERA_RPS = 61;
        public const byte APAGA_DEBITOS_CONVENIOS = 70;
        public const byte ZERA_CONTADOR_ZERAMENTO = 96;
        public const byte ZERA_MOV_MAIS_6_MESES = 97;
        public const byte ZERA_TUDO_SEM_LISTAR = 98;
        public const byte APAGA_TUDO = 99;

        /// <summary>
        /// Static flag shared by every page; the constructor sets it back to false each time App is
        /// built.
        /// </summary>
        public static bool EVITA_ABRIR_SPLASH_2X=false;
        public static string NOME_LOJA_SELECIONADA = string.Empty;
        /// <summary>
        /// Store index starts at 1 while the store count starts at 0 until something assigns it.
        /// </summary>
        public static int LOJA_SELECIONADA = 1;
        public static int DelayIsBusy = 80;
        public static string NOME_APP = "iNFSe/RPS";
        public static string VERSAO = "";
        public static string TOKEN_TECNOSPEED_HOMOLOGACAO = "YOUR_TECNOSPEED_HOMOLOGACAO_TOKEN";
        public static string TOKEN_TECNOSPEED_PRODUCAO = "YOUR_TECNOSPEED_PRODUCAO_TOKEN";
        public static int NUMERO_DE_LOJAS = 0;
        /// <summary>
        /// These four records are created empty when App's static members first initialize and are
        /// shared by reference across pages, so a change made by one page is seen by all.
        /// </summary>
        public static TAB_CLIENTES_AVULSOS CLIENTE_AVULSO_SELECIONADO = new TAB_CLIENTES_AVULSOS();
        public static TAB_AUTORIZADO AUTORIZADO = new TAB_AUTORIZADO();
        public static TAB_CLIENTE_RPS CLIENTERPS = new TAB_CLIENTE_RPS();
        public static TAB_CONECTCAR ConectCar = new TAB_CONECTCAR();

        public static int NCOLUNAS58 = 31;
        public static int NCOLUNAS80 = 42;
        public static string NOME_OPERADOR = "";
        public static int COD_OPERADOR = 0;
        public static byte zera = 0;
        public static byte junta_relatorios = 0;
        public static byte PAR_listei_relatorio=0;
        public static int SEQUENCIAL_RZ = 0;
        public static int PEDE_SENHA_MESTRE = 2;
        /// <summary>
        /// These start as null, so code must assign them before any member is read.
        /// </summary>
        public static TAB_MSG MSG = null;
        public static TAB_SENHAS SENHAS = null;
        public static TAB_PARAMETROS PARAMETROS = null;
        public static TAB_EXTRAS EXTRAS = null;
        public static bool USA_IMPRESSORA = false;

        public App()
        {
            // Sets the default culture for threads without one set explicitly, so number and date
            // formatting use pt-BR.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pt-BR");
            
            // The DevExpress modules are initialized before InitializeComponent so the XAML can
            // use their controls.
            DevExpress.XamarinForms.Charts.Initializer.Init();
            DevExpress.XamarinForms.DataGrid.Initializer.Init();
            DevExpress.XamarinForms.Editors.Initializer.Init();
            DevExpress.XamarinForms.CollectionView.Initializer.Init();
            DevExpress.XamarinForms.Navigation.Initializer.Init();
            DevExpress.XamarinForms.Scheduler.Initializer.Init();
            InitializeComponent();
            EVITA_ABRIR_SPLASH_2X= false;
            // Wrapping Splash in a NavigationPage lets later pages be pushed onto a navigation
            // stack.
            MainPage = new Xamarin.Forms.NavigationPage(new Splash());
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Sleep and resume do nothing, so static state is neither saved nor reloaded here.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
