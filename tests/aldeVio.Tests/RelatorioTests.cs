/*
 * Drives the report page end to end: each test registers and logs in with the MPT-II printer
 * chosen, records a day's movements through the business repositories, then taps codes in
 * Page_Relatorio's list and waits for the pages, questions, alerts and printouts those codes
 * produce. Tocar returns the position from which each wait searches, so a wait only matches what
 * followed that tap. The database is then read back per store to check what closing, reports and
 * maintenance left. Maintenance entries can send the app home, so Manutencao first calls
 * VoltarAosRelatorios to reopen the page.
 */
using System;
using System.Collections;
using System.Linq;
using aldeVio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Reports, day closing and the maintenance entries (behind the licence: they begin at Page_Relatorio).</summary>
    public class RelatorioTests : Cenario
    {
        /// <summary>The codes in Page_Relatorio's list, in the order it shows them.</summary>
        static readonly int[] Codigos = { 90, 1, 2, 3, 5, 6, 7, 8, 21, 22, 23, 25, 26, 27, 28, 52, 47, 61, 70, 96, 97, 98, 99 };

        /// <summary>Start-up and login with the Bluetooth printer "MPT-II" chosen, then Page_Relatorio as the menu would open it.</summary>
        protected string Abrir()
        {
            // The returned CNPJ is what later lookups with Da use to select this store's rows.
            var cnpj = Registrar();
            // Set before Entrar, so the login starts with the printer already chosen.
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            Entrar();
            Abrir(() => new Page_Relatorio(), "Page_Relatorio");
            return cnpj;
        }

        /// <summary>Taps a code in the list, as the user does; answers from the line it was tapped.</summary>
        protected int Tocar(int codigo)
        {
            int desde = T.Linhas.Count;
            // The list is addressed by position, so the code is turned into its index in Codigos:
            // 90 becomes 0 and 22 becomes 9. A code missing from Codigos gives -1.
            Digitar("toca lista_relatorios " + Array.IndexOf(Codigos, codigo));
            return desde;
        }

        /// <summary>The rows RelatorioView shows.</summary>
        protected TAB_RELATORIO[] Linhas()
        {
            TAB_RELATORIO[] linhas = null;
            // Any missing step in the chain (no NoteListView, no ListView, no ItemsSource) leaves
            // linhas null; Cast throws if a row is not a TAB_RELATORIO.
            NaTela(() => linhas = ((T.PaginaAtual.FindByName("NoteListView") as ListView)?.ItemsSource as IEnumerable)?.Cast<TAB_RELATORIO>().ToArray());
            // An empty array keeps callers' Length and Contains checks working when no list is
            // shown.
            return linhas ?? new TAB_RELATORIO[0];
        }

        /// <summary>The day's movements, recorded through the repositories the business pages use.</summary>
        protected void Movimentar(DateTime quando)
        {
            var caixa = new Services.Caixa.CaixaRepository();
            // Each repository call is awaited synchronously, so every row exists before the page
            // is tapped. The first entry is 50 in cash with 10 in change for 40 of services.
            caixa.InsertCaixa(new TAB_CAIXA { TIPO_OPERACAO = 3, DINHEIRO = 50, TROCO = 10, SERVICOS = 40, DATA_MOVIMENTO = quando }).GetAwaiter().GetResult();
            caixa.InsertCaixa(new TAB_CAIXA { TIPO_OPERACAO = 3, CARTAO = 30, SERVICOS = 30, COD_CARTAO = 1, NOME_CARTAO = "VISA", DATA_MOVIMENTO = quando }).GetAwaiter().GetResult();
            // TIPO_OPERACAO 8 marks the agreement payment; the two entries above share type 3,
            // which the operator report later sums.
            caixa.InsertCaixa(new TAB_CAIXA { TIPO_OPERACAO = 8, CONVENIO = 25, SERVICOS = 25, COD_CONVENIO = "1", NOME_CONVENIO = "ACME", DATA_MOVIMENTO = quando }).GetAwaiter().GetResult();
            new Services.ServicosVendidos.ServicoVendidoRepository().InsertServicoVendido(new TAB_SERVICOS_VENDIDOS
            { CODIGO_SERVICO = 1, DESCRICAO_SERVICO = "LAVAGEM", QTE_SERVICO = 2, VALOR_SERVICO = 20, TOTAL_SERVICO = 40, DATA_SERVICO = quando }).GetAwaiter().GetResult();
            new Services.RPS.RPSRepository().InsertRPS(new TAB_RPS
            { NUMERO = 7, SERIE = "A", RPS_NFSE = "RPS", CPF_CNPJ = "12345678909", NOME = "FULANO", VALOR = 40, GERADO = 1, DATA_RPS = quando }).GetAwaiter().GetResult();
            var convenio = new Services.Convenios.ConvenioRepository();
            convenio.InsertConvenioPago(new TAB_CONVENIO_PAGO { CPF_CNPJ_CONVENIO = "11222333000181", NOME = "ACME", VALOR_PAGO = 25, DATA_PAGAMENTO = quando }).GetAwaiter().GetResult();
            convenio.InsertConvenioDebito(new TAB_CONVENIO_DEBITOS { CPF_CNPJ_CODIGO_CONV = "11222333000181", NOME = "ACME", PLACA = "ABC1234", VALOR_DEBITO = 25, DATA_HORA = quando }).GetAwaiter().GetResult();
            // The occurrence is written through the same helper the app uses, so the occurrences
            // report has an entry to count.
            Utils.GravaOcorrencia.Grava_Ocorrencia(9, 15).GetAwaiter().GetResult();
        }

        /// <summary>Opens Page_Relatorio again where an entry went back home (BackToHome, or a refused password).</summary>
        protected void VoltarAosRelatorios()
        {
            T.EsperarOcioso();
            // Returning here keeps a second Page_Relatorio from being pushed over the one already
            // showing.
            if (T.PaginaAtual is Page_Relatorio) return;
            Abrir(() => new Page_Relatorio(), "Page_Relatorio");
        }

        [Fact]
        public void Fechamento_do_dia_mostra_o_caixa_e_fecha_sem_e_com_impressao()
        {
            var cnpj = Abrir();
            Movimentar(DateTime.Now);
            // Setting SENHA_FECHAMENTO to 1 makes closing ask for the supervisor password,
            // answered with "1" below.
            NaTela(() => App.SENHAS.SENHA_FECHAMENTO = 1);
            var extras = new Services.Extras.ExtrasRepository();
            var extra = extras.GetAllExtra().GetAwaiter().GetResult();
            extra.DIA_MOVIMENTO = DateTime.Now.Day % 28 + 1;
            extras.UpdateExtra(extra).GetAwaiter().GetResult();

            int desde = Tocar(90);
            T.Esperar("[pergunta] Digite a Senha de Supervisor", 20, desde);
            Digitar("1");
            T.Esperar("[página] RelatorioView", 20, desde);
            T.EsperarOcioso();
            // The 40,00 is the first entry's services: 50 in cash less 10 in change.
            Assert.Contains(Linhas(), l => l.COL0 == "Dinheiro" && l.COL4 == "40,00");
            Digitar("clica SemImprimir");
            T.Esperar("[alerta] Relatório: Executar Fechamento SEM IMPRIMIR ?", 20, desde);
            Digitar("Sim");
            T.Esperar("[página] Page_Relatorio", 20, desde + 1);
            T.EsperarOcioso();
            // Closing stamps every open cash and services row with the closing number, 1 for the
            // first closing.
            Assert.All(Da("TAB_CAIXA", cnpj), l => Assert.Equal(1, (int)l["RZ"]));
            Assert.All(Da("TAB_SERVICOS_VENDIDOS", cnpj), l => Assert.Equal(1, (int)l["RZ"]));
            // One closing took number 1 and left the next number, 2, in TAB_SEQUENCIAL.
            Assert.Equal(2, (int)Da("TAB_SEQUENCIAL", cnpj).Single()["SEQUENCIAL_RZ"]);
            Assert.Equal(DateTime.Now.Day, (int)Da("TAB_EXTRAS", cnpj).Single()["DIA_MOVIMENTO"]);

            // the next day's movements, closed with the printed report: they take the next number
            Movimentar(DateTime.Now);
            desde = Tocar(90);
            // The supervisor password is asked again and answered without waiting for the
            // question.
            Digitar("1");
            T.Esperar("[página] RelatorioView", 20, desde);
            Digitar("clica Imprimir");
            T.Esperar("[impressora] MPT-II", 20, desde);
            T.Esperar("[página] Page_Relatorio", 20, desde + 1);
            T.EsperarOcioso();
            Assert.Contains("FECHAMENTO", Impresso());
            Assert.Contains("Z:2", Impresso());
            // Each Movimentar adds three cash rows, so the first three keep closing 1 and the
            // three added since take closing 2.
            Assert.Equal(new[] { 1, 1, 1, 2, 2, 2 }, Da("TAB_CAIXA", cnpj).Select(l => (int)l["RZ"]).ToArray());
            Assert.Equal(3, (int)Da("TAB_SEQUENCIAL", cnpj).Single()["SEQUENCIAL_RZ"]);

            // nothing is left open: the day's cash has no data
            desde = Tocar(1);
            // With every row closed, the day's cash report (code 1) finds nothing and only alerts.
            T.Esperar("[alerta] Relatório: Não existem dados para mostrar", 20, desde);
        }

        [Fact]
        public void Relatorios_do_dia_e_do_periodo_mostram_e_imprimem()
        {
            // The extra BETA debt below gives report 52 a second agreement, with its own 10,00
            // subtotal next to ACME's 25,00.
            Abrir();
            Movimentar(DateTime.Now);
            new Services.Convenios.ConvenioRepository().InsertConvenioDebito(new TAB_CONVENIO_DEBITOS
            { CPF_CNPJ_CODIGO_CONV = "12345678909", NOME = "BETA", PLACA = "XYZ9K88", VALOR_DEBITO = 10, DATA_HORA = DateTime.Now }).GetAwaiter().GetResult();
            var titulos = new System.Collections.Generic.Dictionary<int, string>
            {
                [1] = "MOVIMENTO DO CAIXA", [2] = "SERVICOS VENDIDOS", [3] = "MOVIMENTO DO OPERADOR", [5] = "RELACAO DOS RPS EMITIDOS",
                [6] = "FATURAMENTO DE CARTAO", [7] = "FATURAMENTO DE CONVENIO", [8] = "OCORRENCIAS", [47] = "CONVENIOS PAGOS", [52] = "DEBITOS DOS CONVENIOS",
            };
            // the period reports (21 to 28) take their day report's path with other dates: 21 stands for them
            foreach (var codigo in new[] { 1, 2, 3, 5, 6, 7, 8, 21, 47, 52 })
            {
                int desde = Tocar(codigo);
                T.Esperar("[página] RelatorioView", 20, desde);
                T.EsperarOcioso();
                // More than two rows are required, so a report that shows only headings or totals
                // fails with the code in its message.
                Assert.True(Linhas().Length > 2, "linhas na tela: " + codigo);
                // Printed text is measured before each print, so Substring keeps only this
                // report's output.
                int antes = Impresso().Length;
                Digitar("clica Imprimir");
                T.Esperar("[impressora] MPT-II", 20, desde);
                T.Esperar("[página] Page_Relatorio", 20, desde + 1);
                T.EsperarOcioso();
                var impresso = Impresso().Substring(antes);
                // Period codes 21 to 29 are checked against their day report's title: 21 maps to
                // 1, "MOVIMENTO DO CAIXA".
                Assert.Contains(titulos[codigo > 20 && codigo < 30 ? codigo - 20 : codigo], impresso);
                if (codigo > 20 && codigo < 30) Assert.Contains("POSICAO DO PERIODO", impresso);
                // each agreement's debts end with their own subtotal, the first one's too
                if (codigo == 52) Assert.Matches(@"\n +(25|10),00\r?\n", impresso);
            }
            // the lists printed are the ones filled: the operator's money, the occurrences counted (a report printed before each)
            Assert.Contains("So Servicos: 2            70,00", Impresso());
            Assert.Contains("Contas Canceladas.............1", Impresso());
            // Six reports were printed before code 8 (1, 2, 3, 5, 6 and 7), and the occurrences
            // report counts them.
            Assert.Matches(@"Relatorios Emitidos\.+6\r?\n", Impresso());
        }

        [Fact]
        public void Periodo_sem_movimento_ou_invertido_avisa_e_volta()
        {
            Abrir();
            Movimentar(DateTime.Now);
            // A January 2022 period holds none of today's movements, so the period report finds no
            // data.
            Digitar("INICIO=01/01/2022", "FINAL=31/01/2022");
            int desde = Tocar(22);
            T.Esperar("[alerta] Relatório: Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", 20, desde);
            T.Esperar("[página] Page_Relatorio", 20, desde + 1);

            // The start now falls after the final date of 31/01/2022, so the period is inverted
            // and is refused as an invalid date.
            Digitar("INICIO=01/02/2022");
            desde = Tocar(27);
            T.Esperar("[alerta] Relatório: Data Inválida", 20, desde);
            T.Esperar("[página] Page_Relatorio", 20, desde + 1);
        }

        /// <summary>Runs a maintenance entry: the master password, then "Sim" to each confirmation; waits for its last alert.</summary>
        protected void Manutencao(int codigo, string fim, int confirmacoes = 0)
        {
            // A previous entry may have left the app at home, so the page is reopened before the
            // tap.
            VoltarAosRelatorios();
            int desde = Tocar(codigo);
            T.Esperar("[pergunta] Digite a Senha Mestre", 20, desde);
            Digitar("123456");
            // The "Sim" answers are typed one after another without waiting for each confirmation;
            // the wait on fim then covers them all.
            for (int i = 0; i < confirmacoes; i++) Digitar("Sim");
            T.Esperar(fim, 20, desde);
            T.EsperarOcioso();
        }

        [Fact]
        public void Manutencao_pede_a_senha_mestre_e_apaga_o_que_diz()
        {
            var cnpj = Abrir();
            // One batch dated seven months back and one dated today let the six-month purge (97)
            // be checked against both.
            Movimentar(DateTime.Now.AddMonths(-7));
            Movimentar(DateTime.Now);

            int desde = Tocar(61);
            T.Esperar("[pergunta] Digite a Senha Mestre", 20, desde);
            Digitar("1");
            T.Esperar("[alerta] Erro !: Senha INVÁLIDA !!!", 20, desde);
            // A wrong master password changes nothing: every RPS is still marked as generated.
            Assert.All(Da("TAB_RPS", cnpj), l => Assert.Equal(1, (int)l["GERADO"]));

            Manutencao(61, "[alerta] NFSe/RPS: Permite gerar novamente NFSe/RPS no período solicitado.");
            // Code 61 reset only today's RPS: ordered by date, the old one keeps GERADO 1 and the
            // new one has 0.
            Assert.Equal(new[] { 1, 0 }, Da("TAB_RPS", cnpj).OrderBy(l => (DateTime)l["DATA_RPS"]).Select(l => (int)l["GERADO"]).ToArray());

            Manutencao(70, "[alerta] Zeramento: Apagado Débitos do Convênio");
            Assert.Empty(Da("TAB_CONVENIO_DEBITOS", cnpj));

            Manutencao(97, "[alerta] Zeramento: Zeramento Executado");
            foreach (var (tabela, data) in new[] { ("TAB_CAIXA", "DATA_MOVIMENTO"), ("TAB_SERVICOS_VENDIDOS", "DATA_SERVICO"), ("TAB_RPS", "DATA_RPS"), ("TAB_CONVENIO_PAGO", "DATA_PAGAMENTO") })
            {
                // NotEmpty keeps the following All from passing on an empty table; the recent rows
                // must survive.
                Assert.NotEmpty(Da(tabela, cnpj));
                // Only rows newer than six months remain, so the seven-month-old batch is gone
                // from each table.
                Assert.All(Da(tabela, cnpj), l => Assert.True((DateTime)l[data] > DateTime.Now.AddMonths(-6), tabela));
            }

            Manutencao(98, "[alerta] Zeramento: Zeramento Executado", 2);
            foreach (var tabela in new[] { "TAB_CAIXA", "TAB_SERVICOS_VENDIDOS", "TAB_RPS", "TAB_CONVENIO_PAGO", "TAB_OCORRENCIAS" })
                Assert.Empty(Da(tabela, cnpj));
            // After 98 the total-reset counter reads 1, and after 96 it reads 0.
            Assert.Equal(1, (int)Da("TAB_SEQUENCIAL", cnpj).Single()["SEQUENCIAL_ZERA_TOTAL"]);

            Manutencao(96, "[alerta] Zeramento: Zeramento Executado", 2);
            Assert.Equal(0, (int)Da("TAB_SEQUENCIAL", cnpj).Single()["SEQUENCIAL_ZERA_TOTAL"]);
        }

        /// <summary>
        /// Code 99 ends the app (Process.GetCurrentProcess().Kill()) once its last alert is answered, which would end
        /// the test run too: the test stops before it. Its alerts are kept on screen, unanswered, from the last "Sim" on.
        /// </summary>
        [Fact]
        public void Apaga_tudo_apaga_os_cadastros_e_movimentos_da_loja()
        {
            var cnpj = Abrir();
            Movimentar(DateTime.Now);
            int desde = Tocar(99);
            T.Esperar("[pergunta] Digite a Senha Mestre", 20, desde);
            Digitar("123456");
            T.Esperar("[alerta] ATENÇÃO !!!: Deseja MESMO APAGAR TODOS OS CADASTRAMENTOS E MOVIMENTOS ?", 20, desde);
            Digitar("Sim");
            T.Esperar("[alerta] ATENÇÃO !!!: TEM CERTEZA ?", 20, desde);
            // The default alert handler is removed, so the final alerts are logged but left
            // unanswered.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(T, Page.AlertSignalName);
            // Each alert is written with the "[alerta retido]" tag, which the wait below matches.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => T.Escrever("[alerta retido] " + a.Title + ": " + a.Message));
            try
            {
                Digitar("Sim");
                T.Esperar("[alerta retido] Zeramento: TODOS OS CADASTRAMENTOS E MOVIMENTOS APAGADOS. Reiniciar Programa.", 20, desde);
            }
            finally
            {
                // In finally, so the test's handler is removed even when the wait times out.
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            }
            foreach (var tabela in new[] { "TAB_CAIXA", "TAB_SERVICOS_VENDIDOS", "TAB_RPS", "TAB_CONVENIO_PAGO", "TAB_CONVENIO_DEBITOS", "TAB_OCORRENCIAS",
                                            "TAB_SENHAS", "TAB_PARAMETROS", "TAB_MSG", "TAB_EXTRAS", "TAB_SEQUENCIAL" })
                Assert.Empty(Da(tabela, cnpj));
            // The store's own row in TAB_AUTORIZADO survives the wipe, and exactly one row matches
            // this CNPJ.
            Assert.Single(Tabela("TAB_AUTORIZADO"), a => (string)a["CPF_CNPJ"] == cnpj);
        }
    }
}
