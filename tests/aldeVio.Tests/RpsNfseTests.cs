/*
 * Drives a cash payment through to the RPS or NFS-e it produces, answering each question and alert
 * in the order the app raises it. Pagar records the printer file's length and the current
 * position, and Responder and Visto move that position past each dialog they match, so repeated
 * prompts are found in order. After MainPage returns, each test checks the printed copies, the RPS
 * and sequence rows saved for the store, and for NFS-e, the note and email the gateway recorded.
 * Preparar and CriarEmpresa set the parameters, the 20,00 service and the company record
 * beforehand.
 */
using System;
using System.IO;
using System.Linq;
using aldeVio.Models;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.Parametros;
using aldeVio.Services.Sequencial;
using aldeVio.Services.Servicos;
using Newtonsoft.Json.Linq;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>The RPS emitted after a payment, and the NFS-e through the gateway.</summary>
    public class RpsNfseTests : Cenario
    {
        [Fact]
        public void Rps_apos_pagamento_pede_cpf_e_placa_imprime_duas_vias_grava_e_avanca_o_numero()
        {
            var cnpj = Preparar(p => { p.GERA_RPS = 1; p.ENTRADA_POR_PLACA = 1; });
            // 20,00 less the 2 discount plus the 1 surcharge gives the 19,00 checked on the
            // printout and in the row.
            Pagar(desconto: "2", acrescimo: "1");
            Responder("[alerta] Emite NFSe/RPS: Deseja emitir a NFSe/RPS", "s");
            // "123" is refused as an invalid CPF/CNPJ, and the same question is asked again.
            Responder("[pergunta] Digite o CPF / CNPJ para RPS", "123");
            Visto("[alerta] Erro !!: CPF / CNPJ INVÁLIDO");
            Responder("[pergunta] Digite o CPF / CNPJ para RPS", "52998224725");
            // "ABC12" is refused as a plate and the question repeats; Responder's moving position
            // matches the second one.
            Responder("[pergunta] Digite a PLACA", "ABC12");
            Responder("[pergunta] Digite a PLACA", "ABC1234");
            Responder("[alerta] NFSe/RPS: Imprime a Segunda Via Obrigatória ?", "s");
            T.Esperar("[página] MainPage", 20, _visto);

            var impresso = Impresso(_impressoAntes);
            // Answering "s" to the mandatory second copy prints the RPS twice, so each line
            // appears twice.
            Assert.Equal(2, Vezes(impresso, "NFSe/R.P.S."));
            foreach (var linha in new[] { "Serie: E", "Sequencial RPS: 1", "CPF: 529.982.247-25", "PLACA: ABC1234", "Valor: 19,00" })
                Assert.Equal(2, Vezes(impresso, linha));

            var rps = Assert.Single(Da("TAB_RPS", cnpj));
            Assert.Equal(("RPS", "E", 1, "52998224725", 19m), ((string)rps["RPS_NFSE"], (string)rps["SERIE"], (int)rps["NUMERO"], (string)rps["CPF_CNPJ"], (decimal)rps["VALOR"]));
            // RPS number 1 was used, leaving 2 as the next sequence.
            Assert.Equal(2, (int)Assert.Single(Da("TAB_SEQUENCIAL", cnpj))["SEQUENCIAL_RPS"]);
            // what the RPS report (code 5, the day's open movement) reads
            var lista = ListaRps(cnpj);
            // The cloud's RPS report for the day's open movement returns this same RPS.
            Assert.Equal((string)rps["Id"], (string)Assert.Single(lista)["Id"]);
        }

        [Fact]
        public void Rps_sem_cpf_nem_placa_e_numero_que_passa_de_99999_troca_a_serie()
        {
            var cnpj = Preparar(p => { p.GERA_RPS = 1; p.ENTRADA_POR_PLACA = 0; });
            Rodar(async () =>
            {
                var repo = new SequencialRepository();
                var s = await repo.GetAllSequencial();
                // 99999 is set as the next number, so this RPS is the last one the series can
                // take.
                s.SEQUENCIAL_RPS = 99999;
                await repo.UpdateSequencial(s);
            });
            Pagar();
            Responder("[alerta] Emite NFSe/RPS", "s");
            Responder("[pergunta] Digite o CPF / CNPJ para RPS", "");
            Responder("[alerta] Aviso !!: Deseja Emitir RPS sem informar CPF/CNPJ ?", "s");
            Responder("[alerta] NFSe/RPS: Imprime a Segunda Via Obrigatória ?", "n");
            T.Esperar("[página] MainPage", 20, _visto);
            // With ENTRADA_POR_PLACA 0 the plate question never appears after the payment.
            Assert.DoesNotContain(T.Linhas.Skip(_inicio), l => l.Contains("Digite a PLACA"));

            var impresso = Impresso(_impressoAntes);
            Assert.Equal(1, Vezes(impresso, "NFSe/R.P.S."));
            Assert.Equal(1, Vezes(impresso, "CNPJ: nao informado"));
            Assert.Equal(1, Vezes(impresso, "Sequencial RPS: 99999"));
            Assert.Equal(0, Vezes(impresso, "PLACA:"));

            var rps = Assert.Single(Da("TAB_RPS", cnpj));
            // An empty CPF_CNPJ is saved when no document is given; the value is the full 20,00.
            Assert.Equal(("E", 99999, "", 20m), ((string)rps["SERIE"], (int)rps["NUMERO"], (string)rps["CPF_CNPJ"], (decimal)rps["VALOR"]));
            var seq = Assert.Single(Da("TAB_SEQUENCIAL", cnpj));
            // Going past 99999 moved the series from "E" to "E1" and restarted the sequence at 1.
            Assert.Equal(("E1", 1), ((string)seq["SERIE_RPS"], (int)seq["SEQUENCIAL_RPS"]));
        }

        [Fact]
        public void Nfse_pelo_gateway_emite_consulta_imprime_o_resumo_grava_e_envia_o_pdf()
        {
            var cnpj = Preparar(p => { p.GERA_RPS = 0; });
            CriarEmpresa();
            NaTela(() => App.PARAMETROS.GERA_NFSE = 1);
            Pagar(desconto: "2", acrescimo: "1");
            Responder("[alerta] Emite NFSe/RPS", "s");
            Responder("[pergunta] Digite o CPF / CNPJ para NFSe", "52998224725");
            Responder("[alerta] Cupom: Deseja imprimir Resumo da NFSe ?", "s");
            Responder("[alerta] Deseja PDF: Cliente deseja a Nota por Email ?", "s");
            // "cliente" is refused as an email address and the question is asked again.
            Responder("[pergunta] Digite Email do Cliente", "cliente");
            Responder("[pergunta] Digite Email do Cliente", "cliente@exemplo.com.br");
            Visto("[alerta] Email: PDF enviado");
            T.Esperar("[página] MainPage", 20, _visto);

            var rps = Assert.Single(Da("TAB_RPS", cnpj));
            Assert.Equal(("NFSE", "52998224725", 19m, "1"), ((string)rps["RPS_NFSE"], (string)rps["CPF_CNPJ"], (decimal)rps["VALOR"], (string)rps["SERIE"]));
            var id = (string)rps["ID_PLUGNOTAS"];
            Assert.NotEqual("", id);
            // the note as the gateway answers it to a consult; its "dd/MM/yyyy HH:mm:ss" emission is read day first
            var nota = (JObject)JArray.Parse(Http.GetStringAsync(NuvemUrl + "/nfse/" + id).Result).Single();
            // The emission date is parsed day first with the exact format, so it does not depend
            // on the machine's culture.
            Assert.Equal(DateTime.ParseExact((string)nota["emissao"], "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), (DateTime)rps["DATA_RPS"]);
            Assert.Equal(((int)nota["numeroNfse"], (string)nota["pdf"], (string)nota["xml"], (string)nota["autorizacao"]),
                ((int)rps["NUMERO"], (string)rps["LINK_PDF"], (string)rps["LINK_XML"], (string)rps["AUTORIZACAO"]));
            Assert.Equal(cnpj, (string)nota["prestador"]);

            var impresso = Impresso(_impressoAntes);
            foreach (var linha in new[] { "Resumo da NFSe", "Id: " + id, "Tomador: 529.982.247-25", "Valor do Servico: 19,00", "Numero: " + (int)nota["numeroNfse"], "Mensagem:Nota autorizada" })
                Assert.Equal(1, Vezes(impresso, linha));

            // The gateway's test email list is filtered by the store's CNPJ, and exactly one email
            // must match it.
            var email = Assert.Single(JArray.Parse(Http.GetStringAsync(NuvemUrl + "/_teste/emails").Result), e => (string)e["IDENTIFICADOR"] == cnpj);
            Assert.Equal(("PDF", "cliente@exemplo.com.br", (string)nota["pdf"]), ((string)email["tipo"], (string)email["para"], (string)email["links"][0]));
        }

        [Fact]
        public void Nfse_com_erro_do_gateway_imprime_o_erro_e_nota_emitida_fica_gravada_uma_vez_mesmo_sem_impressora()
        {
            // no company record yet: the gateway refuses the note without the prestador's CNPJ
            var cnpj = Preparar(p => { p.GERA_RPS = 0; });
            NaTela(() => App.PARAMETROS.GERA_NFSE = 1);
            Pagar();
            Responder("[alerta] Emite NFSe/RPS", "s");
            Responder("[pergunta] Digite o CPF / CNPJ para NFSe", "52998224725");
            T.Esperar("[página] MainPage", 20, _visto);
            // The gateway's error is printed once, and no RPS row is saved for the refused note.
            Assert.Equal(1, Vezes(Impresso(_impressoAntes), "CPF/CNPJ do prestador ausente ou inválido"));
            Assert.Empty(Da("TAB_RPS", cnpj));

            // with the company record the note is issued; the printer is gone, so the summary fails twice
            CriarEmpresa();
            // The printer name is cleared after checkout but before Finalizar, so the note is
            // issued and only its printing fails.
            Pagar(antesDeFinalizar: () => Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", ""));
            Responder("[alerta] Emite NFSe/RPS", "s");
            Responder("[pergunta] Digite o CPF / CNPJ para NFSe", "52998224725");
            Responder("[alerta] Cupom: Deseja imprimir Resumo da NFSe ?", "s");
            Visto("[alerta] Erro !: Verificar se Impressora");
            Responder("[alerta] NFSe/RPS: Deseja tentar de Novo ?", "s");
            Visto("[alerta] Erro de novo !!");
            Responder("[alerta] Deseja PDF: Cliente deseja a Nota por Email ?", "n");
            T.Esperar("[página] MainPage", 20, _visto);
            var rps = Assert.Single(Da("TAB_RPS", cnpj));
            Assert.Equal("NFSE", (string)rps["RPS_NFSE"]);
            // Two failed prints still leave a single NFSE row with a gateway id.
            Assert.NotEqual("", (string)rps["ID_PLUGNOTAS"]);
        }

        // ---------- helpers ----------

        int _inicio, _visto;
        /// <summary>
        /// Byte length of the MPT-II printer file just before Finalizar, the offset later given to
        /// Impresso. _inicio marks where that payment's lines begin, and _visto marks how far the
        /// dialogs have been matched.
        /// </summary>
        long _impressoAntes;

        /// <summary>Start-up and login with the Bluetooth printer chosen; the parameters as the settings page saves them; one service of 20,00.</summary>
        protected string Preparar(Action<TAB_PARAMETROS> parametros)
        {
            var cnpj = Registrar();
            Xamarin.Essentials.Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "MPT-II");
            Entrar();
            Rodar(async () =>
            {
                // App.PARAMETROS is changed in place and then saved, so the running app and the
                // database agree.
                var p = App.PARAMETROS;
                p.CONTROLA_SERVICO = 1;
                p.PERMITE_DAR_DESCONTO_ACRESCIMO = 1;
                p.EMITE_RECIBO = 0;
                // The test's settings are applied after the defaults above, so they can override
                // them.
                parametros(p);
                await new ParametroRepository().UpdateParametro(p);
                await new ServicoRepository().InsertServico(new TAB_SERVICOS { CODIGO_SERVICO = 1, DESCRICAO = "LAVAGEM", VALOR_SERVICO = 20m, PRECO_FIXO = 1 });
            });
            return cnpj;
        }

        /// <summary>The company record (the gateway's prestador) as the company page creates it, then read as login reads it.</summary>
        protected void CriarEmpresa() => Rodar(async () =>
        {
            var repo = new ClienteRPSRepository();
            var c = await repo.CriaPadraoClienteRPS();
            c.NOME = "LAVA RAPIDO TESTE";
            await repo.UpdateClienteRPS(c);
            App.CLIENTERPS = await repo.GetClienteRPS();
        });

        /// <summary>An entry without client for the 20,00 service, its checkout and a cash payment (after a discount and a surcharge, when given), up to Finalizar.</summary>
        protected void Pagar(string desconto = null, string acrescimo = null, Action antesDeFinalizar = null)
        {
            int desde = T.Linhas.Count;
            // Pushed from the UI thread through NaTela, as the app opens an entry.
            NaTela(() => T.App.MainPage.Navigation.PushAsync(new aldeVio.Views.Entrada.DetalheEntradaView()));
            T.Esperar("[página] DetalheEntradaView", 20, desde);
            Digitar("Picker_Servico=LAVAGEM", "s", "clica Gravar", "clica Receber");
            T.Esperar("[página] RecebimentoView", 20, desde);
            if (desconto != null) Digitar("DESCONTO=" + desconto, "clica CalculaDesconto");
            if (acrescimo != null) Digitar("ACRESCIMO=" + acrescimo, "clica CalculaAcrescimo");
            antesDeFinalizar?.Invoke();
            // Measured after any antesDeFinalizar step and before Finalizar, so every printout of
            // this payment falls after it.
            _impressoAntes = new FileInfo(Host.ImpressoraBluetooth.Arquivo("MPT-II")).Length;
            // Both positions start here, so the first Responder only matches dialogs raised by
            // Finalizar.
            _inicio = _visto = T.Linhas.Count;
            Digitar("clica DINH", "clica Finalizar");
        }

        /// <summary>Waits for a dialog (after the one answered last) and answers it.</summary>
        protected void Responder(string dialogo, string resposta)
        {
            // The next search starts one past the match, so a repeated prompt such as the plate
            // question is found again instead of matching the earlier one.
            _visto = T.EsperarIndice(dialogo, 20, _visto) + 1;
            Digitar(resposta);
        }

        /// <summary>Waits for a one-button alert (the phone dismisses it as it shows it).</summary>
        protected void Visto(string alerta) => _visto = T.EsperarIndice(alerta, 20, _visto) + 1;

        /// <summary>The cloud's answer to the RPS report of the day (code 5, open movement), as the report page asks it.</summary>
        protected static JArray ListaRps(string cnpj)
        {
            // COD_PROG 5 with DIA_PER 0 and EXECUTAR_FECHAMENTO 0 asks for the day's RPS report
            // without closing the day.
            var pedido = new JObject { ["IDENTIFICADOR"] = cnpj, ["NUMERO_LOJA"] = 1, ["COD_PROG"] = 5, ["DIA_PER"] = 0, ["EXECUTAR_FECHAMENTO"] = 0 };
            return (JArray)Nuvem("ListaRPS", pedido);
        }

        /// <summary>
        /// Counts lines that contain the text, not its occurrences. A trailing "\r" left by the
        /// split does not affect Contains.
        /// </summary>
        static int Vezes(string texto, string linha) =>
            texto.Split('\n').Count(l => l.Contains(linha));
    }
}
