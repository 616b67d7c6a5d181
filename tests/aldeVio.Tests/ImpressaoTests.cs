using System.IO;
using System.Linq;
using aldeVio.Services.Parametros;
using Xamarin.Essentials;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Configure the printer, the test page, and what the jobs print (Bluetooth and network).</summary>
    public class ImpressaoTests : Cenario
    {
        /// <summary>
        /// A wrong IP must be refused without saving, and a valid setup must write every field to
        /// Preferences.
        /// </summary>
        [Fact]
        public void Configurar_impressora_grava_o_que_a_impressao_le_e_recusa_ip_invalido()
        {
            AbrirConfiguracao();
            int desde = T.Linhas.Count;
            Digitar("mostra");
            // The picker offers five entries, NENHUMA first, then the Bluetooth model and three
            // network models.
            Assert.Contains(T.Linhas.Skip(desde), l => l.Contains("DeviceList = [5] NENHUMA | MPT-II | Epson Ethernet | Tanca Ethernet | Outra Esc/Pos Ethernet"));

            desde = T.Linhas.Count;
            // Choosing a network model turns USA_WIFI on at once. The IP "abc" is refused with a
            // toast and the field is cleared.
            Digitar("SelectedDevice=Tanca Ethernet", "IP_WIFI=abc", "clica Salvar", "mostra");
            var vistas = T.Linhas.Skip(desde).ToList();
            Assert.Contains(vistas, l => l.StartsWith("[toast] IP da Impressora está no formato incorreto"));
            Assert.Contains(vistas, l => l.Trim() == "IP_WIFI =");
            Assert.Contains(vistas, l => l.Trim() == "USA_WIFI = True");
            // Nothing reached Preferences after the refused save, so the stored printer name is
            // still empty.
            Assert.Equal("", Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", ""));

            desde = T.Linhas.Count;
            // With a valid address and two footer lines the save succeeds and the app returns to
            // the main page.
            Digitar("IP_WIFI=127.0.0.1", "LINHAS_RODAPE=2", "BOBINA58=false", "clica Salvar");
            T.Esperar("[página] MainPage", 20, desde);
            Assert.Equal("Tanca Ethernet", Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", ""));
            Assert.Equal("127.0.0.1", Preferences.Get("IP_WIFI", ""));
            Assert.Equal("2", Preferences.Get("LINHAS_RODAPE", ""));
            Assert.True(Preferences.Get("USA_WIFI", false));
            // The default passed to Get is true, so a false result proves BOBINA58 was written as
            // false.
            Assert.False(Preferences.Get("BOBINA58", true));
        }

        /// <summary>
        /// The same test page is printed on the Bluetooth model and on the network model, and both
        /// jobs must carry every line.
        /// </summary>
        [Fact]
        public void Pagina_de_teste_chega_a_impressora_escolhida_e_a_de_rede_pela_configuracao()
        {
            System.Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSORA_REDE", "1");
            System.Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSORA_IP", "127.0.0.1");
            Registrar();
            Entrar();
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.PrinterBT.PrintPage()));
            T.Esperar("[página] PrintPage");
            int desde = T.Linhas.Count;
            Digitar("SelectedDevice=MPT-II", "clica Imprimir teste de Impressão");
            T.Esperar("[impressora] MPT-II", 20, desde);
            // "Tanca" is written with its LAN address: the setting points it at the stand-in on this machine
            Digitar("SelectedDevice=Tanca", "clica Imprimir teste de Impressão");
            // The wait still starts at desde, before both prints, because the network line can
            // only come from the second one.
            T.Esperar("[impressora] rede", 20, desde);

            // Each target has its own file, and every listed test-page line must appear in both.
            foreach (var arquivo in new[] { "MPT-II.bin", "rede.bin" })
            {
                var texto = Decodificar(File.ReadAllBytes(Path.Combine(Pasta, "impressoes", arquivo)));
                foreach (var linha in new[] { "TESTE DE impressao -- 32 COLUNAS", "Texto Negrito", "Texto Expandidox", "Texto condensado 42 colunas",
                                              "LarguraFte", "Texto alinhado a direita", "Qrcode 2", "Barcode Ean13", "Final de Teste :)" })
                    Assert.Contains(linha, texto);
            }
        }

        /// <summary>
        /// With the opening-ticket flag on and a network printer configured, logging in again must
        /// print the opening ticket over the network.
        /// </summary>
        [Fact]
        public void Cupom_de_abertura_chega_pela_rede()
        {
            System.Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSORA_REDE", "1");
            AbrirConfiguracao();
            int desde = T.Linhas.Count;
            Rodar(async () =>
            {
                // The flag is set in the shared parameters and saved through ParametroRepository
                // before the printer page is saved.
                App.PARAMETROS.IMPRIME_CUPOM_ABERTURA = 1;
                await new ParametroRepository().UpdateParametro(App.PARAMETROS);
            });
            Digitar("SelectedDevice=Outra Esc/Pos Ethernet", "USA_WIFI=true", "IP_WIFI=127.0.0.1", "clica Salvar");
            T.Esperar("[página] MainPage", 20, desde);
            // printed when the main menu opens: back at the login and in again
            Digitar("volta");
            T.Esperar("[página] LoginView", 20, desde);
            Entrar();
            T.Esperar("[impressora] rede", 20, desde);
            // Waiting for idle lets the job finish writing the file before it is read.
            T.EsperarOcioso();

            // Lines are split on LF with a trailing CR trimmed, so exact-line checks work whatever
            // line ending the job used.
            var linhas = Decodificar(File.ReadAllBytes(Path.Combine(Pasta, "impressoes", "rede.bin"))).Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            Assert.Contains("ABERTURA", linhas);
            Assert.Contains("Sequencial Abertura: 1", linhas);
            // The operator line must also carry the store number, 1.
            Assert.Contains(linhas, l => l.StartsWith("-Oper:") && l.Contains("--Lj:1--"));
            Assert.Contains(linhas, l => l.EndsWith("---www.pos.example--"));
        }

        /// <summary>Start-up and login, then the printer page as Programação 9 opens it.</summary>
        void AbrirConfiguracao()
        {
            Registrar();
            Entrar();
            // The page is pushed directly onto the navigation stack, as the settings menu would
            // do.
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.PrinterBT.ConfigImpressoraView()));
            T.Esperar("[página] ConfigImpressoraView");
        }
    }
}
