// Stand-in for the app's cloud: the two outside gateways the app talks to.
// - The NFS-e gateway (TecnoSpeed PlugNotas in the app): POST /nfse issues a numbered note per
//   document sent, GET /nfse/{id} answers the note, and the note's PDF and XML are served here.
// - The ConectCar toll-tag gateway (billing): it answers "not authorised" unless a test has called
//   POST /_teste/conectcar/autorizar first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Nuvem
{
    public sealed class Gateways
    {
        // ---------- NFS-e ----------
        readonly List<JObject> _notas = new List<JObject>();
        readonly Dictionary<string, int> _ultimoNumero = new Dictionary<string, int>();
        int _ultimoLote;

        // ---------- ConectCar ----------
        /// <summary>Gateway users a test has authorised ("*" = any).</summary>
        readonly HashSet<string> _autorizados = new HashSet<string>();
        readonly List<JObject> _transacoes = new List<JObject>();

        static readonly string[] BasesConectCar = { "autorizador/estacionamento/api/v1", "estacionamento/api/v1" };

        public void Mapeia(Action<string, Func<Pedido, object>> R)
        {
            R("nfse", p => p.Ctx.Request.Method == "POST" ? Emitir(p) : Erro(405, "Use POST para emitir"));
            R("nfse/{id}", p => Consultar(p, (string)p.Ctx.Request.RouteValues["id"]));
            R("nfse/pdf/{id}", p => Pdf((string)p.Ctx.Request.RouteValues["id"]));
            R("nfse/xml/{id}", p => Xml((string)p.Ctx.Request.RouteValues["id"]));

            foreach (var b in BasesConectCar)
            {
                R(b + "/clientes", p => ConectCar(p, () => new JObject
                {
                    ["Sucesso"] = true, ["Notificacoes"] = new JArray(), ["Placa"] = p.Q("Placa"), ["Identificador"] = p.Q("identificador")
                }));
                R(b + "/pagamentosPorPlaca/solicitarAutorizacao", p => ConectCar(p, () =>
                {
                    var codigo = (Math.Abs((long)Guid.NewGuid().GetHashCode()) % 900000000000L + 100000000000L).ToString(CultureInfo.InvariantCulture);
                    var t = (JObject)p.Obj.DeepClone();
                    t["CodigoAutorizacao"] = codigo;
                    t["Capturada"] = false;
                    _transacoes.Add(t);
                    return new JObject { ["Sucesso"] = true, ["Notificacoes"] = new JArray(), ["CodigoAutorizacao"] = codigo };
                }));
                R(b + "/pagamentosPorPlaca/{codigo}/Capturar", p => ConectCar(p, () =>
                {
                    var codigo = (string)p.Ctx.Request.RouteValues["codigo"];
                    var t = _transacoes.FirstOrDefault(x => Json.S(x, "CodigoAutorizacao") == codigo
                        && string.Equals(Json.S(x, "PLACA"), Json.S(p.Obj, "Placa"), StringComparison.OrdinalIgnoreCase)
                        && Json.S(x, "Ticket") == Json.S(p.Obj, "Ticket"));
                    if (t == null) return Negado("Autorização não encontrada");
                    t["Capturada"] = true;
                    t["DataCaptura"] = Json.Agora();
                    return new JObject { ["Sucesso"] = true, ["Notificacoes"] = new JArray(), ["CodigoAutorizacao"] = codigo };
                }));
                R(b + "/pagamentosPorPlaca", p => ConectCar(p, () =>
                {
                    DateTime.TryParseExact(p.Q("data"), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dia);
                    return new JObject
                    {
                        ["Sucesso"] = true, ["Notificacoes"] = new JArray(),
                        ["Transacoes"] = Json.Lista(_transacoes.Where(x => (bool)x["Capturada"] && Json.S(x, "Identificador") == p.Q("Identificador")
                            && Json.Data(x, "DataCaptura")?.Date == dia.Date))
                    };
                }));
            }

            // Test-only: authorise a gateway user (body {"Usuario": "..."}; no body = any user), or take it back.
            R("_teste/conectcar/autorizar", p =>
            {
                var usuario = Json.S(p.Obj, "Usuario");
                _autorizados.Add(usuario == "" ? "*" : usuario);
                return true;
            });
            R("_teste/conectcar/desautorizar", p => { _autorizados.Clear(); return true; });
        }

        static Resultado Erro(int status, string mensagem) =>
            Resultado.ComJson(status, new JObject { ["error"] = new JObject { ["message"] = mensagem } });

        // ---------- NFS-e ----------

        /// <summary>A CPF/CNPJ given as text or as an object with a document field; null when absent.</summary>
        static string Documento(JObject d, string quem)
        {
            var t = d[quem];
            if (t == null || t.Type == JTokenType.Null) return null;
            if (t.Type == JTokenType.String || t.Type == JTokenType.Integer) return Json.Digitos(t.ToString());
            if (t is JObject o)
            {
                foreach (var campo in new[] { "cpfCnpj", "cnpj", "cpf", "CPF_CNPJ", "documento" })
                {
                    var v = Json.Digitos(Json.S(o, campo));
                    if (v != "") return v;
                }
                return "";
            }
            return null;
        }

        /// <summary>The service value, wherever the document carries it.</summary>
        static decimal Valor(JObject d)
        {
            foreach (var caminho in new[] { "servico[0].valor.servico", "servico.valor.servico", "servico[0].valor", "servico.valor", "valorServico", "valor" })
            {
                var t = d.SelectToken(caminho);
                if (t != null && (t.Type == JTokenType.Integer || t.Type == JTokenType.Float)) return t.Value<decimal>();
                if (t != null && t.Type == JTokenType.String && decimal.TryParse((string)t, NumberStyles.Number, CultureInfo.InvariantCulture, out var v)) return v;
            }
            return 0m;
        }

        object Emitir(Pedido p)
        {
            if (p.Cabecalho("x-api-key").Trim() == "") return Erro(401, "Token (x-api-key) não informado");
            if (!(p.Corpo is JArray docs) || docs.Count == 0) return Erro(400, "Envie uma lista (array JSON) de documentos");
            foreach (var d in docs)
            {
                if (!(d is JObject o)) return Erro(400, "Cada documento deve ser um objeto JSON");
                var prestador = Documento(o, "prestador");
                if (prestador == null || (prestador.Length != 11 && prestador.Length != 14)) return Erro(400, "CPF/CNPJ do prestador ausente ou inválido");
                var tomador = Documento(o, "tomador") ?? "";
                if (tomador != "" && tomador.Length != 11 && tomador.Length != 14) return Erro(400, "CPF/CNPJ do tomador inválido");
                if (Valor(o) <= 0) return Erro(400, "Valor do serviço ausente ou não positivo");
            }

            var lote = ++_ultimoLote;
            var protocolo = Guid.NewGuid().ToString();
            var documentos = new JArray();
            foreach (JObject o in docs)
            {
                var prestador = Documento(o, "prestador");
                _ultimoNumero.TryGetValue(prestador, out var numero);
                _ultimoNumero[prestador] = ++numero;
                var id = Guid.NewGuid().ToString("N").Substring(0, 24);
                // Each note is stored already CONCLUIDO, with its number and authorisation, so a
                // query right after issuing finds it finished. This differs from the real
                // PlugNotas, which processes notes asynchronously, so a query there can still
                // answer one as being processed.
                var nota = new JObject
                {
                    ["id"] = id,
                    ["emissao"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    ["situacao"] = "CONCLUIDO",
                    ["prestador"] = prestador,
                    ["tomador"] = Documento(o, "tomador") ?? "",
                    ["serie"] = "1",
                    ["autorizacao"] = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant(),
                    ["mensagem"] = "Nota autorizada",
                    ["pdf"] = p.Base + "/nfse/pdf/" + id,
                    ["xml"] = p.Base + "/nfse/xml/" + id,
                    ["valorServico"] = Valor(o),
                    ["numeroNfse"] = numero,
                    ["lote"] = lote,
                };
                _notas.Add(nota);
                var doc = new JObject { ["id"] = id };
                if (o["idIntegracao"] != null) doc["idIntegracao"] = o["idIntegracao"].DeepClone();
                documentos.Add(doc);
            }
            return new JObject { ["documents"] = documentos, ["message"] = "Nota(as) em processamento", ["protocol"] = protocolo };
        }

        object Consultar(Pedido p, string id)
        {
            var nota = _notas.FirstOrDefault(n => Json.S(n, "id") == id);
            return nota == null ? Erro(404, "Nota não encontrada") : (object)new JArray(nota.DeepClone());
        }

        object Xml(string id)
        {
            var nota = _notas.FirstOrDefault(n => Json.S(n, "id") == id);
            if (nota == null) return Erro(404, "Nota não encontrada");
            var xml = new XElement("NFSe", nota.Properties().Where(pr => pr.Name != "pdf" && pr.Name != "xml")
                .Select(pr => new XElement(pr.Name, Json.S(nota, pr.Name))));
            return new Resultado { Tipo = "application/xml; charset=utf-8", Bytes = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "utf-8", null), xml).ToString()) };
        }

        /// <summary>A one-page PDF with the note's data.</summary>
        object Pdf(string id)
        {
            var nota = _notas.FirstOrDefault(n => Json.S(n, "id") == id);
            if (nota == null) return Erro(404, "Nota não encontrada");
            var linhas = new List<string> { "NFS-e " + Json.S(nota, "numeroNfse") + " serie " + Json.S(nota, "serie") };
            linhas.AddRange(new[] { "emissao", "prestador", "tomador", "valorServico", "autorizacao", "lote", "situacao" }
                .Select(c => c + ": " + Json.S(nota, c)));
            string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var texto = "BT /F1 12 Tf 50 800 Td " + string.Join(" 0 -18 Td ", linhas.Select(l => "(" + Esc(l) + ") Tj")) + " ET";
            var latin1 = Encoding.Latin1;
            var objetos = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + latin1.GetByteCount(texto) + " >>\nstream\n" + texto + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var posicoes = new List<int>();
            for (int i = 0; i < objetos.Length; i++)
            {
                posicoes.Add(latin1.GetByteCount(sb.ToString()));
                sb.Append(i + 1).Append(" 0 obj\n").Append(objetos[i]).Append("\nendobj\n");
            }
            int xref = latin1.GetByteCount(sb.ToString());
            sb.Append("xref\n0 ").Append(objetos.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var pos in posicoes) sb.Append(pos.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(objetos.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return new Resultado { Tipo = "application/pdf", Bytes = latin1.GetBytes(sb.ToString()) };
        }

        // ---------- ConectCar ----------

        static JObject Negado(string motivo) => new JObject { ["Sucesso"] = false, ["Notificacoes"] = new JArray(motivo) };

        object ConectCar(Pedido p, Func<JObject> autorizado)
        {
            var usuario = p.Cabecalho("Usuario");
            if (!_autorizados.Contains("*") && !_autorizados.Contains(usuario))
            {
                return Negado("Estabelecimento não autorizado no ConectCar (usuário " + usuario + ")");
            }
            return autorizado();
        }
    }
}
