/*
 * Drives the real app on a simulated phone through the cash fund, withdrawal and agreement debt
 * receipt pages, then checks the cloud's tables and what the Bluetooth printer received. Each test
 * first calls Abrir, which registers a new store, picks the printer, logs in and pushes the page.
 * It then types lines into the phone, waits for its printed lines in T, and reads the store's rows
 * with Da, filtered by the CNPJ that Abrir returns. Textos reads what a page shows, and
 * CriarConvenios seeds agreements through the app's own repositories once the phone is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.Services.Caixa;
using aldeVio.Services.Convenios;
using Xamarin.Forms;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>Cash fund, withdrawal (Sangria) and agreement debt receipts, behind the licence.</summary>
    public class CaixaTests : Cenario
    {
        /// <summary>Start-up and login with the Bluetooth printer "MPT-II" chosen, then the page the menu would open.</summary>
        protected string Abrir(Func<Page> pagina, string nome)
        {
            var cnpj = Registrar();
            // Set after Registrar because Ligar clears every preference, and before Entrar so the
            // printer is already chosen when the app reaches its menu.
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            Entrar();
            Empurrar(pagina, nome);
            return cnpj;
        }

        /// <summary>
        /// Calls the base class's Abrir, which only pushes the page, because this class's
        /// two-argument Abrir would register and log in again.
        /// </summary>
        protected void Empurrar(Func<Page> pagina, string nome) => base.Abrir(pagina, nome);

        /// <summary>The texts of the labels under an element (a page, or a list row).</summary>
        protected List<string> Textos(Element raiz)
        {
            var textos = new List<string>();
            // The element tree is walked on the phone's UI thread, which is where the page's
            // elements are used.
            NaTela(() =>
            {
                void Juntar(Element e)
                {
                    if (e is Label l && l.IsVisible && !string.IsNullOrEmpty(l.Text)) textos.Add(l.Text);
                    // The children are copied to a list before recursing into them.
                    foreach (var f in ((IElementController)e).LogicalChildren.ToList()) Juntar(f);
                }
                Juntar(raiz);
            });
            return textos;
        }

        [Fact]
        public void Fundo_de_caixa_grava_movimento_32_com_sequencial_e_ocorrencia_e_imprime()
        {
            var cnpj = Abrir(() => new Page_Recebimentos(), "Page_Recebimentos");
            Digitar("toca lista_programas 0");
            T.Esperar("[página] FundoCaixaView");
            // Zero cash must be refused with an alert and leave the store without any cash
            // movement.
            Digitar("DINHEIRO=0", "clica Finalizar");
            T.Esperar("[alerta] Recebimento: Valor INCOMPLETO");
            Assert.Empty(Da("TAB_CAIXA", cnpj));

            Digitar("DINHEIRO=150,00", "clica Finalizar");
            T.Esperar("Deseja imprimir o Recibo");
            Digitar("Sim");
            T.Esperar("[impressora] MPT-II");
            // The search starts two lines back, so it skips the MainPage line printed at login but
            // still finds one printed alongside the printer line.
            T.Esperar("[página] MainPage", 30, T.Linhas.Count - 2);

            var mov = Assert.Single(Da("TAB_CAIXA", cnpj));
            Assert.Equal(32, (int)mov["TIPO_OPERACAO"]);
            Assert.Equal(150m, (decimal)mov["DINHEIRO"]);
            Assert.Equal(1, (int)mov["SEQUENCIAL"]);
            // The first fund used sequential 1, so the store's fund counter now holds the next
            // value, 2.
            Assert.Equal(2, (int)Da("TAB_SEQUENCIAL", cnpj).Single()["SEQUENCIAL_FUNDO"]);
            Assert.Single(Da("TAB_OCORRENCIAS", cnpj));
            var recibo = Impresso();
            Assert.Contains("Sequencial:1", recibo);
            Assert.Contains("Fundo Caixa", recibo);
            Assert.Matches(@"Dinheiro +150,00", recibo);
        }

        [Fact]
        public void Sangria_ate_o_saldo_da_nuvem_grava_movimento_31_negativo_e_imprime()
        {
            var cnpj = Abrir(() => new Views.PagRecDiversos.PagamentosView(), "PagamentosView");
            // With no movements in the drawer, the page warns and returns to the menu.
            T.Esperar("[alerta] Aviso !!: Não existem valores para Sangria");
            T.Esperar("[página] MainPage", 30, T.Linhas.Count - 2);

            // a cash fund, and a checkout paid 50 cash (10 of change) and 20 Pix: 140 cash and 20 Pix in the drawer
            var caixa = new CaixaRepository();
            caixa.InsertCaixa(new TAB_CAIXA { TIPO_OPERACAO = 32, DINHEIRO = 100, DATA_MOVIMENTO = DateTime.Now }).GetAwaiter().GetResult();
            caixa.InsertCaixa(new TAB_CAIXA { TIPO_OPERACAO = 3, DINHEIRO = 50, TROCO = 10, CHEQUE = 20, DATA_MOVIMENTO = DateTime.Now }).GetAwaiter().GetResult();
            // Pushed again so the page reads the two movements just inserted.
            Empurrar(() => new Views.PagRecDiversos.PagamentosView(), "PagamentosView");
            var tela = Textos(T.PaginaAtual);
            Assert.Contains("140,00", tela);
            Assert.Contains("20,00", tela);

            // 140,01 is one cent above the 140,00 cash balance.
            Digitar("DINHEIRO=140,01", "clica Finalizar");
            T.Esperar("[alerta] Aviso !!: Valor informado ACIMA do Saldo");
            // Cash is now within its balance, but the Pix amount is one cent above its 20,00.
            Digitar("DINHEIRO=40,00", "CHEQUE=20,01", "clica Finalizar");
            // Starting one line back makes this wait match the second alert, not the first.
            T.Esperar("[alerta] Aviso !!: Valor informado ACIMA do Saldo", 20, T.Linhas.Count - 1);
            // Both refusals leave only the two seeded movements.
            Assert.Equal(2, Da("TAB_CAIXA", cnpj).Length);

            Digitar("CHEQUE=20,00", "clica Finalizar");
            T.Esperar("Deseja imprimir o Recibo");
            Digitar("Sim");
            T.Esperar("[impressora] MPT-II");
            T.Esperar("[página] MainPage", 30, T.Linhas.Count - 2);

            var sangria = Da("TAB_CAIXA", cnpj).Single(l => (int)l["TIPO_OPERACAO"] == 31);
            // A withdrawal is stored as negative amounts: 40 cash and 20 Pix come out as -40 and
            // -20.
            Assert.Equal(-40m, (decimal)sangria["DINHEIRO"]);
            Assert.Equal(-20m, (decimal)sangria["CHEQUE"]);
            Assert.Equal(1, (int)sangria["SEQUENCIAL"]);
            Assert.Single(Da("TAB_OCORRENCIAS", cnpj));
            var recibo = Impresso();
            Assert.Contains("Sangria", recibo);
            Assert.Matches(@"Dinheiro +-40,00", recibo);
            Assert.Matches(@"Pix +-20,00", recibo);
        }

        /// <summary>Two agreements with debts, and a card, made through the app's own repositories.</summary>
        protected void CriarConvenios()
        {
            var conv = new ConvenioRepository();
            conv.InsertConvenio(new TAB_CONVENIO { CPF_CNPJ = "11222333000181", NOME = "BETA LTDA", RUA = "RUA B", NUMERO = "20" }).GetAwaiter().GetResult();
            conv.InsertConvenio(new TAB_CONVENIO { CPF_CNPJ = "12345678909", NOME = "GAMA" }).GetAwaiter().GetResult();
            // BETA owes 40 + 25,50 = 65,50 over two plates, and GAMA owes 12.
            foreach (var (doc, placa, seq, valor) in new[] { ("11222333000181", "ABC1D23", 7, 40m), ("11222333000181", "XYZ9K88", 8, 25.5m), ("12345678909", "GGG1G11", 9, 12m) })
                conv.InsertConvenioDebito(new TAB_CONVENIO_DEBITOS { CPF_CNPJ_CODIGO_CONV = doc, PLACA = placa, SEQUENCIAL = seq, VALOR_DEBITO = valor, DATA_HORA = DateTime.Now }).GetAwaiter().GetResult();
            new CartaoRepository().InsertCartao(new TAB_CARTOES { COD_CARTAO = 1, NOME_CARTAO = "VISA" }).GetAwaiter().GetResult();
        }

        [Fact]
        public void Recebe_debitos_de_convenio_grava_pagamento_apaga_debitos_e_imprime()
        {
            var cnpj = Abrir(() => new Page_Recebimentos(), "Page_Recebimentos");
            CriarConvenios();
            Digitar("toca lista_programas 1");
            T.Esperar("[página] RecConvenioView");
            T.EsperarOcioso();

            var lista = (ListView)T.PaginaAtual.FindByName("ConvenioDebitoListView");
            // Both agreements are listed, each once, although BETA has two debts.
            Assert.Equal(2, ((IEnumerable<TAB_CONVENIO>)lista.ItemsSource).Count());
            Cell linha = null;
            NaTela(() => linha = lista.TemplatedItems[0]);
            var textos = Textos(linha);
            Assert.Contains("BETA LTDA", textos);
            Assert.Contains("11.222.333/0001-81", textos);
            Assert.Contains("VISA", ((System.Collections.IEnumerable)((Picker)T.PaginaAtual.FindByName("Picker_Cartao")).ItemsSource).Cast<TAB_CARTOES>().Select(c => c.NOME_CARTAO));

            Digitar("toca ConvenioDebitoListView 0");
            // Tapping BETA shows its debt total, 65,50.
            Assert.Contains("65,50", Textos(T.PaginaAtual));

            Digitar("clica Débitos");
            T.Esperar("Deseja imprimir os Débitos");
            Digitar("Sim");
            T.Esperar("[impressora] MPT-II");
            T.EsperarOcioso();
            var debitos = Impresso();
            Assert.Contains("Convenio: BETA LTDA", debitos);
            Assert.Matches(@"ABC1D23 +40,00", debitos);
            Assert.Matches(@"XYZ9K88 +25,50", debitos);
            // The total is printed on a line of its own after the plates.
            Assert.Matches(@"\n +65,50", debitos);

            // Lines printed from here on are counted, so the earlier debts prompt is not matched
            // again.
            int desde = T.Linhas.Count;
            // 70 cash against 65,50 owed leaves 4,50 of change, which is checked below.
            Digitar("DINHEIRO=70,00", "clica Dinheiro", "clica Finalizar");
            T.Esperar("Deseja imprimir o Recibo", 20, desde);
            Digitar("Sim");
            T.Esperar("[página] MainPage", 30, desde);

            var mov = Assert.Single(Da("TAB_CAIXA", cnpj));
            Assert.Equal(35, (int)mov["TIPO_OPERACAO"]);
            Assert.Equal(70m, (decimal)mov["DINHEIRO"]);
            Assert.Equal(4.5m, (decimal)mov["TROCO"]);
            var pago = Assert.Single(Da("TAB_CONVENIO_PAGO", cnpj));
            Assert.Equal("11222333000181", (string)pago["CPF_CNPJ_CONVENIO"]);
            Assert.Equal(65.5m, (decimal)pago["VALOR_PAGO"]);
            Assert.Equal(1, (int)Da("TAB_OCORRENCIAS", cnpj).Single()["N_RECEBS_DEBIT_CONVENIO"]);
            // Only the paid agreement's debts are deleted; GAMA's 12 remains.
            Assert.Equal(new[] { "12345678909" }, Da("TAB_CONVENIO_DEBITOS", cnpj).Select(d => (string)d["CPF_CNPJ_CODIGO_CONV"]));
            // The printer file grows with each print, so the debts print is cut off to leave only
            // the receipt.
            var recibo = Impresso().Substring(debitos.Length);
            Assert.Contains("Convenio", recibo);
            Assert.Matches(@"Dinheiro +70,00", recibo);
        }

        [Fact]
        public void Convenio_sem_debitos_cartao_sem_escolha_e_valor_abaixo_do_total_nao_recebem()
        {
            var cnpj = Abrir(() => new Page_Recebimentos(), "Page_Recebimentos");
            CriarConvenios();
            new ConvenioRepository().InsertConvenio(new TAB_CONVENIO { CPF_CNPJ = "52998224725", NOME = "ALFA" }).GetAwaiter().GetResult();
            Digitar("toca lista_programas 1");
            T.Esperar("[página] RecConvenioView");
            Digitar("toca ConvenioDebitoListView 0");
            // Tapping the first row, ALFA, which has no debts, only raises the alert.
            T.Esperar("[alerta] Sem Débitos: Não existem débitos para este Convênio");

            // A card amount with no card chosen must be refused.
            Digitar("toca ConvenioDebitoListView 1", "CARTAO=65,50", "clica Finalizar");
            T.Esperar("[alerta] Selecionar: Selecionar QUAL CARTÃO");
            Digitar("CARTAO=0", "DINHEIRO=30,00", "clica Finalizar");
            // 30 cash alone is below the 65,50 owed, so nothing is recorded and all three debts
            // remain.
            Assert.Empty(Da("TAB_CAIXA", cnpj));
            Assert.Equal(3, Da("TAB_CONVENIO_DEBITOS", cnpj).Length);

            // the cash button tops cash up to what the Pix leaves owed; the bill stays whole
            Digitar("CHEQUE=20,00", "clica Dinheiro");
            Assert.Contains("65,50", Textos(T.PaginaAtual));
            // 65,50 owed less 20 Pix leaves 45,50 for the cash field.
            Assert.Equal(45.5m, ((ViewModels.PagRecDiversos.RecConvenioViewModel)T.PaginaAtual.BindingContext).DINHEIRO);
            Digitar("CHEQUE=0", "DINHEIRO=30,00");

            int desde = T.Linhas.Count;
            // 30 cash plus 35,50 card pays exactly 65,50, so no change is due.
            Digitar("Picker_Cartao=VISA", "CARTAO=35,50", "clica Finalizar");
            T.Esperar("Deseja imprimir o Recibo", 20, desde);
            Digitar("Não");
            T.Esperar("[página] MainPage", 30, desde);
            var mov = Assert.Single(Da("TAB_CAIXA", cnpj));
            Assert.Equal(30m, (decimal)mov["DINHEIRO"]);
            Assert.Equal(35.5m, (decimal)mov["CARTAO"]);
            Assert.Equal("VISA", (string)mov["NOME_CARTAO"]);
            // BETA's two debts are gone and GAMA's single debt remains.
            Assert.Single(Da("TAB_CONVENIO_DEBITOS", cnpj));
        }
    }
}
