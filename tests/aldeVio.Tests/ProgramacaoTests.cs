/*
 * Tests of the settings registrations, each run after Registrar and Entrar on a page opened with
 * Abrir. Ver types lines and waits for output, Valor reads the page's bound values and Itens
 * counts list rows. Stored rows are read back from the cloud tables, filtered by the registered
 * CNPJ. Names and descriptions are saved upper-cased without accents, the messages page strips
 * accents but keeps case, and documents and postal codes are kept as digits only.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace aldeVio.Tests
{
    /// <summary>
    /// The settings menu's registrations (Programação 1-8 and 10). The licence stays refused, so
    /// each page is opened as Page_Programacao would open it, after start-up and login.
    /// </summary>
    public class ProgramacaoTests : Cenario
    {
        /// <summary>Types lines and waits for a printed line with the text, among the lines printed since; gives its index.</summary>
        protected new int Ver(string texto, params string[] linhas)
        {
            // The count is taken before typing, so the wait matches only output caused by these
            // lines. The index returned lets a later wait start from that point.
            int desde = T.Linhas.Count;
            Digitar(linhas);
            return T.EsperarIndice(texto, 30, desde);
        }

        /// <summary>A bound property of the current page's view model, as text.</summary>
        protected string Valor(string nome)
        {
            string v = null;
            NaTela(() =>
            {
                // The value is read on the UI thread by reflection on the binding context. The
                // result is null when the property is missing or holds null.
                var ctx = T.PaginaAtual.BindingContext;
                v = ctx.GetType().GetProperty(nome)?.GetValue(ctx)?.ToString();
            });
            return v;
        }

        /// <summary>How many rows a named list of the current page shows.</summary>
        protected int Itens(string lista)
        {
            int n = 0;
            // The non-generic IEnumerable is used because each page's list holds its own item
            // type.
            NaTela(() => n = ((System.Collections.IEnumerable)((ListView)Host.Telefone.Nomeado(T.PaginaAtual, lista)).ItemsSource).Cast<object>().Count());
            return n;
        }

        /// <summary>
        /// Service registration: refuses an empty name and a duplicate code, saves, searches,
        /// updates and deletes.
        /// </summary>
        [Fact]
        public void Servicos_inclui_procura_altera_e_apaga()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Servicos.ListaServicoView(), "ListaServicoView");

            Ver("[página] AddServico_View", "executa AddCommand");
            // The value is typed with a decimal comma; the stored row below reads it as 25.50.
            Ver("[alerta] Adiciona Serviço: Nome do serviço não pode ser vazio.", "CODIGO_SERVICO=12", "DESCRICAO=", "VALOR_SERVICO=25,50", "clica SubmitButton");
            Ver("Deseja salvar este Serviço ?", "DESCRICAO=Lavagem Simples", "clica SubmitButton");
            // "OK" answers the save confirmation, and the app returns to the list.
            Ver("[página] ListaServicoView", "OK");
            var s = Tabela("TAB_SERVICOS").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            Assert.Equal("LAVAGEM SIMPLES", (string)s["DESCRICAO"]);
            Assert.Equal(25.50m, (decimal)s["VALOR_SERVICO"]);

            Ver("[página] AddServico_View", "executa AddCommand");
            // Code 12 is already taken, so this save is refused even with a different name.
            Ver("[alerta] Atenção !: Este Serviço já existe", "CODIGO_SERVICO=12", "DESCRICAO=Outro", "VALOR_SERVICO=1", "clica SubmitButton");
            Digitar();
            // After the refusal the list page is current again, not the add page.
            Assert.IsType<Views.Servicos.ListaServicoView>(T.PaginaAtual);

            Digitar("SearchText=polimento");
            Assert.Equal(0, Itens("ServicoListView"));
            // The search ignores case and surrounding spaces: "polimento" finds no row, while "
            // Simples " finds the one service.
            Digitar("SearchText= Simples ");
            Assert.Equal(1, Itens("ServicoListView"));
            Ver("[página] DetalheServicoView", "toca ServicoListView 0");
            Ver("[página] ListaServicoView", "DESCRICAO=Lavagem Completa", "clica Atualizar");
            Assert.Equal("LAVAGEM COMPLETA", (string)Tabela("TAB_SERVICOS").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["DESCRICAO"]);

            Ver("[página] DetalheServicoView", "toca ServicoListView 0");
            // Deleting asks for confirmation first, and the row is gone after "OK".
            Ver("Apaga Serviço ?", "clica Apagar");
            Ver("[página] ListaServicoView", "OK");
            Assert.DoesNotContain(Tabela("TAB_SERVICOS"), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
            /// <summary>
            /// Walk-in clients: document check and formatting, address lookup by postal code,
            /// duplicate refusal, search, picker mode, update and delete.
            /// </summary>
            [Fact]
        public void Clientes_avulsos_inclui_com_cep_procura_escolhe_altera_e_apaga()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.ClientesAvulsos.ListaClienteAvulsoView(0), "ListaClienteAvulsoView");

            Ver("[página] AddClienteAvulsoView", "executa AddCommand");
            Ver("[alerta] Aviso !!: CPF / CNPJ é inválido.", "CPF_CNPJ=123");
            // An invalid document is cleared from the field, not kept.
            Assert.Equal("", Valor("CPF_CNPJ"));
            Digitar("CPF_CNPJ=52998224725");
            // A valid CPF is formatted on entry, while the stored value below keeps only the 11
            // digits.
            Assert.Equal("529.982.247-25", Valor("CPF_CNPJ"));
            // The postal code fills the street on its own, then the app asks for the house number.
            Ver("Informar NÚMERO", "NOME=Maria Souza", "CEP=01310-100");
            Assert.Equal("AVENIDA PAULISTA", Valor("RUA"));
            Ver("Deseja salvar este novo Cliente ?", "NUMERO=1000", "TELEFOME=(11)98765-4321", "clica SubmitButton");
            Ver("[página] ListaClienteAvulsoView", "OK");
            var c = Tabela("TAB_CLIENTES_AVULSOS").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            Assert.Equal("52998224725", (string)c["CPF_CNPJ"]);
            Assert.Equal("MARIA SOUZA", (string)c["NOME"]);
            Assert.Equal("AVENIDA PAULISTA", (string)c["RUA"]);
            Assert.Equal("01310100", (string)c["CEP"]);

            // the same CPF again: already registered, nothing stored
            Ver("[página] AddClienteAvulsoView", "executa AddCommand");
            // The same CPF is refused even with another name, and the table still holds one row.
            Ver("[alerta] Atenção !: Este Cliente já está cadastrado", "CPF_CNPJ=52998224725", "NOME=Outra", "clica SubmitButton");
            Assert.Single(Tabela("TAB_CLIENTES_AVULSOS"), r => (string)r["IDENTIFICADOR"] == cnpj);

            Digitar("SearchText=souza");
            Ver("[página] DetalheClienteAvulsoView", "toca ClienteAvulsoListView 0");
            Ver("[página] ListaClienteAvulsoView", "NOME=Maria Souza Lima", "clica Atualizar");
            Assert.Equal("MARIA SOUZA LIMA", (string)Tabela("TAB_CLIENTES_AVULSOS").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["NOME"]);

            // the picker Entrada opens: the tapped client is handed back and the list closes
            Abrir(() => new Views.ClientesAvulsos.ListaClienteAvulsoView(1), "ListaClienteAvulsoView");
            // Opened with 1, a tap closes the picker and leaves the earlier list on screen.
            Ver("[página] ListaClienteAvulsoView", "toca ClienteAvulsoListView 0");
            string escolhido = null;
            NaTela(() => escolhido = App.CLIENTE_AVULSO_SELECIONADO.CPF_CNPJ);
            Assert.Equal("52998224725", escolhido);

            Ver("[página] DetalheClienteAvulsoView", "toca ClienteAvulsoListView 0");
            Ver("Apaga este Cliente ?", "clica Apagar");
            Ver("[página] ListaClienteAvulsoView", "OK");
            Assert.DoesNotContain(Tabela("TAB_CLIENTES_AVULSOS"), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
            /// <summary>
            /// Agreements: document, name and phone checks, duplicate by name, update and delete.
            /// </summary>
            [Fact]
        public void Convenios_inclui_altera_e_apaga_com_as_regras_de_nome_telefone_e_documento()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Convenios.ListaConvenioView(), "ListaConvenioView");

            Ver("[página] AddConvenioView", "executa AddCommand");
            Ver("[alerta] Aviso !!: CPF / CNPJ é inválido.", "CPF_CNPJ=11111111112");
            int desde = T.Linhas.Count;
            // A valid CNPJ with no name and a short phone produces both messages from a single
            // submit.
            Digitar("CPF_CNPJ=11444777000161", "TELEFONE=119876", "clica SubmitButton");
            T.Esperar("[alerta] Incluir Convênio: Nome não pode ser vazio.", 30, desde);
            T.Esperar("Celular de contato está incompleto.", 30, desde);
            Ver("Deseja salvar este novo Convênio ?", "NOME=Empresa Ação", "TELEFONE=11987654321", "clica SubmitButton");
            Ver("[página] ListaConvenioView", "OK");
            var c = Tabela("TAB_CONVENIO").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            // The name is stored upper-cased without accents, and the 11-digit phone is stored as
            // "(11)98765-4321".
            Assert.Equal(("EMPRESA ACAO", "11444777000161", "(11)98765-4321"), ((string)c["NOME"], (string)c["CPF_CNPJ"], (string)c["TELEFONE"]));
            // the same name again, typed with its accents: already registered
            Ver("[página] AddConvenioView", "executa AddCommand");
            desde = T.Linhas.Count;
            // The CNPJ is different but the name matches once accents are removed, so the save is
            // refused and the list returns.
            Digitar("CPF_CNPJ=11222333000181", "NOME=Empresa Ação", "TELEFONE=11987654321", "clica SubmitButton");
            T.Esperar("[alerta] Atenção !: Este Convênio já está cadastrado", 30, desde);
            T.Esperar("[página] ListaConvenioView", 30, desde);

            Ver("[página] DetalheConvenioView", "toca ConvenioListView 0");
            Ver("[página] ListaConvenioView", "NOME=Empresa Nova", "clica Atualizar");
            Assert.Equal("EMPRESA NOVA", (string)Tabela("TAB_CONVENIO").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["NOME"]);

            Ver("[página] DetalheConvenioView", "toca ConvenioListView 0");
            Ver("Apaga este Convênio ?", "clica Apagar");
            Ver("[página] ListaConvenioView", "OK");
            Assert.DoesNotContain(Tabela("TAB_CONVENIO"), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
            /// <summary>
            /// Cards: code 0 counts as empty, then the card is saved, updated and deleted.
            /// </summary>
            [Fact]
        public void Cartoes_recusa_codigo_zero_inclui_altera_e_apaga()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Cartoes.CartaoList(), "CartaoList");

            Ver("[página] AddCartao", "executa AddCommand");
            Ver("[alerta] Adiciona Cartao: Código não pode ser vazio.", "COD_CARTAO=0", "NOME_CARTAO=Visa Crédito", "clica SubmitButton");
            Ver("Deseja salvar este Cartão ?", "COD_CARTAO=3", "clica SubmitButton");
            Ver("[página] CartaoList", "OK");
            var c = Tabela("TAB_CARTOES").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            // With no acquirer chosen, the card is stored with the default "nao programado".
            Assert.Equal((3, "VISA CREDITO", "nao programado"), ((int)c["COD_CARTAO"], (string)c["NOME_CARTAO"], (string)c["NOME_CREDENCIADORA"]));

            Ver("[página] DetalheCartao", "toca CartaoListView 0");
            Ver("[página] CartaoList", "NOME_CARTAO=Visa Débito", "clica Atualizar");
            Assert.Equal("VISA DEBITO", (string)Tabela("TAB_CARTOES").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["NOME_CARTAO"]);

            Ver("[página] DetalheCartao", "toca CartaoListView 0");
            Ver("Apaga Cartão ?", "clica Apagar");
            Ver("[página] CartaoList", "OK");
            Assert.DoesNotContain(Tabela("TAB_CARTOES"), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
            /// <summary>
            /// Parameter keys that switch each other off, and a save that sets INX to 2.
            /// </summary>
            [Fact]
        public void Parametros_as_chaves_que_se_excluem_e_salvar_marca_como_programados()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Parametros.DetalheParametrosView(0), "DetalheParametrosView");

            // RPS excludes NFS-e (and back), plate excludes sequence, no service control clears "walk-ins only services"
            Digitar("GERA_NFSE=1", "GERA_RPS=1", "ENTRADA_POR_SEQUENCIAL=1", "ENTRADA_POR_PLACA=1", "AVULSOS_SO_SERVICO=1", "CONTROLA_SERVICO=0");
            // Turning GERA_RPS on cleared GERA_NFSE, turning ENTRADA_POR_PLACA on cleared
            // ENTRADA_POR_SEQUENCIAL, and CONTROLA_SERVICO=0 cleared AVULSOS_SO_SERVICO, giving
            // (1, 0, 1, 0, 0).
            Assert.Equal(("1", "0", "1", "0", "0"), (Valor("GERA_RPS"), Valor("GERA_NFSE"), Valor("ENTRADA_POR_PLACA"), Valor("ENTRADA_POR_SEQUENCIAL"), Valor("AVULSOS_SO_SERVICO")));
            Digitar("CONTROLA_SERVICO=1", "IMPRIME_MSG=1");
            // With service control on and no services registered, saving warns first and then
            // returns to the main page, so the wait starts at the alert's index.
            int i = Ver("[alerta] Falta cadastro: Programar os Serviços", "clica AtualizarButton");
            T.Esperar("[página] MainPage", 30, i);

            var p = Tabela("TAB_PARAMETROS").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            // The stored row keeps the chosen keys, and its INX is 2.
            Assert.Equal((2, 1, 0, 1, 0, 1), ((int)p["INX"], (int)p["GERA_RPS"], (int)p["GERA_NFSE"], (int)p["ENTRADA_POR_PLACA"], (int)p["ENTRADA_POR_SEQUENCIAL"], (int)p["CONTROLA_SERVICO"]));
            int inx = 0;
            NaTela(() => inx = App.PARAMETROS.INX);
            // The parameters the app holds in memory show the same INX.
            Assert.Equal(2, inx);
        }
            /// <summary>
            /// Header, notice, footer and RPS messages are stored with their accents removed and
            /// their case kept.
            /// </summary>
            [Fact]
        public void Mensagens_cabecalho_aviso_rodape_e_rps_sao_salvas()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Mensagens.DetalheMensagemView(0), "DetalheMensagemView");

            Ver("[página] MainPage", "MENSAGEM_1=Lava Rápido Ação", "MENSAGEM_AVISO_1=Não nos responsabilizamos", "MENSAGEM_RODAPE=Volte sempre", "MSG_RPS1=Obrigado pela preferência", "clica AtualizarButton");
            var m = Tabela("TAB_MSG").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            Assert.Equal(("Lava Rapido Acao", "Nao nos responsabilizamos", "Volte sempre", "Obrigado pela preferencia"),
                ((string)m["MENSAGEM_1"], (string)m["MENSAGEM_AVISO_1"], (string)m["MENSAGEM_RODAPE"], (string)m["MSG_RPS1"]));
        }

        /// <summary>
        /// Passwords: an empty master password is refused, the programming lock prompts for the
        /// master password, and deleting restores the default master with no prompt.
        /// </summary>
        [Fact]
        public void Senhas_recusa_mestre_vazia_a_trava_da_programacao_pede_a_nova_mestre_e_apagadas_voltam_os_padroes()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Senhas.DetalheSenhaView(0), "DetalheSenhaView");

            Ver("[alerta] Altera Senhas: Senha MESTRE não pode ser vazio.", "SENHA_MESTRE=", "clica AtualizarButton");
            // SENHA_TECLA_PROG=2 is saved along with master 4321 and supervisor 11.
            Ver("[página] MainPage", "SENHA_MESTRE=4321", "SENHA_SUPERVISOR_1=11", "SENHA_TECLA_PROG=2", "clica AtualizarButton");
            var s = Tabela("TAB_SENHAS").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            Assert.Equal(("4321", "11", 2), ((string)s["SENHA_MESTRE"], (string)s["SENHA_SUPERVISOR_1"], (int)s["SENHA_TECLA_PROG"]));

            // the lock now asks for the master password before the settings menu
            Ver("[pergunta] Digite a Senha Mestre", "clica Programacao");
            // The supervisor password 11 does not satisfy the master prompt; only 4321 opens the
            // settings menu.
            Ver("[alerta] Erro !: Senha INVÁLIDA !!!", "11");
            Ver("[pergunta] Digite a Senha Mestre", "clica Programacao");
            Ver("[página] Page_Programacao", "4321");

            // deleted: the app goes back to the defaults the page shows, with no lock on the settings menu
            Ver("[página] MainPage", "volta");
            Abrir(() => new Views.Senhas.DetalheSenhaView(0), "DetalheSenhaView");
            Ver("Apaga Senhas ?", "clica ApagarButton");
            Ver("[página] MainPage", "OK");
            // The row still exists after deletion and holds the default master password.
            Assert.Equal("123456", (string)Tabela("TAB_SENHAS").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["SENHA_MESTRE"]);
            int desde = T.Linhas.Count;
            Ver("[página] Page_Programacao", "clica Programacao");
            // With the defaults back, opening the settings menu asks nothing.
            Assert.DoesNotContain(T.Linhas.Skip(desde), l => l.StartsWith("[pergunta]"));
        }
            /// <summary>
            /// Operators: an empty password is refused, the operator is saved and renamed, logs in
            /// with its own password, and is deleted.
            /// </summary>
            [Fact]
        public void Operadores_recusa_senha_vazia_inclui_altera_entra_pela_senha_e_apaga()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.Oper.OperadorList(), "OperadorList");

            Ver("[página] AddOperador", "executa AddCommand");
            Ver("[alerta] Adiciona Operador: Senha não pode ser vazia.", "CODIGO_OPERADOR=5", "NOME_OPERADOR=João Silveira", "SENHA_OPERADOR=", "clica SubmitButton");
            Ver("Deseja salvar este Operador ?", "SENHA_OPERADOR=777", "clica SubmitButton");
            Ver("[página] OperadorList", "OK");
            var o = Tabela("TAB_OPERADORES").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            // The name is stored upper-cased without accents, and the password is kept as typed.
            Assert.Equal((5, "JOAO SILVEIRA", "777"), ((int)o["CODIGO_OPERADOR"], (string)o["NOME_OPERADOR"], (string)o["SENHA_OPERADOR"]));

            Ver("[página] DetalheOperador", "toca OperadorListView 0");
            Ver("[página] OperadorList", "NOME_OPERADOR=João Souza", "clica Atualizar");
            Assert.Equal("JOAO SOUZA", (string)Tabela("TAB_OPERADORES").Single(r => (string)r["IDENTIFICADOR"] == cnpj)["NOME_OPERADOR"]);

            // back to the login: a wrong password is refused, the operator's own lets in under its name
            Ver("[página] LoginView", "volta", "volta");
            Ver("[alerta] Não foi possível logar", "txtSenha=1", "clica Login");
            Entrar("777");
            string nome = null;
            NaTela(() => nome = App.NOME_OPERADOR);
            // The operator name is cut to its first 8 characters: "JOAO SOUZA" becomes "JOAO SOU".
            Assert.Equal("JOAO SOU", nome);

            Abrir(() => new Views.Oper.OperadorList(), "OperadorList");
            Ver("[página] DetalheOperador", "toca OperadorListView 0");
            Ver("Apaga Operador ?", "clica Apagar");
            Ver("[página] OperadorList", "OK");
            Assert.DoesNotContain(Tabela("TAB_OPERADORES"), r => (string)r["IDENTIFICADOR"] == cnpj);
        }
            /// <summary>
            /// RPS series and sequence: start at "E" and 1, refuse an empty series and a zero
            /// sequence, and store an upper-cased series.
            /// </summary>
            [Fact]
        public void Serie_e_numero_do_rps_recusa_vazio_e_zero_e_grava()
        {
            var cnpj = Registrar();
            Entrar();
            Abrir(() => new Views.RPS.ReprogramarRPSView(), "ReprogramarRPSView");
            Assert.Equal(("E", "1"), (Valor("SERIE_RPS"), Valor("SEQUENCIAL_RPS")));

            Ver("[alerta] Verificar: Informar SÉRIE e SEQUENCIAL", "SerieRPSEntry=", "clica FinalizarButton");
            // A series alone is not enough; sequence 0 is refused like an empty one.
            Ver("[alerta] Verificar: Informar SÉRIE e SEQUENCIAL", "SerieRPSEntry=b", "SequencialRPSEntry=0", "clica FinalizarButton");
            Ver("[página] MainPage", "SequencialRPSEntry=250", "clica FinalizarButton");
            var q = Tabela("TAB_SEQUENCIAL").Single(r => (string)r["IDENTIFICADOR"] == cnpj);
            // The series is saved upper-cased, so "b" becomes "B", and the sequence is 250.
            Assert.Equal(("B", 250), ((string)q["SERIE_RPS"], (int)q["SEQUENCIAL_RPS"]));
        }
    }
}
