/*
 * End-to-end tests that drive the app through typed command lines, then check what it printed,
 * what it stored in the cloud test server and what it left on disk. Most facts run the app in this
 * process through the Cenario base. Their assertions filter cloud tables by the CNPJ from
 * NovoCnpj, so rows written by other tests do not match. The two facts in which the app closes
 * itself go through RodarHost, which feeds LinhasAteMenu plus their own steps to a child Host
 * process. Gravar seeds cloud records before start-up so the app reads them, and the ConectCar
 * fact swaps App statics and restores them in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.Services.ZXingBarCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Help videos, support, WhatsApp notice, exit and product site, delete account, ConectCar, QR code, Class_Crypt.</summary>
    public class DiversosTests : Cenario
    {
        /// <summary>Stores a record in the cloud as another phone of the owner would have.</summary>
        protected static void Gravar(string endpoint, object registro) =>
            Assert.True(Http.PostAsync(NuvemUrl + "/" + endpoint, new StringContent(JsonConvert.SerializeObject(registro), Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);

        /// <summary>Long-presses row <paramref name="linha"/> of a named list and picks one of its context actions.</summary>
        protected void Menu(string lista, int linha, string acao) => Digitar($"menu {lista} {linha} {acao}");

        /// <summary>
        /// Runs the Host as a process of its own (the app may end it), with a new device and this test's data
        /// folder, feeds it the lines and waits until it ends. Answers its exit code and what it printed.
        /// </summary>
        protected (int saida, List<string> linhas) RodarHost(string dados, params string[] entrada)
        {
            // Redirecting any stream requires UseShellExecute to be false. Standard input is
            // redirected so the test lines can be written, and output and error so they can be
            // collected.
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            // The Host assembly is expected next to the test assembly and is started through the
            // dotnet launcher.
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "aldeVio.Host.dll"));
            // The child reaches the same cloud URL as this process, and the SMTP setting is copied
            // from this process's environment.
            psi.Environment["ALDEVIO_NUVEM"] = NuvemUrl;
            psi.Environment["ALDEVIO_SMTP"] = Environment.GetEnvironmentVariable("ALDEVIO_SMTP");
            // The "N" format gives 32 hex digits, and Substring(0, 12) keeps the first 12, so each
            // run is a device the cloud has never seen.
            psi.Environment["ALDEVIO_DEVICE_ID"] = "teste-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            psi.Environment["ALDEVIO_DADOS"] = dados;
            // Print jobs land under this test's folder, where the printing tests read the .bin
            // files back.
            psi.Environment["ALDEVIO_IMPRESSAO"] = Path.Combine(Pasta, "impressoes");
            psi.Environment["ALDEVIO_IMPRESSORAS"] = "MPT-II";
            // Both event handlers below run on pool threads and append to this list, so every
            // access to it takes the lock.
            var linhas = new List<string>();
            using (var p = new Process { StartInfo = psi })
            {
                // Null Data marks the end of the stream and is skipped. Error lines get a prefix
                // so they stay apart from normal output.
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (linhas) linhas.Add(e.Data); };
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (linhas) linhas.Add("[stderr] " + e.Data); };
                p.Start();
                // Reading starts before any input is written, so a child that prints a lot cannot
                // stall on a full pipe while the test is still writing.
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // All lines are written at once, and the Host consumes them in order.
                foreach (var l in entrada) p.StandardInput.WriteLine(l);
                p.StandardInput.Flush();
                // standard input stays open: the Host ends only when the app ends it
                if (!p.WaitForExit(180000))
                {
                    p.Kill(true);
                    p.WaitForExit();
                    lock (linhas) Assert.Fail("o app não terminou:\n" + string.Join("\n", linhas.Skip(Math.Max(0, linhas.Count - 15))));
                }
                // The parameterless WaitForExit also waits for the asynchronous output handlers to
                // finish, so no late line is missed.
                p.WaitForExit();
                // A copy is returned under the lock, together with the exit code.
                lock (linhas) return (p.ExitCode, linhas.ToList());
            }
        }

        /// <summary>The Host's input lines of first-run registration and login, up to the main menu.</summary>
        protected static string[] LinhasAteMenu(string cnpj) => new[]
        {
            "espera [alerta] Ajuda..", "não", "espera Digite o CNPJ", cnpj, "espera Número desta Loja", "1", "LOJA TESTE", "FULANO",
            "espera [página] LoginView", "txtSenha=", "clica Login", "espera [página] MainPage",
        };

        /// <summary>
        /// Covers the first-run help offer, the video link from the help list, the support refusal
        /// when no phone is on record, and the offline refusal that sends the app back to the main
        /// page.
        /// </summary>
        [Fact]
        public void Ajuda_do_primeiro_uso_e_do_menu_abre_o_video_e_sem_internet_avisa_e_volta_ao_menu()
        {
            var cnpj = NovoCnpj();
            Ligar();
            T.Esperar("[alerta] Ajuda..");
            Digitar("Sim");
            T.Esperar("[página] AjudaView");
            var codigos = new List<int>();
            // The list's items are read on the UI thread, as their help codes.
            NaTela(() => codigos = ((ListView)Host.Telefone.Nomeado(T.PaginaAtual, "lista_ajuda")).ItemsSource.Cast<aldeVio.Views.Ajuda.AjudaView.CodAjuda>().Select(c => c.CODIGO).ToList());
            Assert.DoesNotContain(102, codigos); // a reseller's topic; this phone is not a reseller
            // The code order is fixed: row 1 carries code 100, which is the row tapped next.
            Assert.Equal(100, codigos[1]);
            Digitar("toca lista_ajuda 1");
            T.Esperar("[browser] https://youtu.be/eRG8R4rdFGI");

            // back from the video: the first-run question again, then registration
            int desde = T.Linhas.Count;
            Digitar("volta");
            // Each wait from here starts at desde, so the alert from the first start cannot
            // satisfy it again.
            T.Esperar("[alerta] Ajuda..", 20, desde);
            Digitar("não");
            T.Esperar("[pergunta] Digite o CNPJ", 20, desde);
            Digitar(cnpj);
            T.Esperar("[pergunta] Número desta Loja", 20, desde);
            // The store number, the store name and the person's name, answered in prompt order.
            Digitar("1", "LOJA TESTE", "FULANO");
            T.Esperar("[página] LoginView", 60, desde);
            Entrar();

            desde = T.Linhas.Count;
            Digitar("clica Ajuda");
            T.Esperar("[página] AjudaView", 20, desde);
            // support e-mail without the user's phone in the register: refused
            Digitar("MENSAGEM_REVENDA=Socorro", "executa EnviaSMSRevendaCommand");
            // The message was filled in, so this refusal comes from the missing contact phone.
            // This app was started with no client record seeded in the cloud.
            T.Esperar("[alerta] Ops..: Você não informou seu telefone");

            desde = T.Linhas.Count;
            // The connection is cut before the tap, so row 4 raises an alert instead of opening a
            // browser.
            Digitar("offline", "toca lista_ajuda 4");
            T.Esperar("[alerta] Ops !: Precisa ter Internet", 20, desde);
            T.Esperar("[página] MainPage", 20, desde);
            // Nothing after desde may be a browser line, which proves no page was opened while
            // offline.
            Assert.DoesNotContain(T.Linhas.Skip(desde), l => l.StartsWith("[browser]"));
        }

        /// <summary>
        /// Checks that support mail is refused with no text, then sent with the seeded phone and
        /// the typed text, and that the call button dials.
        /// </summary>
        [Fact]
        public void Suporte_envia_o_email_com_o_telefone_e_a_mensagem_e_liga()
        {
            var cnpj = NovoCnpj();
            // The client record is seeded before Registrar, so the CELULAR value is already there
            // when the app registers.
            Gravar("InsertClienteRPS", new { IDENTIFICADOR = cnpj, NUMERO_LOJA = 1, NOME = "CLIENTE TESTE", CELULAR = "11987654321" });
            Registrar(cnpj);
            Entrar();
            Digitar("clica Ajuda");
            T.Esperar("[página] AjudaView");
            // With no message typed, sending is refused before any mail goes out.
            Digitar("executa EnviaSMSRevendaCommand");
            T.Esperar("[alerta] Ops..: Você não digitou sua Mensagem");

            // The CNPJ inside the text makes this mail unique among those sent by other tests.
            Digitar("MENSAGEM_REVENDA=Não consigo emitir a nota " + cnpj, "executa EnviaSMSRevendaCommand");
            T.Esperar("[alerta] Enviado", 30);
            // The cloud test server lists the mail it has taken as a JSON array of objects with
            // to, tls and body.
            var mensagens = JArray.Parse(Http.GetStringAsync(NuvemUrl + "/_smtp/mensagens").Result);
            var m = mensagens.Single(x => ((string)x["body"]).Contains("Não consigo emitir a nota " + cnpj));
            Assert.Equal("sac@suporte.example", (string)m["to"][0]);
            Assert.True((bool)m["tls"]);
            Assert.Contains("CELULAR PARA CONTATO: 11987654321", (string)m["body"]);

            Digitar("clica Ligar p/ lordaFen");
            T.Esperar("[dialer] 1100000000");
        }

        /// <summary>
        /// Exercises the yard list's message action for three entries: one with a phone, one with
        /// an empty phone and one with no client document.
        /// </summary>
        [Fact]
        public void WhatsApp_do_patio_manda_a_mensagem_ao_telefone_do_cliente_ou_avisa_o_que_falta()
        {
            var cnpj = NovoCnpj();
            // The client record's TOKEN_TECNOSPEED field holds the text the action sends.
            Gravar("InsertClienteRPS", new { IDENTIFICADOR = cnpj, NUMERO_LOJA = 1, NOME = "CLIENTE TESTE", TOKEN_TECNOSPEED = "Seu carro está pronto" });
            // TAG_RF carries the phone. Entry 1 has a formatted number, entry 2 an empty one, and
            // entry 3 a phone but no CPF_CNPJ_CLIENTE.
            Gravar("InsertEntrada", new { IDENTIFICADOR = cnpj, NUMERO_LOJA = 1, SEQUENCIAL_ENTRADA = 1, PLACA = "ABC1D23", CPF_CNPJ_CLIENTE = "52998224725", TAG_RF = "(11) 98765-4321" });
            Gravar("InsertEntrada", new { IDENTIFICADOR = cnpj, NUMERO_LOJA = 1, SEQUENCIAL_ENTRADA = 2, PLACA = "XYZ9A87", CPF_CNPJ_CLIENTE = "52998224725", TAG_RF = "" });
            Gravar("InsertEntrada", new { IDENTIFICADOR = cnpj, NUMERO_LOJA = 1, SEQUENCIAL_ENTRADA = 3, PLACA = "DEF4G56", CPF_CNPJ_CLIENTE = "", TAG_RF = "11999990000" });
            Registrar(cnpj);
            Entrar();
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.Views.ConsultaPatio.ConsultaPatioView()));
            T.Esperar("[página] ConsultaPatioView");
            // Waiting for idle lets the list finish loading before its rows are read.
            T.EsperarOcioso();
            var placas = new List<string>();
            // The row order is not fixed by the test, so each entry is found by its plate's index.
            NaTela(() => placas = ((ListView)Host.Telefone.Nomeado(T.PaginaAtual, "PatioListView")).ItemsSource.Cast<TAB_ENTRADA>().Select(e => e.PLACA).ToList());

            Menu("PatioListView", placas.IndexOf("ABC1D23"), "WhatsApp");
            // "(11) 98765-4321" keeps only its digits and gets the 55 prefix, which gives
            // +5511987654321.
            T.Esperar("[whatsapp] +5511987654321: Seu carro está pronto");
            Menu("PatioListView", placas.IndexOf("XYZ9A87"), "WhatsApp");
            T.Esperar("[alerta] Ops !: Esse cliente não tem telefone cadastrado.");
            Menu("PatioListView", placas.IndexOf("DEF4G56"), "WhatsApp");
            T.Esperar("[alerta] Ops !: Esse cliente não tem cadastro.");
            // Only the first entry produced a message, and the two others stopped at their alerts.
            Assert.Single(T.Linhas, l => l.StartsWith("[whatsapp]"));
        }

        /// <summary>
        /// Runs in a child process because confirming exit ends the app. It checks the product-site
        /// link, a refused exit, and a confirmed one.
        /// </summary>
        [Fact]
        public void Sair_confirmado_encerra_o_app_e_Nosso_Site_abre_o_site()
        {
            var cnpj = NovoCnpj();
            // After the first "Não" the mostra step prints the current page, which proves the app
            // kept running.
            var (saida, linhas) = RodarHost(Path.Combine(Pasta, "dados"), LinhasAteMenu(cnpj).Concat(new[]
            {
                "clica Nosso Site", "espera [browser]",
                "clica Sair", "espera Deseja sair do Programa", "Não", "mostra",
                "clica Sair", "espera Deseja sair do Programa", "Sim",
            }).ToArray());
            Assert.Contains("[browser] https://site-produto.example/atualizacoesApp_infse.html", linhas);
            // The confirmation alert's first occurrence; the MainPage print must come after it.
            int primeira = linhas.FindIndex(l => l.StartsWith("[alerta] Fechar!!: Deseja sair do Programa ?"));
            Assert.Contains(linhas.Skip(primeira), l => l.StartsWith("[mostra] MainPage")); // "Não": the app goes on
            // Exactly two confirmations: the refused one and the accepted one.
            Assert.Equal(2, linhas.Count(l => l.StartsWith("[alerta] Fechar!!")));
            Assert.Equal(137, saida); // killed (SIGKILL), not a normal end of the Host
        }

        /// <summary>
        /// Deleting the account must remove the owner's rows from five cloud tables and the local
        /// database file, leave unrelated files in the data folder, and end the app.
        /// </summary>
        [Fact]
        public void Excluir_conta_apaga_os_registros_do_dono_na_nuvem_e_os_bancos_locais_e_encerra()
        {
            var cnpj = NovoCnpj();
            var dados = Path.Combine(Pasta, "dados");
            Directory.CreateDirectory(dados);
            // Placeholder files let the test see which files in the data folder the deletion
            // touches.
            File.WriteAllText(Path.Combine(dados, "aldevio.db"), "banco local");
            File.WriteAllText(Path.Combine(dados, "outro.txt"), "fica");
            var (saida, linhas) = RodarHost(dados, LinhasAteMenu(cnpj).Concat(new[]
            {
                "clica Excluir Conta", "espera APAGAR SUA CONTA", "Sim", "espera TEM CERTEZA", "Sim",
            }).ToArray());
            Assert.Contains(linhas, l => l.StartsWith("[alerta] Zeramento: SEU CADASTRO FOI APAGADO"));
            Assert.Equal(137, saida);
            Assert.False(File.Exists(Path.Combine(dados, "aldevio.db")));
            // Only the database file goes; other files in the same folder stay.
            Assert.True(File.Exists(Path.Combine(dados, "outro.txt")));
            // The deletion is checked per table, by the registered CNPJ.
            foreach (var t in new[] { "TAB_SENHAS", "TAB_MSG", "TAB_PARAMETROS", "TAB_EXTRAS", "TAB_SEQUENCIAL" })
                Assert.DoesNotContain(Tabela(t), r => (string)r["IDENTIFICADOR"] == cnpj);
        }

        /// <summary>
        /// Calls the ConectCar helper directly: save, read, update and delete of the configuration
        /// row, then the gateway calls before and after the test server authorises the user.
        /// </summary>
        [Fact]
        public async Task ConectCar_guarda_a_configuracao_na_nuvem_e_o_gateway_so_atende_quem_foi_autorizado()
        {
            var cnpj = NovoCnpj();
            // Both statics are shared by the process, so they are saved here and put back in
            // finally even if an assertion fails.
            var autorizado = App.AUTORIZADO;
            var conectCar = App.ConectCar;
            try
            {
                App.AUTORIZADO = new TAB_AUTORIZADO { CPF_CNPJ = cnpj, NUMERO_LOJA = 1, LOJA_SELECIONADA = 1 }; // as start-up leaves it
                var cc = new ConectCarHelper();
                var usuario = "estac-" + cnpj;
                // The helper takes the owner and the store from App.AUTORIZADO, as the row check
                // below shows.
                await cc.InsertConectCar(new TAB_CONECTCAR { USUARIO = usuario, SENHA = "s3nha", CODIGOCONVENIADO = 123, USA_CONECTCAR = true });
                Assert.Single(Tabela("TAB_CONECTCAR"), r => (string)r["IDENTIFICADOR"] == cnpj && (int)r["NUMERO_LOJA"] == 1 && (string)r["USUARIO"] == usuario);

                // Each read goes back to the cloud, so the update at 456 is proven from stored
                // data, not from the object in memory.
                App.ConectCar = await cc.GetConectCar();
                Assert.Equal(123, App.ConectCar.CODIGOCONVENIADO);
                App.ConectCar.CODIGOCONVENIADO = 456;
                Assert.True(await cc.UpdateConectCar(App.ConectCar));
                App.ConectCar = await cc.GetConectCar();
                Assert.Equal(456, App.ConectCar.CODIGOCONVENIADO);
                Assert.True(App.ConectCar.USA_CONECTCAR);

                // The entry has plate ABC1D23, ticket 7, and 12.50 stay plus 3 service.
                var entrada = new TAB_ENTRADA { PLACA = "ABC1D23", SEQUENCIAL_ENTRADA = 7, TOTAL_ESTADIA = 12.50m, TOTAL_SERVICO = 3m, DATA_ENTRADA = DateTime.Now.AddHours(-1) };
                // billing: not authorised until the test's own call says so
                Assert.False((await cc.ConsultarCliente("ABC1D23")).Sucesso);
                // Before authorisation both the client lookup and the authorisation request fail.
                Assert.False((await cc.SolicitarAutorizacao(entrada, 1)).Sucesso);

                // The test server's own endpoint authorises this user name, and after it the same
                // calls succeed.
                Assert.True(Http.PostAsync(NuvemUrl + "/_teste/conectcar/autorizar", new StringContent(new JObject { ["Usuario"] = usuario }.ToString(), Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
                Assert.True((await cc.ConsultarCliente("ABC1D23")).Sucesso);
                var aut = await cc.SolicitarAutorizacao(entrada, 1);
                Assert.True(aut.Sucesso);
                Assert.False((await cc.CapturarTransacao(new TAB_ENTRADA { PLACA = "ABC1D23", SEQUENCIAL_ENTRADA = 8 }, aut.CodigoAutorizacao)).Sucesso); // another ticket
                // Capture succeeds only for the entry that received the authorisation code.
                Assert.True((await cc.CapturarTransacao(entrada, aut.CodigoAutorizacao)).Sucesso);
                Assert.True((await cc.ConsultarTransacoes(DateTime.Today)).Sucesso);

                // The row is removed from the cloud table after the delete.
                Assert.True(await cc.DeleteConectCar(App.ConectCar));
                Assert.DoesNotContain(Tabela("TAB_CONECTCAR"), r => (string)r["IDENTIFICADOR"] == cnpj);
            }
            finally
            {
                App.AUTORIZADO = autorizado;
                App.ConectCar = conectCar;
            }
        }

        /// <summary>
        /// The barcode service must return a PNG, rewound to the start, 300 pixels wide, that
        /// decodes back to the exact text, including its accented letters.
        /// </summary>
        [Fact]
        public void QR_code_do_BarcodeService_e_um_PNG_que_decodifica_no_mesmo_texto()
        {
            Ligar();
            // This alert shows the app has started, so the dependency service is registered.
            T.Esperar("[alerta] Ajuda.."); // the app has started on the Host
            const string texto = "https://nfse.example/consulta?cnpj=12345678000195&numero=42&código=ÁÇÃ";
            Stream png = null;
            // The service is resolved and called on the UI thread.
            NaTela(() => png = DependencyService.Get<IBarcodeService>().ConvertImageStream(texto));
            // The stream must come back at position 0, or SKBitmap.Decode would read from its end.
            Assert.Equal(0, png.Position);
            using (var bmp = SKBitmap.Decode(png))
            {
                Assert.Equal(300, bmp.Width);
                // Each pixel becomes one gray byte through integer luma weights over 1000. White
                // (255,255,255) gives 255 and black gives 0, which is the Gray8 layout the reader
                // expects.
                var cinza = bmp.Pixels.Select(c => (byte)((c.Red * 299 + c.Green * 587 + c.Blue * 114) / 1000)).ToArray();
                // Restricting the reader to QR_CODE keeps any other format from being reported.
                var lido = new ZXing.BarcodeReaderGeneric { Options = { PossibleFormats = new[] { ZXing.BarcodeFormat.QR_CODE } } }
                    .Decode(new ZXing.RGBLuminanceSource(cinza, bmp.Width, bmp.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8));
                // Decode returns null when nothing is found; the null-conditional turns that into
                // a text mismatch instead of an exception.
                Assert.Equal(texto, lido?.Text);
            }
        }

        [Fact]
        public void Class_Crypt_Decrypt_devolve_o_texto_de_Encrypt()
        {
            // The text mixes accented letters, a dash and a 300-character run, so the round trip
            // covers multi-byte characters and a long input.
            var texto = "Senha mestre 999 — ação; " + new string('x', 300);
            var cifrado = aldeVio.Utils.Class_Crypt.Encrypt(texto);
            // The ciphertext must differ from the plain text, and Decrypt must restore it exactly.
            Assert.NotEqual(texto, cifrado);
            Assert.Equal(texto, aldeVio.Utils.Class_Crypt.Decrypt(cifrado));
        }
    }
}
