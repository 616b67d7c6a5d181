/*
 * Drives the app through the company record, the licence details page and a reseller's client
 * list, then the subscription payment pages. Each step is checked against the lines the app
 * prints, and against the cloud's tables, licences and captured e-mails. Preencher and Mostra add
 * two page helpers: the first types into a labelled DevExpress editor found by walking the page's
 * logical tree through Descendentes, and the second has the app print its bound values and checks
 * one line among them. Each test registers the phone and logs in before opening a page, and times
 * its waits and searches from a remembered line count, so earlier output cannot satisfy them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>
    /// The company record (Programação 11), the licence details (12), a reseller's clients (91) and the
    /// subscription payment pages. The cloud's replacement refuses every licence, so the pages behind it are
    /// opened as the menu would open them, after start-up and login.
    /// </summary>
    public class EmpresaLicencaTests : Cenario
    {
        /// <summary>Types into the DevExpress editor with that label on the page on screen.</summary>
        protected void Preencher(string rotulo, string texto)
        {
            NaTela(() =>
            {
                // Single fails the test when no editor, or more than one, carries this label, so
                // the label must be unique on the page.
                var campo = Descendentes(T.PaginaAtual).OfType<DevExpress.XamarinForms.Editors.TextEdit>().Single(t => t.LabelText == rotulo);
                // The text goes to the Entry inside the editor, which is again found with Single.
                Descendentes(campo).OfType<Entry>().Single().Text = texto;
            });
            // Waits for the app to settle, so that whatever the typed text sets off, such as the
            // CEP address lookup checked later, has finished before the next step reads the page.
            T.EsperarOcioso();
        }

        /// <summary>Prints what the page on screen shows and binds, and checks that one line of it is exactly this.</summary>
        protected void Mostra(string linha)
        {
            // This count marks where this request's output begins. Both the wait for the [mostra]
            // line and the search start there, so a line printed by an earlier Mostra cannot make
            // this one pass.
            int desde = T.Linhas.Count;
            Digitar("mostra");
            T.Esperar("[mostra]", 30, desde);
            // The expected text must match a whole line with its two-space indent, the way listed
            // values are printed. For example, Mostra("ATIVO = False") needs the line "  ATIVO =
            // False", and a longer line that only starts that way does not count.
            Assert.Contains("  " + linha, T.Linhas.Skip(desde));
        }

        /// <summary>
        /// Pre-order walk: the element itself comes first, then each child's subtree in turn,
        /// recursively through IElementController.LogicalChildren. The walk is lazy, so each query
        /// walks the page afresh.
        /// </summary>
        static IEnumerable<Element> Descendentes(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendentes));

        [Fact]
        public void Cadastro_da_empresa_preenche_endereco_pelo_CEP_salva_na_nuvem_e_a_licenca_segue_recusada()
        {
            // Registrar returns the CNPJ it registered, which is used below to pick this company's
            // record out of all rows of TAB_CLIENTE_RPS.
            var cnpj = Registrar();
            Entrar();
            Ver("[página] Page_Programacao", "executa ProgramacaoCommand");
            Ver("[pergunta] Digite a SENHA MESTRE para Acesso. 123456", "toca lista_programas 0");
            Ver("[página] DetalheClienteRPSView", "123456");
            Assert.Contains(Tabela("TAB_CLIENTE_RPS"), r => (string)r["IDENTIFICADOR"] == cnpj);

            // An invalid document number is refused before anything else on the page is checked.
            Ver("[alerta] Aviso !!: CPF / CNPJ é inválido.", "CPF_CNPJ=123");
            int desde = T.Linhas.Count;
            // The CEP box is found by the validation behaviour attached to it rather than by a
            // name. Setting its text starts the address lookup, and the alert asking for the
            // number shows the lookup has come back before the city code, street and city are
            // read.
            NaTela(() => Descendentes(T.PaginaAtual).OfType<Entry>()
                .Single(e => e.Behaviors.Any(c => c is Xamarin.Forms.BehaviorValidationPack.CEPValidationBehavior)).Text = "01001000");
            T.Esperar("[alerta] Aviso!: Informar NÚMERO", 30, desde);
            Mostra("codigoCidade = 3550308");
            Mostra("logradouro = PRACA DA SE");
            Mostra("MUNICIPIO = SAO PAULO");

            // Saving with no name is refused. The next save supplies every field and ends back on
            // the programming page.
            Ver("[alerta] Atualizar Cliente: Nome não pode ser vazio.", "clica AtualizarButton");
            Ver("[página] Page_Programacao", "CPF_CNPJ=" + cnpj, "NOME=Lava Rapido Alfa", "CELULAR=11987654321",
                "EMAIL_CONTATO=alfa@cliente.example", "numero=100", "clica AtualizarButton");
            // Single also proves that saving updated this company's one record rather than adding
            // a second. The name comes back in capitals.
            var rps = Tabela("TAB_CLIENTE_RPS").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            Assert.Equal("LAVA RAPIDO ALFA", (string)rps["NOME"]);
            Assert.Equal("3550308", (string)rps["codigoCidade"]);
            Assert.Equal("PRACA DA SE", (string)rps["logradouro"]);
            Assert.Equal("100", (string)rps["numero"]);

            // saving tried to activate the licence: the cloud keeps it refused, and the menu stays the reduced one
            Assert.False((bool)Licenca(Environment.GetEnvironmentVariable("ALDEVIO_DEVICE_ID"))["ATIVO"]);
            Digitar("volta");
            Ver("#lista_programas: ListView [2]", "executa ProgramacaoCommand", "mostra");

            // the licence details look up the unlock that saving wrote (the maker's default reseller, whose record
            // the back office keeps) without an alert
            Nuvem("IncluirRevenda", new JObject { ["CPF_CNPJ"] = "00000000000000", ["NOME"] = "REVENDA PADRAO" });
            // Counted before the page opens, so an alert raised while it loads is caught by the
            // check below.
            desde = T.Linhas.Count;
            Abrir(() => new Views.Autorizado.DetalheAutorizadoView(), "DetalheAutorizadoView");
            // The CNPJ is shown with its punctuation, although the record inserted above holds
            // bare digits.
            Mostra("DESBLOQUEADO_PELO_CNPJ = 00.000.000/0000-00");
            Mostra("DESBLOQUEADO_PELO_NOME = REVENDA PADRAO");
            Assert.DoesNotContain(T.Linhas.Skip(desde), l => l.StartsWith("[alerta]"));
        }

        [Fact]
        public void Detalhes_da_licenca_recusam_loja_inexistente_mandam_email_a_revenda_e_apagam_o_aparelho()
        {
            var cnpj = NovoCnpj();
            // the company record as the maker's back office leaves it: the reseller's name and e-mail
            Nuvem("InsertClienteRPS", new JObject
            {
                ["IDENTIFICADOR"] = cnpj, ["NUMERO_LOJA"] = 1, ["CPF_CNPJ"] = cnpj, ["NOME"] = "LAVA RAPIDO DELTA",
                ["CELULAR"] = "(11)98765-4321", ["EMAIL_CONTATO"] = "delta@cliente.example", ["NOME_REVENDA"] = "REVENDA OMEGA|omega@revenda.example"
            });
            // The company record is already in the cloud when the phone registers under its CNPJ,
            // so the licence page finds the reseller named in it.
            Registrar(cnpj);
            Entrar();
            var serial = Environment.GetEnvironmentVariable("ALDEVIO_DEVICE_ID");
            Abrir(() => new Views.Autorizado.DetalheAutorizadoView(), "DetalheAutorizadoView");
            Mostra("SERIAL_APARELHO = " + serial);
            Mostra("ATIVO = False");
            // Example: "11222333000181" becomes the number 11222333000181 and prints as
            // "11.222.333/0001-81". The zeros in the format keep leading zeros, so a CNPJ starting
            // with 0 still shows fourteen digits.
            Mostra("CPF_CNPJ = " + Convert.ToUInt64(cnpj).ToString(@"00\.000\.000\/0000\-00"));
            Mostra("NUMERO_LOJA = 1");
            // Only the start is matched, so anything after the date does not matter. The date is
            // seven days from the test machine's today, in day/month/year.
            Assert.Contains(T.Linhas, l => l.StartsWith("  DATA_VALIDADE = " + DateTime.Now.AddDays(7).ToString("dd/MM/yyyy")));

            // Moving this phone to store 2 is refused, and the licence in the cloud keeps store 1.
            Ver("[alerta] Detalhe deste Celular: Atualizar Cadastro ?", "NUMERO_LOJA=2", "clica AtualizarButton");
            Ver("[alerta] Erro !!!: NÃO PODE ALTERAR PARA ESTA LOJA", "OK");
            Assert.Equal(1, (int)Licenca(serial)["NUMERO_LOJA"]);

            Ver("[alerta] Enviado: Email enviado", "clica EnviaSMSRevendaButton");
            // All messages held by the cloud's mail capture are fetched, and the one naming this
            // serial is picked, so mail sent by other tests does not interfere. Single also
            // requires exactly one such message.
            var mail = JArray.Parse(Http.GetStringAsync(NuvemUrl + "/_smtp/mensagens").Result)
                .Single(m => ((string)m["body"]).Contains("SERIAL APARELHO:" + serial));
            // NOME_REVENDA held the reseller's name and e-mail joined by "|", and the mail goes to
            // the part after the bar.
            Assert.Equal("omega@revenda.example", (string)mail["to"][0]);
            Assert.True((bool)mail["tls"]);
            Assert.Contains("CNPJ:" + cnpj, (string)mail["body"]);

            // Deleting this phone's registration ends on the main page with no error alert, and
            // removes its serial from TAB_AUTORIZADO.
            Ver("[alerta] Cadastro deste Celular: Apaga Cadastro deste Celular ?", "clica ApagarButton");
            int desde = T.Linhas.Count;
            Ver("[página] MainPage", "OK");
            Assert.DoesNotContain(T.Linhas.Skip(desde), l => l.StartsWith("[alerta] Erro"));
            Assert.DoesNotContain(Tabela("TAB_AUTORIZADO"), a => (string)a["SERIAL_APARELHO"] == serial);
        }

        [Fact]
        public void Revenda_libera_aparelho_recusado_e_gerencia_o_cliente_login_do_site_cnpj_e_remocao()
        {
            var revenda = NovoCnpj();
            var cliente = NovoCnpj();
            // A serial unique to this run for the client's phone. The reseller later types it in
            // as the QR code read.
            var serialCliente = "cliente-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Nuvem("IncluirRevenda", new JObject { ["CPF_CNPJ"] = revenda, ["NOME"] = "REVENDA BETA" });
            // what the client's phone sent: its registration and its company record
            Nuvem("InsertAutorizado", new JObject
            {
                ["SERIAL_APARELHO"] = serialCliente, ["CPF_CNPJ"] = cliente, ["NUMERO_LOJA"] = 1, ["NOME_LOJA"] = "LAVA RAPIDO GAMA",
                ["SOLICITADO_POR"] = "CICRANO", ["ATIVO"] = false, ["DATA_VALIDADE"] = DateTime.Now.AddDays(7), ["DESBLOQUEADO_PELO_CNPJ"] = ""
            });
            Nuvem("InsertClienteRPS", new JObject
            {
                ["IDENTIFICADOR"] = cliente, ["NUMERO_LOJA"] = 1, ["CPF_CNPJ"] = cliente, ["NOME"] = "LAVA RAPIDO GAMA", ["EMAIL_CONTATO"] = "gama@cliente.example"
            });
            Registrar(revenda);
            Entrar();

            // the reseller releases the client's phone (its QR code is the serial): the licence's replacement refuses
            Abrir(() => new Views.Autorizado.DetalheAutorizadoView(), "DetalheAutorizadoView");
            // The release is refused, yet it still records the reseller as the unlocker, as the
            // two assertions below show.
            Ver("[alerta] Erro Liberar: Não foi possível liberar App", "QrCodeLidoEntry=" + serialCliente, "clica LiberarCelularClienteButton");
            Assert.False((bool)Licenca(serialCliente)["ATIVO"]);
            Assert.Equal(revenda, (string)Licenca(serialCliente)["DESBLOQUEADO_PELO_CNPJ"]);
            Digitar("volta");

            // menu 91 is listed for a reseller, behind the master password
            Ver("[página] Page_Programacao", "executa ProgramacaoCommand");
            // For a reseller the client list is at position 2 of the programming menu, behind the
            // same master password.
            Ver("[pergunta] Digite a SENHA MESTRE", "toca lista_programas 2");
            Ver("[página] ListaMeusClientesView", "123456");
            // The list holds the one client. A search with no match empties it, and part of the
            // name in lower case brings it back.
            Ver("#MeusClientesListView: ListView [1]", "mostra");
            Ver("#MeusClientesListView: ListView [0]", "SearchText=outro", "mostra");
            Ver("#MeusClientesListView: ListView [1] {", "SearchText=gama", "mostra");

            Ver("[página] DetalheMeusClientesView", "toca MeusClientesListView 0");
            // The login e-mail starts out as the contact e-mail from the client's company record.
            Ver("EMAIL_LOGIN = gama@cliente.example", "mostra");
            // Creating a login needs a password. A second attempt with the same e-mail is refused,
            // and blocking leaves the stored login with ATIVO at 0.
            Ver("[alerta] Erro !: Informe uma SENHA desejada", "clica Criar Login");
            Ver("[alerta] Sucesso !: Login cadastrado", "SENHA_LOGIN=segredo1", "clica Criar Login");
            Ver("[alerta] Aviso !: Esse EMAIL já está cadastrado.", "clica Criar Login");
            Ver("[alerta] Sucesso !: EMAIL foi bloqueado", "clica Bloquear");
            var login = (JObject)Tabela("TAB_LOGIN").Single(l => (string)l["email"] == "gama@cliente.example");
            Assert.Equal(0, (int)login["ATIVO"]);
            Assert.Equal(1, (int)login["app_usuario"]);

            Ver("[alerta] Erro !: Informe nome amigável", "clica Cadastrar este CNPJ");
            Ver("[alerta] Sucesso !: CNPJ foi Liberado", "NOME_CNPJ_AUTORIZADO=GAMA", "clica Cadastrar este CNPJ");
            Ver("[alerta] Ops..: Esse CNPJ já está cadastrado.", "clica Cadastrar este CNPJ");
            // The authorised-CNPJ row shares its Id with the login created above, which is how the
            // test finds it.
            var autorizado = Tabela("TAB_CNPJ_AUTORIZADOS").Single(c => (string)c["Id"] == (string)login["Id"]);
            Assert.Equal(cliente, (string)autorizado["cnpj_autorizado"]);
            Assert.Equal("IPARK", (string)autorizado["app_qual_aplicativo"]);

            // Removing the client changes the unlocker the licence names to the fixed CNPJ
            // asserted below, and the licence stays inactive.
            Ver("[alerta] Remover Cliente: Deseja mesmo remover este Cliente: LAVA RAPIDO GAMA ?", "clica REMOVER DOS MEUS CLIENTES");
            Ver("[alerta] Excluido !", "OK");
            Assert.Equal("11222333000181", (string)Licenca(serialCliente)["DESBLOQUEADO_PELO_CNPJ"]);
            Assert.False((bool)Licenca(serialCliente)["ATIVO"]);
        }

        [Fact]
        public void Pagamento_da_mensalidade_mostra_o_total_confere_o_titular_e_a_cobranca_fica_em_aberto()
        {
            Registrar();
            Entrar();
            Abrir(() => new Views.PagamentoOnLineView.PagamentoOnLineView(), "PagamentoOnLineView", modal: true);
            // Paying with no months chosen is refused.
            Ver("[alerta] Pagamento: Escolha quantos meses", "clica PagarButton");
            // Both totals in this test agree with 49,90 a month: 3 × 49,90 = 149,70 and 12 × 49,90
            // = 598,80.
            Ver("MOSTRA_TOTAL = Total: R$ 149,70", "MES3=s", "mostra");

            Digitar("clica PagarButton");
            // Paying opens the card-holder panel. Confirming with a three-digit CPF is refused and
            // marks that field as in error.
            Mostra("#DadosCartaoView: PancakeView");
            Preencher("CPF do titular do Cartão", "123");
            Ver("[alerta] Dados do Cartão: Preencher corretamente os campos em vermelho", "clica Confirmar Dados do Cartão");
            Mostra("TITULAR_CPF_HasError = True");

            Preencher("CPF do titular do Cartão", "52998224725");
            Preencher("Nome impresso no Cartão", "FULANO DE TAL");
            // The CEP fills the street, shown here with accents rather than in capitals.
            Preencher("Cep", "01001000");
            Mostra("TITULAR_RUA = Praça da Sé");
            Mostra("TITULAR_CEP = 01001000");
            Preencher("Número", "100");
            Digitar("clica Confirmar Dados do Cartão");
            // After a valid confirmation the panel is hidden again.
            Mostra("#DadosCartaoView: PancakeView (oculto)");

            Ver("[alerta] Pagamento: Confirma o pagamento de 3 mes(es), Total: R$ 149,70 ?", "clica PagarButton");
            Ver("Situação: PENDENTE", "OK");
            // The order number is the text after the last ": " of the line shown. It is used to
            // read the charge from the cloud, which must be 149,70 and unpaid.
            var pedido = Ver("MOSTRA_DADOS_PEDIDO = Pedido: ", "mostra").Split(": ").Last();
            var cobranca = JObject.Parse(Http.GetStringAsync(NuvemUrl + "/cobranca/" + pedido).Result);
            Assert.Equal(149.70m, (decimal)cobranca["VALOR"]);
            Assert.False((bool)cobranca["PAGO"]);
            // Checking the payment reports it as unconfirmed, and closing returns to the main
            // page.
            Ver("Pagamento ainda não confirmado", "clica VerificarButton");
            Ver("[página] MainPage", "clica FecharButton");

            // the payer's page (GRATUITO != 0): the same, plus the payer's state and city
            Abrir(() => new Views.PagamentoOnLineTransparente.PagamentoOnLineViewTransparente(), "PagamentoOnLineViewTransparente", modal: true);
            Ver("MOSTRA_TOTAL = Total: R$ 598,80", "MES12=s", "mostra");
            Digitar("clica PagarButton");
            Preencher("CPF do Pagador", "52998224725");
            Preencher("Nome do Pagador", "FULANO DE TAL");
            Preencher("Cep do endereço do Pagador", "01310100");
            Mostra("TITULAR_RUA = Avenida Paulista");
            Preencher("Número do endereço", "1000");
            // This page also requires the state. While it is empty, confirmation is blocked and
            // the field is marked in error, until the state and city are typed in.
            Ver("[alerta] Dados do Pagador: Preencher corretamente os campos em vermelho", "clica Confirmar Dados do Pagador");
            Mostra("TITULAR_ESTADO_HasError = True");
            Preencher("Estado", "SP");
            Preencher("Cidade", "São Paulo");
            Digitar("clica Confirmar Dados do Pagador");
            Mostra("#DadosPagadorView: PancakeView (oculto)");
            Ver("[alerta] Pagamento: Confirma o pagamento de 12 mes(es), Total: R$ 598,80 ?", "clica PagarButton");
            Ver("Situação: PENDENTE", "OK");
        }
    }
}
