/*
 * Exercises the service business flow end to end. It opens accounts on the entry page, adds and
 * removes services at checkout, takes payment in cash, card, agreement or courtesy, queries open
 * accounts in the yard, reprints a lost ticket and cancels an open account. Preparar registers,
 * logs in, then adjusts the store's parameters and passwords and inserts services, cards and
 * agreements; it also sets Cnpj, which Registros uses to pick this owner's rows from the cloud's
 * tables, so it runs first in every test. Assertions then compare view-model totals read through
 * Tela, cloud rows, occurrence counters and printed text.
 */
using System;
using System.Linq;
using aldeVio.Models;
using aldeVio.Services.Parametros;
using aldeVio.Services.Senhas;
using aldeVio.Services.Servicos;
using aldeVio.ViewModels.ConsultaPatio;
using aldeVio.ViewModels.Entrada;
using aldeVio.ViewModels.Saida;
using aldeVio.Views.ConsultaPatio;
using aldeVio.Views.Entrada;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Entry, checkout, payment, the yard query, lost ticket, cancelling an open account.</summary>
    public class NegocioTests : Cenario
    {
        /// <summary>
        /// Start-up and login with the Bluetooth printer "MPT-II" chosen; then the store's parameters and passwords
        /// saved through the app's repositories (and put in App as the settings pages do), and its services, cards
        /// and agreements inserted through theirs.
        /// </summary>
        protected void Preparar(Action<TAB_PARAMETROS> parametros = null, Action<TAB_SENHAS> senhas = null, params object[] cadastros)
        {
            // Cnpj is set before anything else, so Registros can filter this test's rows from here
            // on.
            Cnpj = Registrar();
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            Entrar();
            // Parameters are saved before passwords, and both before the records. Each delegate
            // receives the value App holds, and that value is then saved.
            Rodar(async () =>
            {
                var p = App.PARAMETROS;
                parametros?.Invoke(p);
                await new ParametroRepository().UpdateParametro(p);
                var s = App.SENHAS;
                senhas?.Invoke(s);
                await new SenhaRepository().UpdateSenha(s);
                // Records are dispatched by type. A record of any other type, or null, matches no
                // branch and is skipped.
                foreach (var c in cadastros)
                {
                    if (c is TAB_SERVICOS sv) await new ServicoRepository().InsertServico(sv);
                    if (c is TAB_CARTOES ct) await new aldeVio.Services.CartaoRepository().InsertCartao(ct);
                    if (c is TAB_CONVENIO cv) await new aldeVio.Services.Convenios.ConvenioRepository().InsertConvenio(cv);
                }
            });
        }

        /// <summary>
        /// Null until Preparar sets it; Registros compares each row's IDENTIFICADOR against it.
        /// </summary>
        protected string Cnpj;

        /// <summary>The rows of a cloud table that belong to this test's owner.</summary>
        protected System.Collections.Generic.List<Newtonsoft.Json.Linq.JToken> Registros(string tabela) =>
            Tabela(tabela).Where(r => (string)r["IDENTIFICADOR"] == Cnpj).ToList();

        /// <summary>
        /// A price above zero makes the service fixed-price. At 0, as for POLIMENTO in the entry
        /// test, the price is asked each time the service is chosen.
        /// </summary>
        protected static TAB_SERVICOS Servico(int codigo, string descricao, decimal valor) =>
            new TAB_SERVICOS { CODIGO_SERVICO = codigo, DESCRICAO = descricao, VALOR_SERVICO = valor, PRECO_FIXO = valor > 0 ? 1 : 0 };

        /// <summary>
        /// The binding context is read inside NaTela, and r stays null when it is not a V.
        /// </summary>
        protected V Tela<V>() where V : class { V r = null; NaTela(() => r = T.PaginaAtual.BindingContext as V); return r; }

        /// <summary>Lines printed since a point (with "espera" so the test waits for the app).</summary>
        protected string[] Desde(int desde) => T.Linhas.Skip(desde).ToArray();

        /// <summary>An account opened on the entry page with one LAVAGEM, left open ("Receber Depois").</summary>
        protected void Conta(string cpf, string nome)
        {
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            // Taken once after opening, so both waits below (checkout page, then main page) only
            // accept lines printed from here on.
            int d = T.Linhas.Count;
            Digitar("CPF_CNPJ=" + cpf, "NOME=" + nome, "Picker_Servico=LAVAGEM", "clica Gravar");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            // "Receber Depois" leaves the account open, which is what the yard tests count.
            Digitar("clica ReceberDepois");
            T.Esperar("[página] MainPage", 20, d);
        }

        [Fact]
        public void Entrada_acha_cliente_cep_servicos_grava_imprime_abre_saida_e_recusa_segunda_conta()
        {
            // With CONTROLA_SERVICO at 1 the entry page asks for services, unlike the typed value
            // used in the card and courtesy test.
            Preparar(p => p.CONTROLA_SERVICO = 1, null, Servico(1, "LAVAGEM", 20m), Servico(2, "POLIMENTO", 0m));
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            int d = T.Linhas.Count;
            Digitar("clica Gravar");
            // Saving with no service is refused. An unknown CPF then warns that the client is not
            // registered, and the CEP fills the street.
            T.Esperar("[toast] Lançar pelo menos UM SERVIÇO", 10, d);
            Digitar("CPF_CNPJ=52998224725");
            T.Esperar("[alerta] Aviso: Cliente não Cadastrado", 10, d);
            Digitar("NOME=Maria Teste", "CEP=01310-100");
            Assert.Equal("AVENIDA PAULISTA", Tela<DetalheEntradaViewModel>().RUA);
            // POLIMENTO has no fixed price: asked each time; two prices make two lines of the same code
            Digitar("Picker_Servico=LAVAGEM", "Picker_Servico=LAVAGEM", "Picker_Servico=POLIMENTO", "35,50", "Picker_Servico=POLIMENTO", "40");
            Assert.Equal(115.50m, Tela<DetalheEntradaViewModel>().TOTAL_SERVICOS);
            Digitar("menu EntradaServicosListView 2 Excluir", "OK");
            Assert.Equal(75.50m, Tela<DetalheEntradaViewModel>().TOTAL_SERVICOS);
            Digitar("linha EntradaServicosListView 0 1");
            Assert.Equal(55.50m, Tela<DetalheEntradaViewModel>().TOTAL_SERVICOS);
            Assert.Equal(1, Tela<DetalheEntradaViewModel>().EntradaServicosList[0].QTE_SERVICO);
            d = T.Linhas.Count;
            Digitar("clica Gravar");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            Assert.DoesNotContain(Desde(d), l => l.StartsWith("[alerta] Erro"));

            // The account keeps the name in capitals in PLACA and entry sequence 1, with the
            // counter then at 2. It also has one service row per remaining line: 20 and 35,50.
            var entrada = Registros("TAB_ENTRADA").Single();
            Assert.Equal("52998224725", (string)entrada["CPF_CNPJ_CLIENTE"]);
            Assert.Equal("MARIA TESTE", (string)entrada["PLACA"]);
            Assert.Equal(1, (int)entrada["SEQUENCIAL_ENTRADA"]);
            Assert.Equal(55.50m, (decimal)entrada["TOTAL_SERVICO"]);
            Assert.Equal(new[] { 20m, 35.50m }, Registros("TAB_ENTRADA_SERVICOS").Where(s => (string)s["ID_TAB_ENTRADA"] == (string)entrada["Id"]).Select(s => (decimal)s["TOTAL_SERVICO"]).OrderBy(v => v));
            var cliente = Registros("TAB_CLIENTES_AVULSOS").Single();
            Assert.Equal("AVENIDA PAULISTA", (string)cliente["RUA"]);
            Assert.Equal(2, (int)Registros("TAB_SEQUENCIAL").Single()["SEQUENCIAL"]);
            Assert.Contains("MARIA TESTE", Impresso());
            Assert.Contains("POLIMENTO", Impresso());
            Assert.Equal(55.50m, Tela<DetalheSaidaViewModel>().TOTAL_SERVICO);

            // the same client again, while the account is open: told so, once, and sent home
            Digitar("clica ReceberDepois");
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            d = T.Linhas.Count;
            // The CPF typed with punctuation still finds the open account of 52998224725, and the
            // app goes back to the main page.
            Digitar("CPF_CNPJ=529.982.247-25");
            T.Esperar("[página] MainPage", 20, d);
            // The longer idle wait lets any repeated warning show up before Single checks that it
            // appeared once and that no second account was stored.
            T.EsperarOcioso(1000);
            Assert.Single(Desde(d), l => l.Contains("já possui uma Conta em Aberto"));
            Assert.Single(Registros("TAB_ENTRADA"));
        }

        [Fact]
        public void Saida_inclui_e_exclui_servico_com_senha_registra_estorno_e_zerada_apaga_a_conta()
        {
            // With SENHA_TECLA_EXCLUI at 2, the password that deletes a line is the master
            // password set here, 999, as the steps below show.
            Preparar(p => p.CONTROLA_SERVICO = 1, s => { s.SENHA_TECLA_EXCLUI = 2; s.SENHA_MESTRE = "999"; }, Servico(1, "LAVAGEM", 20m));
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            int d = T.Linhas.Count;
            Digitar("CPF_CNPJ=11144477735", "NOME=Bruno", "Picker_Servico=LAVAGEM", "clica Gravar");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            // the same service added again at checkout: its own line
            Digitar("Picker_Servico=LAVAGEM");
            // Adding LAVAGEM again at checkout is stored at once as a second service row, 40 in
            // all.
            Assert.Equal(40m, Tela<DetalheSaidaViewModel>().TOTAL_SERVICO);
            Assert.Equal(2, Registros("TAB_ENTRADA_SERVICOS").Count);
            // the cloud out of reach while one more is added: told so, and payment stays open
            Environment.SetEnvironmentVariable("ALDEVIO_NUVEM", "http://127.0.0.1:9");
            d = T.Linhas.Count;
            Digitar("Picker_Servico=LAVAGEM");
            Environment.SetEnvironmentVariable("ALDEVIO_NUVEM", NuvemUrl);
            T.Esperar("[alerta] Erro Nuvem !: Erro ao acessar nuvem", 10, d);
            Digitar("OK");
            Assert.True(Tela<DetalheSaidaViewModel>().PODE_RECEBER);
            Assert.Equal(2, Registros("TAB_ENTRADA_SERVICOS").Count);

            d = T.Linhas.Count;
            Digitar("linha EntradaServicosListView 1", "OK", "123");
            T.Esperar("[alerta] Erro !: Senha INVÁLIDA", 10, d);
            Assert.Equal(2, Registros("TAB_ENTRADA_SERVICOS").Count);

            d = T.Linhas.Count;
            Digitar("linha EntradaServicosListView 1", "OK", "999");
            Assert.DoesNotContain(Desde(d), l => l.StartsWith("[alerta] Erro"));
            // With 999 the line goes: the total falls back to 20, one service row is left, and one
            // reversal of 20 is recorded.
            Assert.Equal(20m, Tela<DetalheSaidaViewModel>().TOTAL_SERVICO);
            Assert.Single(Registros("TAB_ENTRADA_SERVICOS"));
            var ocorrencia = Registros("TAB_OCORRENCIAS").Single();
            Assert.Equal(1, (int)ocorrencia["N_ESTORNO_SERVICO"]);
            Assert.Equal(20m, (decimal)ocorrencia["VALOR_ESTORNO"]);

            d = T.Linhas.Count;
            // Deleting the last service leaves a zero bill, so the whole account is deleted and
            // the app returns to the main page.
            Digitar("linha EntradaServicosListView 0", "OK", "999");
            T.Esperar("[toast] Conta ZERADA", 10, d);
            T.Esperar("[página] MainPage", 20, d);
            Assert.Empty(Registros("TAB_ENTRADA"));
        }

        [Fact]
        public void Recebimento_em_dinheiro_com_desconto_da_troco_grava_caixa_e_servicos_imprime_recibo_e_oferece_RPS()
        {
            // The bill is 20 + 30 = 50.
            Preparar(p => { p.CONTROLA_SERVICO = 1; p.GERA_RPS = 1; p.PERMITE_DAR_DESCONTO_ACRESCIMO = 1; }, null,
                Servico(1, "LAVAGEM", 20m), Servico(2, "POLIMENTO", 30m));
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            int d = T.Linhas.Count;
            Digitar("CPF_CNPJ=11144477735", "NOME=Carla", "Picker_Servico=LAVAGEM", "Picker_Servico=POLIMENTO", "clica Gravar");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            Digitar("clica Receber");
            T.Esperar("[página] RecebimentoView", 20, d);
            T.EsperarOcioso();

            var vm = Tela<aldeVio.ViewModels.Recebimento.RecebimentoViewModel>();
            // 10% surcharge: the card may take the bill plus the surcharge, and nothing is left owed
            Digitar("TAXA_ACRESCIMO=10", "clica CalculaAcrescimo", "CARTAO=55", "clica CRT");
            Assert.Equal((55m, 0m), (vm.CARTAO, vm.TOTAL_SERVICO));
            Digitar("clica Limpar");
            // A 10% discount on 50 leaves 45. Clicking it a second time still leaves 45, so the
            // discount is taken once and not compounded. Then 20 on agreement leaves 25 owed.
            Digitar("TAXA_DESCONTO=10", "clica CalculaDesconto", "clica CalculaDesconto");
            Assert.Equal(45m, vm.TOTAL_SERVICO);
            Digitar("CONVENIO=20", "clica CONV");
            Assert.Equal(25m, vm.TOTAL_SERVICO);
            // Recalculating the discount clears the agreement amount back to 0, so 45 is owed
            // again.
            Digitar("clica CalculaDesconto", "OK");
            Assert.Equal((0m, 45m), (vm.CONVENIO, vm.TOTAL_SERVICO));
            d = T.Linhas.Count;
            // 40 in cash falls short of 45, so it is refused and nothing reaches TAB_CAIXA.
            Digitar("DINHEIRO=40", "clica Finalizar");
            T.Esperar("[alerta] Recebimento: Valor INCOMPLETO", 10, d);
            Assert.Empty(Registros("TAB_CAIXA"));
            // 100 in cash for 45 due
            Digitar("DINHEIRO=100", "clica DINH");
            // Change is 100 − 45 = 55.
            Assert.Equal(55m, vm.TROCO);

            // Printed length before finishing, so that only the receipt printed now is searched.
            long antes = Impresso().Length;
            d = T.Linhas.Count;
            Digitar("clica Finalizar");
            T.Esperar("[alerta] Recibo: Deseja imprimir o Recibo", 20, d);
            Digitar("Sim");
            T.Esperar("[alerta] Emite NFSe/RPS", 20, d);
            Digitar("Não");
            T.Esperar("[página] MainPage", 20, d);
            Assert.Contains("RECIBO", Impresso().Substring((int)antes));

            // The cash row keeps the bill before discount (50), cash 100, discount 5 and change
            // 55. Both services sold are stored, the open account is gone, and occurrences count
            // one account with services and one with a discount.
            var caixa = Registros("TAB_CAIXA").Single();
            Assert.Equal(50m, (decimal)caixa["A_RECEBER"]);
            Assert.Equal(100m, (decimal)caixa["DINHEIRO"]);
            Assert.Equal(5m, (decimal)caixa["DESCONTO"]);
            Assert.Equal(55m, (decimal)caixa["TROCO"]);
            Assert.Equal(new[] { "LAVAGEM", "POLIMENTO" }, Registros("TAB_SERVICOS_VENDIDOS").Select(s => (string)s["DESCRICAO_SERVICO"]).OrderBy(s => s));
            Assert.Empty(Registros("TAB_ENTRADA"));
            var ocorrencia = Registros("TAB_OCORRENCIAS").Single();
            Assert.Equal(1, (int)ocorrencia["N_CONTA_COM_SERVICO"]);
            Assert.Equal(1, (int)ocorrencia["N_CONTA_COM_DESCONTO"]);
        }

        [Fact]
        public void Recebimento_por_cartao_convenio_e_cortesia_segue_escolhas_e_senha()
        {
            // Without CONTROLA_SERVICO the entry page takes a typed value. With
            // SENHA_TECLA_CORTESIA at 2, courtesy asks for the master password set here, 999.
            Preparar(p => p.PERMITE_DAR_CORTESIA = 1, s => { s.SENHA_TECLA_CORTESIA = 2; s.SENHA_MESTRE = "999"; },
                new TAB_CARTOES { COD_CARTAO = 7, NOME_CARTAO = "VISA" }, new TAB_CONVENIO { CPF_CNPJ = "11222333000181", NOME = "ACME" });

            // value mode: a value must be typed, then straight to payment; left for later, the checkout from the
            // yard charges that value; a card needs its card chosen
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            int d = T.Linhas.Count;
            Digitar("NOME=Ana", "clica Gravar");
            T.Esperar("[toast] Valor dos Serviços deve ser Informado", 10, d);
            Digitar("VALOR_INFORMADO=30", "clica Gravar");
            T.Esperar("[página] RecebimentoView", 20, d);
            T.EsperarOcioso();
            Digitar("executa BACKTOHOME");
            T.Esperar("[página] MainPage", 20, d);
            Abrir(() => new ConsultaPatioView(), "ConsultaPatioView");
            d = T.Linhas.Count;
            // The only open account is Ana's at index 0, and its checkout charges the 30 typed at
            // entry.
            Digitar("toca PatioListView 0");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            Assert.Equal(30m, Tela<DetalheSaidaViewModel>().TOTAL_SERVICO);
            Digitar("clica Receber");
            T.Esperar("[página] RecebimentoView", 20, d);
            T.EsperarOcioso();
            // Finishing by card without choosing which card is refused until VISA is picked. The
            // "Não" answers the question that follows finishing.
            Digitar("clica CRT", "clica Finalizar");
            T.Esperar("[alerta] Recebimento: Selecionar QUAL CARTÃO", 10, d);
            Digitar("Picker_Cartao=VISA", "clica Finalizar", "Não");
            T.Esperar("[página] MainPage", 20, d);

            // agreement: choosing it puts the bill on it; finishing stores its debt
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            d = T.Linhas.Count;
            Digitar("NOME=Beto", "VALOR_INFORMADO=40", "clica Gravar");
            T.Esperar("[página] RecebimentoView", 20, d);
            T.EsperarOcioso();
            Digitar("Picker_Convenio=ACME", "clica Finalizar", "Não");
            T.Esperar("[página] MainPage", 20, d);

            // courtesy: behind the master password, and only on the whole bill
            Abrir(() => new DetalheEntradaView(), "DetalheEntradaView");
            d = T.Linhas.Count;
            Digitar("NOME=Caio", "VALOR_INFORMADO=25", "clica Gravar");
            T.Esperar("[página] RecebimentoView", 20, d);
            T.EsperarOcioso();
            // A wrong password refuses courtesy. With 5 already in cash, courtesy is refused
            // because it must cover the whole bill; the next attempt with 999 goes through.
            Digitar("clica CORT", "111");
            T.Esperar("[alerta] Erro !: Senha INVÁLIDA", 10, d);
            Digitar("DINHEIRO=5", "clica CORT", "999");
            T.Esperar("CORTESIA SOMENTE NO TOTAL DA CONTA", 10, d);
            Digitar("clica CORT", "999", "clica Finalizar", "Não");
            T.Esperar("[página] MainPage", 20, d);

            // Ordered by SEQUENCIAL, the rows are Ana's, Beto's and Caio's: 30 on the VISA card
            // code 7, 40 on ACME's agreement, and 25 as courtesy with no cash.
            var caixa = Registros("TAB_CAIXA").OrderBy(c => (int)c["SEQUENCIAL"]).ToList();
            Assert.Equal(3, caixa.Count);
            Assert.Equal((30m, 7, "VISA"), ((decimal)caixa[0]["CARTAO"], (int)caixa[0]["COD_CARTAO"], (string)caixa[0]["NOME_CARTAO"]));
            Assert.Equal((40m, "11222333000181"), ((decimal)caixa[1]["CONVENIO"], (string)caixa[1]["COD_CONVENIO"]));
            Assert.Equal((25m, 0m), ((decimal)caixa[2]["CORTESIA"], (decimal)caixa[2]["DINHEIRO"]));
            // The agreement's debt holds the client's name as typed at entry, in capitals.
            var debito = Registros("TAB_CONVENIO_DEBITOS").Single();
            Assert.Equal(("11222333000181", 40m, "BETO"), ((string)debito["CPF_CNPJ_CODIGO_CONV"], (decimal)debito["VALOR_DEBITO"], (string)debito["PLACA"]));
            var ocorrencia = Registros("TAB_OCORRENCIAS").Single();
            Assert.Equal((1, 1), ((int)ocorrencia["N_CONTA_CONVENIO"], (int)ocorrencia["N_CONTA_CORTESIA"]));
            Assert.Empty(Registros("TAB_ENTRADA"));
        }

        [Fact]
        public void Consulta_patio_lista_as_contas_abertas_procura_pelo_nome_e_toque_abre_a_saida()
        {
            Preparar(p => p.CONTROLA_SERVICO = 1, null, Servico(1, "LAVAGEM", 20m));
            // Ana and Bruno get entry sequences 1 and 2, which the checkout below confirms for
            // Bruno.
            Conta("52998224725", "Ana");
            Conta("11144477735", "Bruno");
            Abrir(() => new ConsultaPatioView(), "ConsultaPatioView");
            var vm = Tela<ConsultaPatioViewModel>();
            Assert.Equal("2 Cupons em Aberto", vm.TITULO);
            // Lower-case "bru" finds BRUNO, so the search ignores case and matches part of the
            // name.
            Digitar("SearchText=bru");
            Assert.Equal(new[] { "BRUNO" }, vm.PatioList.Select(e => e.PLACA));
            int d = T.Linhas.Count;
            Digitar("toca PatioListView 0");
            T.Esperar("[página] DetalheSaidaView", 20, d);
            T.EsperarOcioso();
            var saida = Tela<DetalheSaidaViewModel>();
            Assert.Equal(("BRUNO", 20m, 2), (saida.PLACA, saida.TOTAL_SERVICO, saida.SEQUENCIAL_ENTRADA));
        }

        [Fact]
        public void Perda_de_cupom_reimprime_depois_de_confirmar_e_registra_ocorrencia_29()
        {
            Preparar(p => p.CONTROLA_SERVICO = 1, null, Servico(1, "LAVAGEM", 20m));
            Conta("52998224725", "Ana");
            Abrir(() => new ConsultaPatioView(), "ConsultaPatioView");
            // Printed length before the reprint, so that only the new coupon is searched.
            long antes = Impresso().Length;
            int d = T.Linhas.Count;
            // The lost-ticket option is on the context menu of the first yard line, Ana's.
            Digitar("menu PatioListView 0 Perdeu Cupom");
            T.Esperar("[alerta] Perda de Cupom: Imprime novamente cupom de: ANA", 10, d);
            Digitar("Sim");
            T.Esperar("[impressora] MPT-II", 20, d);
            Assert.Contains("ANA", Impresso().Substring((int)antes));
            Assert.Contains("LAVAGEM", Impresso().Substring((int)antes));
            Assert.Equal(1, (int)Registros("TAB_OCORRENCIAS").Single()["N_CUPOM_PERDIDO"]);
        }

        [Fact]
        public void Excluir_conta_aberta_pede_senha_apaga_registra_ocorrencia_9_e_imprime_o_cancelamento()
        {
            Preparar(p => p.CONTROLA_SERVICO = 1, s => { s.SENHA_TECLA_EXCLUI = 1; s.SENHA_SUPERVISOR_1 = "123"; }, Servico(1, "LAVAGEM", 20m));
            Conta("52998224725", "Ana");
            Conta("11144477735", "Bruno");
            Abrir(() => new ConsultaPatioView(), "ConsultaPatioView");
            int d = T.Linhas.Count;
            // Deleting asks for confirmation, then a password. With SENHA_TECLA_EXCLUI at 1 the
            // password accepted is SENHA_SUPERVISOR_1, 123, so 000 is refused and both accounts
            // remain.
            Digitar("menu PatioListView 0 Excluir", "Sim", "000");
            T.Esperar("[alerta] Erro !: Senha INVÁLIDA", 10, d);
            Assert.Equal(2, Registros("TAB_ENTRADA").Count);

            long antes = Impresso().Length;
            d = T.Linhas.Count;
            // With 123 the first line, Ana's, is deleted. The cancellation is printed, one
            // cancelled account of 20 is recorded, and the title becomes singular.
            Digitar("menu PatioListView 0 Excluir", "Sim", "123");
            T.Esperar("[alerta] Recibo: Deseja imprimir o Recibo", 10, d);
            Digitar("Sim");
            T.EsperarOcioso();
            Assert.Contains("CONTA CANCELADA", Impresso().Substring((int)antes));
            Assert.Equal(new[] { "BRUNO" }, Registros("TAB_ENTRADA").Select(e => (string)e["PLACA"]));
            var ocorrencia = Registros("TAB_OCORRENCIAS").Single();
            Assert.Equal((1, 20m), ((int)ocorrencia["N_CONTA_CANCELADA"], (decimal)ocorrencia["VALOR_CONTA_CANCELADA"]));
            Assert.Equal("1 Cupom em Aberto", Tela<ConsultaPatioViewModel>().TITULO);
        }
    }
}
