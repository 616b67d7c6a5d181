// Stand-in for the app's cloud: the maker's HTTP/JSON backend (service.example, nfse-api.example,
// relatorios-nuvem.example ... in the app's code), the NFS-e gateway, the ConectCar tag gateway
// and the SMTP servers the app mails through. With ALDEVIO_NUVEM set, the app sends every URL's
// path and query here, whatever host it was written for, so one route answers each path.
// Conventions of the app (inventory endpoints.md §0): POST with a JSON body named as Newtonsoft
// writes the app's classes; "not found" is 200 {}; lists are []; Insert answers the stored object
// with a new string Id; Update/Delete answer true/false.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Nuvem
{
    /// <summary>A request as the handlers see it.</summary>
    public sealed class Pedido
    {
        public HttpContext Ctx;
        public Estado E;
        /// <summary>The body as sent (may be the literal 1, null or nothing).</summary>
        public JToken Corpo;
        /// <summary>The body when it is an object; otherwise an empty object.</summary>
        public JObject Obj;
        public string Q(string nome) => Ctx.Request.Query[nome].ToString();
        public string Cabecalho(string nome) => Ctx.Request.Headers[nome].ToString();
        /// <summary>This server's own address, for the links it hands out.</summary>
        public string Base => Ctx.Request.Scheme + "://" + Ctx.Request.Host;
    }

    /// <summary>A reply other than 200 with JSON.</summary>
    public sealed class Resultado
    {
        public int Status = 200;
        public string Tipo = "application/json; charset=utf-8";
        public byte[] Bytes;

        public static Resultado ComJson(int status, JToken corpo) =>
            new Resultado { Status = status, Bytes = Encoding.UTF8.GetBytes(Json.Escrever(corpo)) };
    }

    /// <summary>Everything one running server keeps.</summary>
    public sealed class Estado
    {
        public readonly Banco Banco = new Banco();
        public string Versao = "1.0";
        /// <summary>CEP (8 digits) → address, from Dados/cep.json.</summary>
        public readonly Dictionary<string, JObject> Ceps = new Dictionary<string, JObject>();
        /// <summary>Mails the cloud itself sends (NFS-e PDF to the client, XMLs to the accountant).</summary>
        public readonly List<JObject> EmailsEnviados = new List<JObject>();
        public readonly Gateways Gateways = new Gateways();
    }

    public static class NuvemServidor
    {
        // The tables, keyed as the app keys them.
        public static readonly Tabela OPERADORES = new Tabela("TAB_OPERADORES", Escopo.Loja, "CODIGO_OPERADOR");
        public static readonly Tabela SERVICOS = new Tabela("TAB_SERVICOS", Escopo.Loja, "CODIGO_SERVICO");
        public static readonly Tabela CARTOES = new Tabela("TAB_CARTOES", Escopo.Loja, "COD_CARTAO");
        public static readonly Tabela PARAMETROS = new Tabela("TAB_PARAMETROS", Escopo.Loja) { Unica = true };
        public static readonly Tabela MSG = new Tabela("TAB_MSG", Escopo.Loja) { Unica = true };
        public static readonly Tabela SENHAS = new Tabela("TAB_SENHAS", Escopo.Loja) { Unica = true };
        public static readonly Tabela EXTRAS = new Tabela("TAB_EXTRAS", Escopo.Loja) { Unica = true };
        public static readonly Tabela SEQUENCIAL = new Tabela("TAB_SEQUENCIAL", Escopo.Loja) { Unica = true };
        public static readonly Tabela CLIENTE_RPS = new Tabela("TAB_CLIENTE_RPS", Escopo.Loja) { Unica = true };
        public static readonly Tabela CONECTCAR = new Tabela("TAB_CONECTCAR", Escopo.Loja) { Unica = true };
        public static readonly Tabela CONVENIO = new Tabela("TAB_CONVENIO", Escopo.Loja, "CPF_CNPJ");
        public static readonly Tabela CONVENIO_DEBITOS = new Tabela("TAB_CONVENIO_DEBITOS", Escopo.Loja);
        public static readonly Tabela CONVENIO_PAGO = new Tabela("TAB_CONVENIO_PAGO", Escopo.Loja);
        public static readonly Tabela ENTRADA = new Tabela("TAB_ENTRADA", Escopo.Loja);
        public static readonly Tabela ENTRADA_SERVICOS = new Tabela("TAB_ENTRADA_SERVICOS", Escopo.Loja);
        public static readonly Tabela CAIXA = new Tabela("TAB_CAIXA", Escopo.Loja);
        public static readonly Tabela SERVICOS_VENDIDOS = new Tabela("TAB_SERVICOS_VENDIDOS", Escopo.Loja);
        public static readonly Tabela OCORRENCIAS = new Tabela("TAB_OCORRENCIAS", Escopo.Loja);
        public static readonly Tabela RPS = new Tabela("TAB_RPS", Escopo.Loja);
        public static readonly Tabela CLIENTES_AVULSOS = new Tabela("TAB_CLIENTES_AVULSOS", Escopo.Dono, "CPF_CNPJ");
        public static readonly Tabela AUTORIZADO = new Tabela("TAB_AUTORIZADO", Escopo.Global, "SERIAL_APARELHO");
        public static readonly Tabela REVENDA = new Tabela("TAB_REVENDA", Escopo.Global, "CPF_CNPJ") { CampoId = "ID" };
        public static readonly Tabela LOGIN = new Tabela("TAB_LOGIN", Escopo.Global, "email");
        public static readonly Tabela CNPJ_AUTORIZADOS = new Tabela("TAB_CNPJ_AUTORIZADOS", Escopo.Global);
        public static readonly Tabela IBGE = new Tabela("TAB_IBGE", Escopo.Global);
        public static readonly Tabela PRECOS = new Tabela("TAB_PRECOS", Escopo.Global, "APLICATIVO");

        /// <summary>Every table that belongs to a store or an owner (what the wipe-outs delete).</summary>
        public static readonly Tabela[] DoCliente =
        {
            OPERADORES, SERVICOS, CARTOES, PARAMETROS, MSG, SENHAS, EXTRAS, SEQUENCIAL, CLIENTE_RPS, CONECTCAR,
            CONVENIO, CONVENIO_DEBITOS, CONVENIO_PAGO, ENTRADA, ENTRADA_SERVICOS, CAIXA, SERVICOS_VENDIDOS,
            OCORRENCIAS, RPS, CLIENTES_AVULSOS
        };

        static readonly string[] Verbos = { "GET", "POST", "PUT" };

        /// <summary>Builds the server with all its routes (Program.cs runs it; tests start it in-process).</summary>
        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var estado = new Estado();
            estado.Versao = builder.Configuration["ALDEVIO_VERSAO"] ?? "1.0";
            CarregaReferencias(estado);

            var porta = int.TryParse(builder.Configuration["ALDEVIO_SMTP_PORT"], out var p) ? p : 2525;
            var smtp = new SmtpSubstituto(porta);
            builder.Services.AddSingleton(estado);
            builder.Services.AddSingleton(smtp);
            builder.Services.AddHostedService(sp => sp.GetRequiredService<SmtpSubstituto>());

            var app = builder.Build();

            // The app writes one ConectCar URL with a double slash (".../v1//pagamentosPorPlaca").
            app.Use(async (ctx, proximo) =>
            {
                var caminho = ctx.Request.Path.Value ?? "";
                while (caminho.Contains("//")) caminho = caminho.Replace("//", "/");
                ctx.Request.Path = caminho;
                await proximo(ctx);
            });
            app.UseRouting();

            MapeiaRotas(app, estado, smtp);
            return app;
        }

        static void CarregaReferencias(Estado e)
        {
            string pasta = Path.Combine(AppContext.BaseDirectory, "Dados");
            foreach (JObject c in (JArray)Json.Ler(File.ReadAllText(Path.Combine(pasta, "cep.json"))))
            {
                var cep = Json.Digitos(Json.S(c, "CEP"));
                c.Remove("CEP");
                e.Ceps[cep] = c;
            }
            foreach (JObject m in (JArray)Json.Ler(File.ReadAllText(Path.Combine(pasta, "ibge.json"))))
            {
                m["Id"] = Banco.NovoId();
                e.Banco.Linhas(IBGE.Nome).Add(m);
            }
            foreach (JObject pr in (JArray)Json.Ler(File.ReadAllText(Path.Combine(pasta, "precos.json"))))
            {
                pr["Id"] = Banco.NovoId();
                e.Banco.Linhas(PRECOS.Nome).Add(pr);
            }
        }

        static async Task Responder(HttpContext ctx, Estado e, Func<Pedido, object> f)
        {
            string texto;
            using (var leitor = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            {
                texto = await leitor.ReadToEndAsync();
            }
            JToken corpo;
            try
            {
                corpo = Json.Ler(texto);
            }
            catch (Exception ex)
            {
                await Escreve(ctx, Resultado.ComJson(400, new JObject { ["error"] = new JObject { ["message"] = "JSON inválido: " + ex.Message } }));
                return;
            }
            var pedido = new Pedido { Ctx = ctx, E = e, Corpo = corpo, Obj = corpo as JObject ?? new JObject() };
            object r;
            lock (e.Banco.Trava)
            {
                r = f(pedido);
            }
            if (r is Resultado res)
            {
                await Escreve(ctx, res);
                return;
            }
            JToken saida = r is JToken t ? t : new JValue(r);
            await Escreve(ctx, new Resultado { Bytes = Encoding.UTF8.GetBytes(Json.Escrever(saida)) });
        }

        static async Task Escreve(HttpContext ctx, Resultado r)
        {
            ctx.Response.StatusCode = r.Status;
            ctx.Response.ContentType = r.Tipo;
            await ctx.Response.Body.WriteAsync(r.Bytes ?? new byte[0]);
        }

        /// <summary>The row, or {} when there is none (the app tests a field, never for null).</summary>
        static JObject Um(JObject linha) => linha == null ? new JObject() : (JObject)linha.DeepClone();

        /// <summary>A licence row as every answer gives it: never active.</summary>
        static JObject Recusa(JObject linha)
        {
            if (linha == null) return new JObject();
            var c = (JObject)linha.DeepClone();
            c["ATIVO"] = false;
            return c;
        }

        static bool MesmoDocumento(string a, string b)
        {
            var da = Json.Digitos(a);
            return da != "" && da == Json.Digitos(b);
        }

        static void MapeiaRotas(WebApplication app, Estado e, SmtpSubstituto smtp)
        {
            var b = e.Banco;
            void R(string caminho, Func<Pedido, object> f) =>
                app.MapMethods("/" + caminho, Verbos, ctx => Responder(ctx, e, f));

            // §1 update gate, version, prices, time
            R("Get", p => new JObject { ["erro"] = "lordafen", ["ATUALIZAR_INFSE"] = 0 });
            // The version is fixed when the server is built, from ALDEVIO_VERSAO or else "1.0",
            // and never changes while it runs; nothing in the request affects it.
            R("GetVersoes", p => new JObject { ["VERSAO_INFSE"] = e.Versao });
            R("PegaHoraLocal", p => Json.Agora());
            R("GetPrecos", p => Um(b.Linhas(PRECOS.Nome).FirstOrDefault(l =>
                string.Equals(Json.S(l, "APLICATIVO"), p.Q("APLICATIVO"), StringComparison.OrdinalIgnoreCase))));

            // §2 licence: keeps the device records, but every answer says ATIVO = false
            R("GetAutorizado", p =>
            {
                var serial = Json.S(p.Obj, "SERIAL_APARELHO");
                var linhas = b.Linhas(AUTORIZADO.Nome);
                var achado = serial == "" ? null : linhas.FirstOrDefault(l => Json.S(l, "SERIAL_APARELHO") == serial);
                if (achado == null && serial != "" && Json.Digitos(serial) == Json.Digitos(Json.S(p.Obj, "CPF_CNPJ")))
                {
                    // nfse-server.example/GetAutorizado sends the CNPJ as the serial.
                    achado = linhas.FirstOrDefault(l => MesmoDocumento(Json.S(l, "CPF_CNPJ"), serial));
                }
                return Recusa(achado);
            });
            R("InsertAutorizado", p =>
            {
                var serial = Json.S(p.Obj, "SERIAL_APARELHO");
                var existente = serial == "" ? null : b.Linhas(AUTORIZADO.Nome).FirstOrDefault(l => Json.S(l, "SERIAL_APARELHO") == serial);
                if (existente != null) return Recusa(existente);
                // Even the stored row gets ATIVO = false, and an existing serial is answered
                // unchanged, so the rest of that body is ignored; a device can never become active
                // in this stub.
                p.Obj["ATIVO"] = false;
                return Recusa(b.Inserir(AUTORIZADO, p.Obj));
            });
            R("UpdateAutorizado", p =>
            {
                var alvo = b.Alvo(AUTORIZADO, p.Obj);
                if (alvo == null) return new JObject();
                p.Obj["ATIVO"] = false;
                // An update never moves the validity later than the stored one.
                var guardada = Json.Data(alvo, "DATA_VALIDADE");
                var enviada = Json.Data(p.Obj, "DATA_VALIDADE");
                // Example: with a stored DATA_VALIDADE of March and an update that sends June or
                // no date, the stored row keeps March; an update that sends January lowers it to
                // January.
                if (guardada != null && (enviada == null || enviada > guardada)) p.Obj["DATA_VALIDADE"] = guardada.Value;
                return Recusa(b.Atualizar(AUTORIZADO, p.Obj));
            });
            R("DeleteAutorizado", p => b.Apagar(AUTORIZADO, p.Obj));
            R("ExcluirAutorizado", p =>
            {
                var alvo = b.Alvo(AUTORIZADO, p.Obj);
                if (alvo != null) b.Linhas(AUTORIZADO.Nome).Remove(alvo);
                return Recusa(alvo);
            });
            R("GetFiliais", p => new JArray(b.Linhas(AUTORIZADO.Nome)
                .Where(l => MesmoDocumento(Json.S(l, "CPF_CNPJ"), Json.S(p.Obj, "CPF_CNPJ"))).Select(Recusa)));
            R("GetClientesRevenda", p => new JArray(b.Linhas(AUTORIZADO.Nome)
                .Where(l => MesmoDocumento(Json.S(l, "DESBLOQUEADO_PELO_CNPJ"), Json.S(p.Obj, "DESBLOQUEADO_PELO_CNPJ"))).Select(Recusa)));
            R("UpdateMensagemLordafenAutorizado", p =>
            {
                var alvo = b.Alvo(AUTORIZADO, p.Obj);
                if (alvo == null) return new JObject();
                // Only MENSAGEM_LORDAFEN is written, straight into the stored row; the other
                // fields of the body are ignored, and the stored ATIVO stays as it was.
                alvo["MENSAGEM_LORDAFEN"] = Json.S(p.Obj, "MENSAGEM_LORDAFEN");
                return Recusa(alvo);
            });

            // §3 resellers (identity "ID")
            R("GetAllRevenda", p => Json.Lista(b.Linhas(REVENDA.Nome)));
            R("GetRevendaByCNPJ", p => Um(b.Linhas(REVENDA.Nome).FirstOrDefault(l => MesmoDocumento(Json.S(l, "CPF_CNPJ"), p.Q("CNPJ")))));
            R("GetRevenda", p => Um(b.Linhas(REVENDA.Nome).FirstOrDefault(l =>
                string.Equals(Json.S(l, "NOME").Trim(), p.Q("NOME_REVENDA").Trim(), StringComparison.OrdinalIgnoreCase))));
            R("IncluirRevenda", p => b.Inserir(REVENDA, p.Obj) != null);
            R("UpdateRevenda", p => b.Atualizar(REVENDA, p.Obj) != null);
            R("DeleteRevenda", p => b.Apagar(REVENDA, p.Obj));

            // §4 website logins (found by email) and authorised CNPJs (their Id is the login's Id)
            R("LoginExiste", p => Um(b.Linhas(LOGIN.Nome).FirstOrDefault(l =>
                Json.S(p.Obj, "email") != "" && string.Equals(Json.S(l, "email").Trim(), Json.S(p.Obj, "email").Trim(), StringComparison.OrdinalIgnoreCase))));
            R("InsertLogin", p => b.Inserir(LOGIN, p.Obj));
            R("UpdateLogin", p => b.Atualizar(LOGIN, p.Obj) != null);
            R("ExisteCnpjAutorizados", p => b.Linhas(CNPJ_AUTORIZADOS.Nome).Any(l =>
                Json.S(l, "Id") == Json.S(p.Obj, "Id") && MesmoDocumento(Json.S(l, "cnpj_autorizado"), Json.S(p.Obj, "cnpj_autorizado"))
                && Json.S(l, "app_qual_aplicativo") == Json.S(p.Obj, "app_qual_aplicativo")));
            R("InsertCnpjAutorizados", p =>
            {
                var linha = (JObject)p.Obj.DeepClone();
                b.Linhas(CNPJ_AUTORIZADOS.Nome).Add(linha);
                return linha.DeepClone();
            });

            // §5 store master data
            R("GetAllOperador", p => Json.Lista(b.DoEscopo(OPERADORES, p.Obj)));
            R("GetOperadorPelaSenha", p => Json.S(p.Obj, "SENHA_OPERADOR") == "" ? new JObject() : Um(b.Achar(OPERADORES, p.Obj, "SENHA_OPERADOR")));
            R("GetOperador", p => Um(b.Achar(OPERADORES, p.Obj, "CODIGO_OPERADOR")));
            Crud(R, b, OPERADORES, "Operador");
            R("GetAllServico", p => Json.Lista(b.DoEscopo(SERVICOS, p.Obj)));
            R("GetServico", p => Um(b.Achar(SERVICOS, p.Obj, "CODIGO_SERVICO")));
            Crud(R, b, SERVICOS, "Servico");
            R("GetAllCartao", p => Json.Lista(b.DoEscopo(CARTOES, p.Obj)));
            R("GetCartao", p => Um(b.Achar(CARTOES, p.Obj, "COD_CARTAO")));
            Crud(R, b, CARTOES, "Cartao");
            R("GetAllParametro", p => Um(b.Achar(PARAMETROS, p.Obj)));
            Crud(R, b, PARAMETROS, "Parametro");
            R("GetAllMensagem", p => Um(b.Achar(MSG, p.Obj)));
            Crud(R, b, MSG, "Mensagem");
            R("GetAllSenha", p => Um(b.Achar(SENHAS, p.Obj)));
            Crud(R, b, SENHAS, "Senha");
            R("GetAllExtra", p => Um(b.Achar(EXTRAS, p.Obj)));
            Crud(R, b, EXTRAS, "Extra");
            R("GetAllSequencial", p => Um(b.Achar(SEQUENCIAL, p.Obj)));
            R("InsertSequencial", p => b.Inserir(SEQUENCIAL, p.Obj));
            R("UpdateSequencial", p => b.Atualizar(SEQUENCIAL, p.Obj) != null);

            // §6 agreements, their debts and payments
            R("GetAllConvenio", p => Json.Lista(b.DoEscopo(CONVENIO, p.Obj)));
            R("GetConvenioCPF", p => Um(b.Achar(CONVENIO, p.Obj, "CPF_CNPJ")));
            R("GetConvenio", p => Um(b.Achar(CONVENIO, p.Obj, "NOME")));
            Crud(R, b, CONVENIO, "Convenio");
            R("InsertConvenioDebito", p => b.Inserir(CONVENIO_DEBITOS, p.Obj));
            R("DeleteAllConvenioDebito", p =>
            {
                b.Remover(CONVENIO_DEBITOS.Nome, l => Banco.NoEscopo(CONVENIO_DEBITOS, l, p.Obj) && Json.Igual(l["CPF_CNPJ_CODIGO_CONV"], p.Obj["CPF_CNPJ_CODIGO_CONV"]));
                return true;
            });
            R("ZeraAllConvenioDebito", p =>
            {
                b.Remover(CONVENIO_DEBITOS.Nome, l => Banco.NoEscopo(CONVENIO_DEBITOS, l, p.Obj));
                return true;
            });
            R("GetAllConvenioDebitoCPFCNPJ", p => Json.Lista(b.DoEscopo(CONVENIO_DEBITOS, p.Obj)
                .Where(l => Json.Igual(l["CPF_CNPJ_CODIGO_CONV"], p.Obj["CPF_CNPJ"])).OrderBy(l => Json.Data(l, "DATA_HORA"))));
            // invoice-api.example and relatorios-nuvem.example (COD 52): every debt, the dates are not a filter.
            R("GetAllConvenioDebito", p => Json.Lista(b.DoEscopo(CONVENIO_DEBITOS, p.Obj).OrderBy(l => Json.Data(l, "DATA_HORA"))));
            R("InsertConvenioPago", p => b.Inserir(CONVENIO_PAGO, p.Obj));
            // relatorios-nuvem.example (COD 47) sends a report request with dates; invoice-api.example does not.
            R("GetAllConvenioPago", p =>
            {
                var linhas = b.DoEscopo(CONVENIO_PAGO, p.Obj);
                if (p.Obj["DATA_INICIO"] != null) linhas = Calculos.NoPeriodo(linhas, p.Obj, "DATA_PAGAMENTO");
                return Json.Lista(linhas.OrderBy(l => Json.Data(l, "DATA_PAGAMENTO")));
            });
            R("DeleteAllConvenioPago", p =>
            {
                var doc = Json.S(p.Obj, "CPF_CNPJ_CONVENIO");
                b.Remover(CONVENIO_PAGO.Nome, l => Banco.NoEscopo(CONVENIO_PAGO, l, p.Obj) && (doc == "" || Json.S(l, "CPF_CNPJ_CONVENIO") == doc));
                return true;
            });

            // §7 open tickets and their services
            R("GetAllEntrada", p => Json.Lista(Entradas(b, p)));
            R("GetAllEntradaPaginada", p =>
            {
                var lista = Entradas(b, p).Skip(Math.Max(0, Json.I(p.Obj, "SQL_OFFSET")));
                var fetch = Json.I(p.Obj, "SQL_FETCH");
                return Json.Lista(fetch > 0 ? lista.Take(fetch) : lista);
            });
            R("GetCountAllEntrada", p => b.DoEscopo(ENTRADA, p.Obj).Count);
            R("GetEntrada", p => Um(b.Linhas(ENTRADA.Nome).FirstOrDefault(l => p.Q("ID") != "" && Json.S(l, "Id") == p.Q("ID"))));
            R("GetEntradaCPFCNPJCLIENTE", p =>
            {
                var doc = Json.Digitos(Json.S(p.Obj, "CPF_CNPJ_CLIENTE"));
                return doc == "" ? new JObject() : Um(b.DoEscopo(ENTRADA, p.Obj).FirstOrDefault(l => Json.Digitos(Json.S(l, "CPF_CNPJ_CLIENTE")) == doc));
            });
            R("GetEntradaPlacaSequencial", p => Um(b.Achar(ENTRADA, p.Obj, "PLACA", "SEQUENCIAL_ENTRADA")));
            R("InsertEntrada", p => b.Inserir(ENTRADA, p.Obj));
            R("DeleteEntrada", p => b.Apagar(ENTRADA, p.Obj));
            R("Pega_Qtos_Carros_Mensalista_Estacionados", p => b.DoEscopo(ENTRADA, p.Obj)
                .Count(l => MesmoDocumento(Json.S(l, "CPF_CNPJ_MENSALISTA"), Json.S(p.Obj, "CPF_CNPJ"))));
            R("VerificaEstacionado", p => p.Q("PLACA").Trim() != "" && b.Linhas(ENTRADA.Nome)
                .Any(l => string.Equals(Json.S(l, "PLACA").Trim(), p.Q("PLACA").Trim(), StringComparison.OrdinalIgnoreCase)));
            R("PegaQteCarrosNaSala", p => b.DoEscopo(ENTRADA, p.Obj).Count(l => Json.Igual(l["COD_SALA"], p.Obj["COD_SALA"])));
            R("GetEntradaServico", p => Json.Lista(b.Linhas(ENTRADA_SERVICOS.Nome)
                .Where(l => p.Q("Id") != "" && Json.S(l, "ID_TAB_ENTRADA") == p.Q("Id"))));
            R("InsertEntradaServico", p => b.Inserir(ENTRADA_SERVICOS, p.Obj));
            R("DeleteEntradaServico", p => b.Apagar(ENTRADA_SERVICOS, p.Obj));

            // §8 movements
            R("InsertCaixa", p => b.Inserir(CAIXA, p.Obj));
            R("DeleteAllCaixa", p => { b.Remover(CAIXA.Nome, l => Banco.NoEscopo(CAIXA, l, p.Obj)); return true; });
            // The balance is worked out from the stored movements by Calculos.SaldoCaixa rather
            // than kept as a running total, so it reflects exactly the CAIXA rows that are present
            // in this store.
            R("SaldoCaixa", p => Calculos.SaldoCaixa(b, p.Obj));
            R("InsertServicoVendido", p => b.Inserir(SERVICOS_VENDIDOS, p.Obj));
            R("DeleteAllServicoVendido", p => { b.Remover(SERVICOS_VENDIDOS.Nome, l => Banco.NoEscopo(SERVICOS_VENDIDOS, l, p.Obj)); return true; });
            // The store's counters row of the day: the one not yet closed (RZ = 0).
            R("GetOcorrencia", p => Um(b.DoEscopo(OCORRENCIAS, p.Obj).LastOrDefault(l => Json.I(l, "RZ") == 0)));
            R("InsertOcorrencia", p => b.Inserir(OCORRENCIAS, p.Obj));
            // The app's counters row has no Id: the row it updates is the store's open one, as GetOcorrencia answers it.
            R("UpdateOcorrencia", p =>
            {
                var aberta = b.DoEscopo(OCORRENCIAS, p.Obj).LastOrDefault(l => Json.I(l, "RZ") == 0);
                if (aberta != null && Json.S(p.Obj, "Id") == "") p.Obj["Id"] = aberta["Id"];
                return (JToken)b.Atualizar(OCORRENCIAS, p.Obj) ?? p.Obj;
            });
            R("DeleteAllOcorrencia", p => { b.Remover(OCORRENCIAS.Nome, l => Banco.NoEscopo(OCORRENCIAS, l, p.Obj)); return true; });
            R("InsertRPS", p => b.Inserir(RPS, p.Obj));
            R("GET_COUNT_RPS", p => Json.Lista(b.DoEscopo(RPS, p.Obj)
                .Where(l => Json.I(l, "GERADO") == 0 && Json.S(l, "RPS_NFSE") == "RPS").OrderBy(l => Json.Data(l, "DATA_RPS"))));
            R("RecuperaRPS", p =>
            {
                // Only the GERADO flag of the RPS rows in the period is reset to 0, so
                // GET_COUNT_RPS lists them again; nothing else about these rows is changed.
                foreach (var l in Calculos.NoPeriodo(b.DoEscopo(RPS, p.Obj), p.Obj, "DATA_RPS")) l["GERADO"] = 0;
                return true;
            });

            // §9 the store's NFS-e company record and the owner's walk-in customers
            R("GetClienteRPS", p => Um(b.Achar(CLIENTE_RPS, p.Obj)));
            R("GetEmailClienteRPS", p => Um(b.Linhas(CLIENTE_RPS.Nome)
                .Where(l => MesmoDocumento(Json.S(l, "IDENTIFICADOR"), p.Q("CNPJ"))).OrderBy(l => Json.I(l, "NUMERO_LOJA")).FirstOrDefault()));
            Crud(R, b, CLIENTE_RPS, "ClienteRPS");
            R("GetAllClienteAvulso", p => Json.Lista(b.DoEscopo(CLIENTES_AVULSOS, p.Obj)));
            R("GetClienteAvulso", p =>
            {
                var doc = Json.Digitos(Json.S(p.Obj, "CPF_CNPJ"));
                return doc == "" ? new JObject() : Um(b.DoEscopo(CLIENTES_AVULSOS, p.Obj).FirstOrDefault(l => Json.Digitos(Json.S(l, "CPF_CNPJ")) == doc));
            });
            Crud(R, b, CLIENTES_AVULSOS, "ClienteAvulso");

            // §10 IBGE codes and CEPs (reference data in Dados/)
            R("ProcuraCodigoIbge", p => Um(b.Linhas(IBGE.Nome).FirstOrDefault(l =>
                Json.SemAcento(Json.S(l, "CIDADE")) == Json.SemAcento(Json.S(p.Obj, "CIDADE")) && Json.SemAcento(Json.S(l, "UF")) == Json.SemAcento(Json.S(p.Obj, "UF")))));
            R("GetIbge", p => Um(b.Linhas(IBGE.Nome).FirstOrDefault(l =>
                Json.I(p.Obj, "CODIGO") != 0 ? Json.I(l, "CODIGO") == Json.I(p.Obj, "CODIGO")
                : Json.S(p.Obj, "CIDADE") != "" ? Json.SemAcento(Json.S(l, "CIDADE")) == Json.SemAcento(Json.S(p.Obj, "CIDADE")) && Json.SemAcento(Json.S(l, "UF")) == Json.SemAcento(Json.S(p.Obj, "UF"))
                : Json.S(p.Obj, "Id") != "" && Json.S(l, "Id") == Json.S(p.Obj, "Id"))));
            R("InsertIbge", p => b.Inserir(IBGE, p.Obj));
            // Wipes the codes this store inserted; the shipped reference table stays.
            R("DeleteAllIbge", p =>
            {
                b.Remover(IBGE.Nome, l => Json.S(l, "IDENTIFICADOR") != "" && Json.Igual(l["IDENTIFICADOR"], p.Obj["IDENTIFICADOR"]) && Json.Igual(l["NUMERO_LOJA"], p.Obj["NUMERO_LOJA"]));
                return true;
            });
            R("GetCEP", p => Um(e.Ceps.TryGetValue(Json.Digitos(p.Q("CEP")), out var c) ? c : null));

            // §11 reports, §12 housekeeping (computed from the stored movements)
            R("ListaCaixa", p => Calculos.ListaCaixa(b, p.Obj));
            R("SETA_RZ", p => Calculos.SetaRz(b, p.Obj));
            R("ListaOperadorv2", p => Calculos.ListaOperador(b, p.Obj));
            R("ListaServico_Vendido", p => Calculos.ListaServicoVendido(b, p.Obj));
            R("ListaRPS", p => Json.Lista(Calculos.Movimentos(b, RPS, p.Obj, "DATA_RPS")));
            R("ListaFatCartao", p => Calculos.Faturamento(b, p.Obj, "CARTAO", "NOME_CARTAO"));
            R("ListaFatConvenio", p => Calculos.Faturamento(b, p.Obj, "CONVENIO", "NOME_CONVENIO"));
            R("ListaOcorrenciav2", p => Calculos.ListaOcorrencias(b, p.Obj));
            R("APAGA_DEBITOS_CONVENIOS", p =>
            {
                b.Remover(CONVENIO_DEBITOS.Nome, l => Banco.NoEscopo(CONVENIO_DEBITOS, l, p.Obj));
                return new JArray();
            });
            R("ZERA_MOV_MAIS_6_MESES", p => Calculos.ZeraMaisDe6Meses(b, p.Obj));
            R("APAGA_MOVIMENTOS", p => Calculos.ApagaMovimentos(b, p.Obj));
            R("APAGA_TUDO", p => Calculos.ApagaTudo(b, p.Obj));

            // §13 ConectCar settings, photo service, mails the cloud sends
            R("GetConectCar", p => Um(b.Achar(CONECTCAR, p.Obj)));
            Crud(R, b, CONECTCAR, "ConectCar");
            // The photo service turns a JPEG into printer raster and reads the plate (an engine this
            // stand-in does not have): it says so, and the app ignores a failed status.
            R("api/Foto", p => Resultado.ComJson(501, new JObject { ["erro"] = "Reconhecimento de imagem não disponível nesta nuvem substituta" }));
            R("ENVIAR_PDF_EMAIL", p =>
            {
                // In this stub nothing is mailed: the request is only appended to EmailsEnviados,
                // and "_teste/emails" reads it back from there.
                if (Json.S(p.Obj, "EMAIL_CLIENTE") == "" || Json.S(p.Obj, "LINK_PDF") == "") return "Email ou PDF não informado";
                e.EmailsEnviados.Add(new JObject
                {
                    ["tipo"] = "PDF", ["para"] = Json.S(p.Obj, "EMAIL_CLIENTE"), ["de"] = Json.S(p.Obj, "NOME_FANTASIA"),
                    ["IDENTIFICADOR"] = Json.S(p.Obj, "IDENTIFICADOR"), ["links"] = new JArray(Json.S(p.Obj, "LINK_PDF")), ["data"] = Json.Agora()
                });
                return "ok";
            });
            R("ENVIAR_XML_EMAIL", p =>
            {
                var links = Calculos.NoPeriodo(b.DoEscopo(RPS, p.Obj), p.Obj, "DATA_RPS").Select(l => Json.S(l, "LINK_XML")).Where(x => x != "").ToList();
                // As with the PDF mail, no mail leaves this server; the XML links of the period's
                // RPS rows are only recorded in EmailsEnviados, and "sem" is answered when there
                // are none.
                if (links.Count == 0) return "sem";
                e.EmailsEnviados.Add(new JObject
                {
                    ["tipo"] = "XML", ["para"] = Json.S(p.Obj, "EMAIL_CONTADOR"), ["de"] = Json.S(p.Obj, "NOME_FANTASIA"),
                    ["IDENTIFICADOR"] = Json.S(p.Obj, "IDENTIFICADOR"), ["links"] = new JArray(links), ["data"] = Json.Agora()
                });
                return "ok";
            });

            // §14 outside gateways (OrendaPay.cs: the subscription payments)
            e.Gateways.Mapeia(R);
            OrendaPay.Mapear(app);

            // Test-only paths (nothing in the app calls them).
            R("_smtp/mensagens", p => new JArray(smtp.Mensagens().Select(m => new JObject
            {
                ["from"] = m.De, ["to"] = new JArray(m.Para), ["subject"] = m.Assunto, ["body"] = m.Corpo, ["autenticado"] = m.Usuario, ["tls"] = m.Tls
            })));
            R("_smtp/certificado", p => new JObject { ["thumbprint"] = smtp.Certificado.Thumbprint, ["porta"] = smtp.Porta });
            R("_teste/emails", p => Json.Lista(e.EmailsEnviados));
            R("_teste/tabela/{nome}", p => Json.Lista(b.Linhas(p.Ctx.Request.RouteValues["nome"]?.ToString() ?? "")));
        }

        /// <summary>Insert/Update/Delete of a table the generic way.</summary>
        static void Crud(Action<string, Func<Pedido, object>> R, Banco b, Tabela t, string sufixo)
        {
            R("Insert" + sufixo, p => b.Inserir(t, p.Obj));
            R("Update" + sufixo, p => b.Atualizar(t, p.Obj) != null);
            R("Delete" + sufixo, p => b.Apagar(t, p.Obj));
        }

        /// <summary>Open tickets of the store: by plate when ORDENAR_PLACA = 1, else by sequence.</summary>
        static IEnumerable<JObject> Entradas(Banco b, Pedido p)
        {
            var lista = b.DoEscopo(ENTRADA, p.Obj);
            return Json.I(p.Obj, "ORDENAR_PLACA") == 1
                ? lista.OrderBy(l => Json.S(l, "PLACA"), StringComparer.Ordinal)
                : lista.OrderBy(l => Json.D(l, "SEQUENCIAL_ENTRADA"));
        }
    }
}
