using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using aldeVio.Services.Sequencial;
using aldeVio.Utils;
using Xamarin.Essentials;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Issue 7: configure the printer, the test page, and what the jobs print (Bluetooth and network).</summary>
    public class ImpressaoTests : Cenario
    {
        [Fact]
        public void Configurar_impressora_grava_o_que_a_impressao_le_e_recusa_ip_invalido()
        {
            AbrirConfiguracao();
            int desde = T.Linhas.Count;
            Digitar("mostra");
            Assert.Contains(T.Linhas.Skip(desde), l => l.Contains("DeviceList = [5] NENHUMA | MPT-II | Epson Ethernet | Tanca Ethernet | Outra Esc/Pos Ethernet"));

            desde = T.Linhas.Count;
            Digitar("SelectedDevice=Tanca Ethernet", "IP_WIFI=abc", "clica Salvar", "mostra");
            var vistas = T.Linhas.Skip(desde).ToList();
            Assert.Contains(vistas, l => l.StartsWith("[toast] IP da Impressora está no formato incorreto"));
            Assert.Contains(vistas, l => l.Trim() == "IP_WIFI =");
            Assert.Contains(vistas, l => l.Trim() == "USA_WIFI = True");
            Assert.Equal("", Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", ""));

            desde = T.Linhas.Count;
            Digitar("IP_WIFI=127.0.0.1", "LINHAS_RODAPE=2", "BOBINA58=false", "clica Salvar");
            T.Esperar("[página] MainPage", 20, desde);
            Assert.Equal("Tanca Ethernet", Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", ""));
            Assert.Equal("127.0.0.1", Preferences.Get("IP_WIFI", ""));
            Assert.Equal("2", Preferences.Get("LINHAS_RODAPE", ""));
            Assert.True(Preferences.Get("USA_WIFI", false));
            Assert.False(Preferences.Get("BOBINA58", true));
        }

        [Fact]
        public void Pagina_de_teste_chega_a_impressora_escolhida()
        {
            Registrar();
            Entrar();
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.PrinterBT.PrintPage()));
            T.Esperar("[página] PrintPage");
            int desde = T.Linhas.Count;
            Digitar("SelectedDevice=MPT-II", "clica Imprimir teste de Impressão");
            T.Esperar("[impressora] MPT-II", 20, desde);

            var bytes = File.ReadAllBytes(Path.Combine(Pasta, "impressoes", "MPT-II.bin"));
            var texto = Decodificar(bytes);
            foreach (var linha in new[] { "TESTE DE impressao -- 32 COLUNAS", "Texto Negrito", "Texto Expandidox", "Texto condensado 42 colunas",
                                          "LarguraFte", "Texto alinhado a direita", "Qrcode 2", "Barcode Ean13", "Final de Teste :)" })
                Assert.Contains(linha, texto);
            var hex = System.BitConverter.ToString(bytes);
            Assert.Contains(System.BitConverter.ToString(new byte[] { 0x1D, 0x28, 0x6B, 0x09, 0x00, 0x31, 0x50, 0x30 }.Concat(Encoding.ASCII.GetBytes("123456")).ToArray()), hex);
            Assert.Contains(System.BitConverter.ToString(new byte[] { 0x1D, 0x6B, 69, 9 }.Concat(Encoding.ASCII.GetBytes("123456789")).ToArray()), hex);
            Assert.Contains(System.BitConverter.ToString(new byte[] { 0x1D, 0x6B, 73, 11 }.Concat(Encoding.ASCII.GetBytes("{B123456789")).ToArray()), hex);
            Assert.Contains(System.BitConverter.ToString(new byte[] { 0x1D, 0x6B, 67, 13 }.Concat(Encoding.ASCII.GetBytes("1234567890123")).ToArray()), hex);
            Assert.Equal(new byte[] { 0x1D, 0x56, 1 }, bytes.Skip(bytes.Length - 3));
        }

        [Fact]
        public void Cupom_de_abertura_chega_pelo_bluetooth_e_pela_rede()
        {
            System.Environment.SetEnvironmentVariable("ALDEVIO_IMPRESSORA_REDE", "1");
            AbrirConfiguracao();
            int desde = T.Linhas.Count;
            Digitar("SelectedDevice=MPT-II", "clica Salvar");
            T.Esperar("[página] MainPage", 20, desde);
            Assert.True(ImprimirCupomAbertura());
            T.Esperar("[impressora] MPT-II", 20, desde);
            var bluetooth = Decodificar(File.ReadAllBytes(Path.Combine(Pasta, "impressoes", "MPT-II.bin")));

            desde = T.Linhas.Count;
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.PrinterBT.ConfigImpressoraView()));
            T.Esperar("[página] ConfigImpressoraView", 20, desde);
            Digitar("SelectedDevice=Outra Esc/Pos Ethernet", "USA_WIFI=true", "IP_WIFI=127.0.0.1", "clica Salvar");
            T.Esperar("[página] MainPage", 20, desde);
            Assert.True(ImprimirCupomAbertura());
            T.Esperar("[impressora] rede", 20, desde);
            var rede = Decodificar(File.ReadAllBytes(Path.Combine(Pasta, "impressoes", "rede.bin")));

            foreach (var texto in new[] { bluetooth, rede })
            {
                var linhas = texto.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
                Assert.Contains("ABERTURA", linhas);
                Assert.Contains("Sequencial Abertura: 1", linhas);
                Assert.Contains(linhas, l => l.StartsWith("-Oper:") && l.Contains("--Lj:1--"));
                Assert.Contains(linhas, l => l.EndsWith("---www.pos.example--"));
            }
        }

        /// <summary>Start-up and login, then the printer page as Programação 9 opens it.</summary>
        void AbrirConfiguracao()
        {
            Registrar();
            Entrar();
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.PrinterBT.ConfigImpressoraView()));
            T.Esperar("[página] ConfigImpressoraView");
        }

        /// <summary>The opening coupon as MainViewModel prints it at start: the store's sequence, then Cupom_Abertura.</summary>
        static bool ImprimirCupomAbertura() => Task.Run(async () =>
        {
            var sequencial = await new SequencialRepository().GetAllSequencial().ConfigureAwait(true);
            return await new ImprimeRecibo().Cupom_Abertura(sequencial.SEQUENCIAL_ABERTURA).ConfigureAwait(true);
        }).Result;
    }
}
