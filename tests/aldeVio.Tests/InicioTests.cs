/*
 * Covers the app's first run and later starts on one phone, the store choice on the login page,
 * operator login, and how the main menu behaves while the licence is inactive. Each test answers
 * the app's prompts and runs commands, then reads the phone's licence, the cloud's tables and the
 * app's static state to see what was stored. A restart disposes the running Telefone and starts a
 * new one; clearing Xamarin.Essentials preferences first makes that start behave like a fresh
 * install. Waits take a remembered line count, so output from before a step cannot satisfy them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.Extras;
using aldeVio.Services.Operadores;
using aldeVio.Services.Parametros;
using aldeVio.Services.Senhas;
using Newtonsoft.Json.Linq;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Start-up, first-run registration, login page, operator login, main menu.</summary>
    public class InicioTests : Cenario
    {
        /// <summary>
        /// Read from the environment on each use. The same value is the key of this phone's licence
        /// in the cloud.
        /// </summary>
        protected static string Serial => Environment.GetEnvironmentVariable("ALDEVIO_DEVICE_ID");

        [Fact]
        public void Primeiro_uso_recusa_cnpj_invalido_registra_o_aparelho_inativo_por_7_dias_e_o_reinicio_carrega_os_padroes()
        {
            var cnpj = NovoCnpj();
            Ligar();
            T.Esperar("[alerta] Ajuda..");
            // Answering "não" to the first question leads to typing the CNPJ. An invalid one is
            // refused, and "sim" asks for it again.
            Ver("[pergunta] Digite o CNPJ", "não");
            Ver("[alerta] Erro !!: CNPJ INVÁLIDO", "12345678000100");
            // Counted before "sim", so the wait below needs a new CNPJ question rather than the
            // one already printed.
            int desde = T.Linhas.Count;
            Digitar("sim");
            T.Esperar("[pergunta] Digite o CNPJ", 20, desde);
            Ver("[pergunta] Número desta Loja", cnpj);
            // Store number, store name and who asked, in the order the app asks for them; the
            // licence checked below must hold each one.
            Digitar("3", "LOJA TRES", "FULANO");
            T.Esperar("[página] LoginView", 60);

            var aut = Licenca(Serial);
            Assert.Equal(cnpj, (string)aut["CPF_CNPJ"]);
            Assert.False((bool)aut["ATIVO"]);
            Assert.Equal(3, (int)aut["NUMERO_LOJA"]);
            Assert.Equal("LOJA TRES", (string)aut["NOME_LOJA"]);
            Assert.Equal("FULANO", (string)aut["SOLICITADO_POR"]);
            var relogioNuvem = (DateTime)Nuvem("PegaHoraLocal", new JObject());
            // Days from the cloud's own clock to the expiry. With precision 1, Assert.Equal rounds
            // both values to one decimal place, so 7.04 passes and 7.06 fails, which allows
            // roughly an hour either way.
            Assert.Equal(7, ((DateTime)aut["DATA_VALIDADE"] - relogioNuvem).TotalDays, 1);
            var tabelas = new[] { "TAB_SENHAS", "TAB_MSG", "TAB_PARAMETROS", "TAB_EXTRAS", "TAB_SEQUENCIAL" };
            // Exactly one row per default table for this CNPJ and store 3. The same check after
            // the restart shows that none was created twice.
            foreach (var t in tabelas)
                Assert.Single(Da(t, cnpj, 3));
            Assert.Equal("123456", (string)Da("TAB_SENHAS", cnpj, 3)[0]["SENHA_MESTRE"]);

            // the same phone started again: no question, the stored defaults are read, none is created twice
            T.Dispose();
            T = new Host.Telefone();
            T.IniciarApp();
            T.Esperar("[página] LoginView", 60);
            T.EsperarOcioso();
            Assert.DoesNotContain(T.Linhas, l => l.StartsWith("[pergunta]") || l.StartsWith("[alerta]"));
            foreach (var t in tabelas)
                Assert.Single(Da(t, cnpj, 3));
            // The restarted app read the stored store number and master password into its static
            // state.
            Assert.Equal(3, App.LOJA_SELECIONADA);
            Assert.Equal("123456", App.SENHAS.SENHA_MESTRE);
        }

        [Fact]
        public void Login_mostra_a_dica_e_as_lojas_expurga_o_movimento_antigo_troca_de_loja_com_a_senha_mestre_e_o_reinstalado_volta_a_sua_loja()
        {
            var cnpj = NovoCnpj();
            // the owner's other phone, registered for store 1
            Nuvem("InsertAutorizado", new JObject
            {
                ["SERIAL_APARELHO"] = "outro-" + Guid.NewGuid().ToString("N").Substring(0, 8), ["CPF_CNPJ"] = cnpj, ["NUMERO_LOJA"] = 1,
                ["LOJA_SELECIONADA"] = 1, ["NOME_LOJA"] = "LOJA CENTRO", ["PERMITE_VER_LOJAS"] = 1, ["ATIVO"] = false
            });
            // store 2's cash movements: one of seven months ago, one of yesterday
            Nuvem("InsertCaixa", new JObject { ["IDENTIFICADOR"] = cnpj, ["NUMERO_LOJA"] = 2, ["DATA_MOVIMENTO"] = DateTime.Now.AddMonths(-7), ["TIPO_OPERACAO"] = 1, ["DINHEIRO"] = 10m });
            Nuvem("InsertCaixa", new JObject { ["IDENTIFICADOR"] = cnpj, ["NUMERO_LOJA"] = 2, ["DATA_MOVIMENTO"] = DateTime.Now.AddDays(-1), ["TIPO_OPERACAO"] = 1, ["DINHEIRO"] = 20m });

            // This phone registers for store 2, so the owner now has two stores: the other phone's
            // store 1 and this one.
            Registrar(cnpj, "2");
            Ver("#fica_dica: Label \"Como ainda não tem OPERADOR cadastrado, toque no botão 'LOGIN' sem digitar NADA\"", "mostra");
            // The picker lists both stores' names and starts with nothing chosen (index -1).
            Assert.Contains("  #PICKER: Picker [LOJA CENTRO | LOJA TESTE] escolhido: -1", T.Linhas);
            // Of store 2's two movements only yesterday's 20 remains; the one from seven months
            // ago is gone by the time the login page shows.
            Assert.Equal(new[] { 20m }, Da("TAB_CAIXA", cnpj, 2).Select(c => (decimal)c["DINHEIRO"]));

            // Choosing a store asks for the master password, and a wrong one is refused.
            Ver("[pergunta] Digite a SENHA MESTRE para Acesso. 123456", "PICKER=LOJA CENTRO");
            Ver("[alerta] Erro !: Senha INVÁLIDA !!!", "999");
            Ver("[pergunta] Digite a SENHA MESTRE", "PICKER=LOJA TESTE");
            // cancelled: the login page is prepared again (the picker starts over)
            Assert.Equal("  #PICKER: Picker [LOJA CENTRO | LOJA TESTE] escolhido: -1", Ver("#PICKER:", "!cancela", "mostra"));
            Ver("[pergunta] Digite a SENHA MESTRE", "PICKER=LOJA CENTRO");
            Ver("[alerta] * Aviso *: Você agora está na Loja LOJA CENTRO", "123456");
            // The switch sets the licence's selected store to 1 and leaves its registered store at
            // 2.
            var aut = Licenca(Serial);
            Assert.Equal(1, (int)aut["LOJA_SELECIONADA"]);
            Assert.Equal(2, (int)aut["NUMERO_LOJA"]);
            Assert.False((bool)aut["ATIVO"]);

            // no operator in the store: an empty password enters, in the store chosen
            Entrar();
            Ver("#LOJA: Label \"LOJA CENTRO\"", "mostra");
            Assert.Contains(T.Linhas, l => l.StartsWith("[alerta] * IMPORTANTE *: Ainda não tem OPERADOR cadastrado"));
            Assert.Equal(1, App.LOJA_SELECIONADA);

            // the app reinstalled (no preferences) and registered again for store 2: the phone works in store 2
            T.Dispose();
            // Clearing preferences before the new start makes the app ask for registration again.
            Xamarin.Essentials.Preferences.Clear();
            T = new Host.Telefone();
            T.IniciarApp();
            T.Esperar("[alerta] Ajuda..");
            // Registering again under the same CNPJ for store 2 puts the phone back in store 2,
            // not in the store chosen before.
            Ver("[pergunta] Número desta Loja", "não", cnpj);
            Digitar("2", "LOJA TESTE", "FULANO");
            T.Esperar("[página] LoginView", 60);
            Entrar();
            Ver("#LOJA: Label \"LOJA TESTE\"", "mostra");
            Assert.Equal(2, App.LOJA_SELECIONADA);
        }

        [Fact]
        public void Operador_entra_com_a_sua_senha_e_o_menu_avisa_a_mensagem_o_movimento_aberto_e_imprime_a_abertura()
        {
            var cnpj = Registrar();
            // The printer name that Host.ImpressoraBluetooth.Arquivo is later asked for, to read
            // what was printed.
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            // Before login, the app's own repositories store an operator with password 4321, turn
            // on the opening coupon, set yesterday as the last working day and put a message on
            // the licence.
            Rodar(async () =>
            {
                await new OperadorRepository().InsertOperador(new TAB_OPERADORES { CODIGO_OPERADOR = 7, NOME_OPERADOR = "MARIA SILVA", SENHA_OPERADOR = "4321" });
                App.PARAMETROS.IMPRIME_CUPOM_ABERTURA = 1;
                await new ParametroRepository().UpdateParametro(App.PARAMETROS);
                // the phone last worked yesterday
                App.EXTRAS.DIA_MOVIMENTO = DateTime.Now.AddDays(-1).Day;
                await new ExtrasRepository().UpdateExtra(App.EXTRAS);
                var repositorio = new AutorizadoRepository();
                var aut = await repositorio.GetAutorizado(Serial, false);
                aut.MENSAGEM_LORDAFEN = "SUA LICENÇA VENCE LOGO";
                await repositorio.UpdateAutorizado(aut);
            });
            // a movement left open two days ago
            Nuvem("InsertCaixa", new JObject { ["IDENTIFICADOR"] = cnpj, ["NUMERO_LOJA"] = 1, ["DATA_MOVIMENTO"] = DateTime.Now.AddDays(-2), ["TIPO_OPERACAO"] = 1, ["DINHEIRO"] = 10m });

            // A wrong password is refused before the right one is used.
            Ver("[alerta] Não foi possível logar: Dados inválidos...", "txtSenha=1111", "clica Login");
            int desde = T.Linhas.Count;
            Entrar("4321");
            // The label shows the first eight characters of the name, so "MARIA SILVA" becomes
            // "MARIA SI"; the coupon prints it as "MARIA-SI".
            Ver("#OPERADOR: Label \"MARIA SI\"", "mostra");
            Assert.Equal(7, App.COD_OPERADOR);
            Assert.Null(Xamarin.Essentials.Preferences.Get("SENHA", null));
            // The message alert appears exactly once in this login, and the licence's message is
            // empty afterwards.
            Assert.Single(T.Linhas.Skip(desde), l => l == "[alerta] * Aviso *: SUA LICENÇA VENCE LOGO [Entendi]");
            // The movement left open two days ago makes the menu ask for a closing.
            T.Esperar("[toast] Existe Movimento em aberto. Favor fazer FECHAMENTO.", 20, desde);
            var aut2 = Licenca(Serial);
            Assert.Equal("", (string)aut2["MENSAGEM_LORDAFEN"]);
            Assert.False((bool)aut2["ATIVO"]);

            T.Esperar("[impressora] MPT-II", 20, desde);
            T.EsperarOcioso();
            // The whole printer file is read as Latin-1 text before it is searched.
            var impresso = Encoding.Latin1.GetString(File.ReadAllBytes(Host.ImpressoraBluetooth.Arquivo("MPT-II")));
            Assert.Contains("ABERTURA", impresso);
            Assert.Contains("Oper:7--MARIA-SI", impresso);
            Assert.Contains("--Rel: 1", impresso);
            // The first opening coupon prints report 1 and leaves both counters at 2. The second
            // one below prints report 2 with opening sequence 2 and leaves the counters at 3, so
            // each coupon shows the number in use before the counter moves on.
            Assert.Equal((2, 2), ((int)Da("TAB_SEQUENCIAL", cnpj, 1)[0]["SEQUENCIAL_ABERTURA"], (int)Da("TAB_SEQUENCIAL", cnpj, 1)[0]["SEQUENCIAL_RELATORIOS"]));

            // back at the login and in again: the message was shown once; the next coupon takes the next numbers
            desde = T.Linhas.Count;
            Digitar("volta");
            T.Esperar("[página] LoginView", 20, desde);
            Entrar("4321");
            Assert.DoesNotContain(T.Linhas.Skip(desde), l => l.Contains("SUA LICENÇA VENCE LOGO"));
            T.Esperar("[impressora] MPT-II", 20, desde);
            T.EsperarOcioso();
            impresso = Encoding.Latin1.GetString(File.ReadAllBytes(Host.ImpressoraBluetooth.Arquivo("MPT-II")));
            Assert.Contains("--Rel: 2", impresso);
            Assert.Contains("Sequencial Abertura: 2", impresso);
            Assert.Equal((3, 3), ((int)Da("TAB_SEQUENCIAL", cnpj, 1)[0]["SEQUENCIAL_ABERTURA"], (int)Da("TAB_SEQUENCIAL", cnpj, 1)[0]["SEQUENCIAL_RELATORIOS"]));
        }

        [Fact]
        public void Com_a_licenca_recusada_o_menu_recusa_cada_opcao_e_a_programacao_abre_o_menu_reduzido()
        {
            var cnpj = Registrar();
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            // everything else the menu asks for is in place: an operator, the company record, parameters, a printer
            Rodar(async () =>
            {
                await new OperadorRepository().InsertOperador(new TAB_OPERADORES { CODIGO_OPERADOR = 1, NOME_OPERADOR = "JOSE", SENHA_OPERADOR = "11" });
                App.CLIENTERPS = await new ClienteRPSRepository().InsertClienteRPS(new TAB_CLIENTE_RPS
                {
                    CPF_CNPJ = cnpj, NOME = "LAVA RAPIDO", CELULAR = "(11)98765-4321", EMAIL_CONTATO = "lava@cliente.example", NOME_REVENDA = "REVENDA"
                });
                App.PARAMETROS.INX = 0;
                await new ParametroRepository().UpdateParametro(App.PARAMETROS);
                App.SENHAS.SENHA_TECLA_PROG = 2;
                await new SenhaRepository().UpdateSenha(App.SENHAS);
            });
            Entrar("11");

            // While the licence is inactive, each of the five menu commands is refused with the
            // same toast, and the main page stays on screen.
            foreach (var comando in new[] { "EntradaCommand", "ConsultaCommand", "RelatorioCommand", "RecebimentosCommand", "PagamentosCommand" })
                Ver("[toast] Celular não ativado, entre em PROGRAMAÇÃO", "executa " + comando);
            Assert.Equal("MainPage", T.PaginaAtual.GetType().Name);

            // Programação is still allowed behind the master password, and it lists two items,
            // codes 11 and 12.
            Ver("[pergunta] Digite a Senha Mestre", "executa ProgramacaoCommand");
            Ver("[página] Page_Programacao", "123456");
            var lista = Ver("#lista_programas:", "mostra");
            Assert.StartsWith("  #lista_programas: ListView [2] {CODIGO=11,", lista);
            Assert.Contains("| {CODIGO=12,", lista);
        }
    }
}
