// Stand-in for the app's cloud (the maker's HTTP/JSON backend): the in-memory records.
// Each table is a list of JSON objects kept exactly as the app sent them (names and all); the
// server only knows the few field names it filters or computes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Nuvem
{
    /// <summary>How a table's rows belong to someone: to one store, to one owner, or to nobody.</summary>
    public enum Escopo { Loja, Dono, Global }

    /// <summary>A table of the cloud and the fields it is keyed on.</summary>
    public sealed class Tabela
    {
        public string Nome;
        public Escopo Escopo;
        /// <summary>Natural key inside the scope (used to find a row when the request has no Id).</summary>
        public string[] Chave = new string[0];
        /// <summary>One row per scope (a store's parameters, messages, passwords ...).</summary>
        public bool Unica;
        /// <summary>The row identity field ("Id"; the resellers use "ID").</summary>
        public string CampoId = "Id";

        public Tabela(string nome, Escopo escopo, params string[] chave)
        {
            Nome = nome;
            Escopo = escopo;
            Chave = chave;
        }
    }

    /// <summary>Every table, by name. One instance per running server.</summary>
    public sealed class Banco
    {
        readonly Dictionary<string, List<JObject>> _tabelas = new Dictionary<string, List<JObject>>();
        public readonly object Trava = new object();

        public List<JObject> Linhas(string tabela)
        {
            if (!_tabelas.TryGetValue(tabela, out var lista))
            {
                lista = new List<JObject>();
                _tabelas[tabela] = lista;
            }
            return lista;
        }

        public IEnumerable<string> Nomes => _tabelas.Keys.ToList();

        // ---------- scope and keys ----------

        public static bool NoEscopo(Tabela t, JObject linha, JObject pedido)
        {
            switch (t.Escopo)
            {
                case Escopo.Loja:
                    return Json.Igual(linha["IDENTIFICADOR"], pedido["IDENTIFICADOR"]) && Json.Igual(linha["NUMERO_LOJA"], pedido["NUMERO_LOJA"]);
                case Escopo.Dono:
                    return Json.Igual(linha["IDENTIFICADOR"], pedido["IDENTIFICADOR"]);
                default:
                    return true;
            }
        }

        public List<JObject> DoEscopo(Tabela t, JObject pedido)
        {
            return Linhas(t.Nome).Where(l => NoEscopo(t, l, pedido)).ToList();
        }

        /// <summary>First row of the scope whose fields equal the request's; null if none.</summary>
        public JObject Achar(Tabela t, JObject pedido, params string[] campos)
        {
            return Linhas(t.Nome).FirstOrDefault(l => NoEscopo(t, l, pedido) && campos.All(c => Json.Igual(l[c], pedido[c])));
        }

        /// <summary>The stored row a request points at: by its Id, else the single row of the scope, else the natural key.</summary>
        public JObject Alvo(Tabela t, JObject pedido)
        {
            string id = Json.S(pedido, t.CampoId);
            if (id != "")
            {
                var porId = Linhas(t.Nome).FirstOrDefault(l => Json.S(l, t.CampoId) == id);
                if (porId != null) return porId;
            }
            if (t.Unica) return Linhas(t.Nome).FirstOrDefault(l => NoEscopo(t, l, pedido));
            if (t.Chave.Length > 0) return Achar(t, pedido, t.Chave);
            return null;
        }

        // ---------- generic operations ----------

        public JObject Inserir(Tabela t, JObject pedido)
        {
            var linha = (JObject)pedido.DeepClone();
            var lista = Linhas(t.Nome);
            if (t.Unica)
            {
                var existente = lista.FirstOrDefault(l => NoEscopo(t, l, pedido));
                if (existente != null)
                {
                    linha[t.CampoId] = existente[t.CampoId];
                    lista[lista.IndexOf(existente)] = linha;
                    return (JObject)linha.DeepClone();
                }
            }
            linha[t.CampoId] = NovoId();
            lista.Add(linha);
            return (JObject)linha.DeepClone();
        }

        /// <summary>Overwrites the row the request points at; null when there is none.</summary>
        public JObject Atualizar(Tabela t, JObject pedido)
        {
            var alvo = Alvo(t, pedido);
            if (alvo == null) return null;
            var lista = Linhas(t.Nome);
            var linha = (JObject)pedido.DeepClone();
            linha[t.CampoId] = alvo[t.CampoId];
            lista[lista.IndexOf(alvo)] = linha;
            return (JObject)linha.DeepClone();
        }

        public bool Apagar(Tabela t, JObject pedido)
        {
            var alvo = Alvo(t, pedido);
            return alvo != null && Linhas(t.Nome).Remove(alvo);
        }

        /// <summary>Removes the rows that match; returns them.</summary>
        public List<JObject> Remover(string tabela, Func<JObject, bool> filtro)
        {
            var lista = Linhas(tabela);
            var saem = lista.Where(filtro).ToList();
            foreach (var l in saem) lista.Remove(l);
            return saem;
        }

        public static string NovoId() => Guid.NewGuid().ToString();
    }

    /// <summary>Reading, comparing and writing the JSON the app sends.</summary>
    public static class Json
    {
        /// <summary>
        /// Parses a body. Dates arrive with or without an offset (the app uses three styles); they
        /// are all kept as local time without an offset, which is how they are written back.
        /// An empty body is JSON null.
        /// </summary>
        public static JToken Ler(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return JValue.CreateNull();
            using (var leitor = new JsonTextReader(new StringReader(texto))
            {
                DateParseHandling = DateParseHandling.DateTime,
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                FloatParseHandling = FloatParseHandling.Decimal
            })
            {
                var token = JToken.ReadFrom(leitor);
                var todos = token is JContainer c ? c.DescendantsAndSelf() : new[] { token };
                foreach (var v in todos.OfType<JValue>().Where(v => v.Type == JTokenType.Date).ToList())
                {
                    v.Value = Local(v.Value);
                }
                return token;
            }
        }

        static DateTime Local(object valor)
        {
            DateTime d = valor is DateTimeOffset o ? o.LocalDateTime : (DateTime)valor;
            if (d.Kind == DateTimeKind.Utc) d = d.ToLocalTime();
            return DateTime.SpecifyKind(d, DateTimeKind.Unspecified);
        }

        public static string Escrever(JToken token) => token.ToString(Formatting.None);

        /// <summary>The server's local now, without an offset.</summary>
        public static DateTime Agora() => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

        static bool Vazio(JToken t) => t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Undefined;

        public static string S(JToken o, string campo)
        {
            var t = o is JObject j ? j[campo] : null;
            if (Vazio(t)) return "";
            if (t.Type == JTokenType.Date) return ((DateTime)t).ToString("s", CultureInfo.InvariantCulture);
            return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
        }

        public static decimal D(JToken o, string campo)
        {
            var t = o is JObject j ? j[campo] : null;
            if (Vazio(t)) return 0m;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return t.Value<decimal>();
            if (t.Type == JTokenType.Boolean) return (bool)t ? 1m : 0m;
            return decimal.TryParse(t.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        }

        public static int I(JToken o, string campo) => (int)D(o, campo);

        public static DateTime? Data(JToken o, string campo)
        {
            var t = o is JObject j ? j[campo] : null;
            if (Vazio(t)) return null;
            if (t.Type == JTokenType.Date) return (DateTime)t;
            if (DateTime.TryParse(t.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            return null;
        }

        /// <summary>Null and "" are the same; numbers compare by value; text exactly.</summary>
        public static bool Igual(JToken a, JToken b)
        {
            bool va = Vazio(a) || (a.Type == JTokenType.String && (string)a == "");
            bool vb = Vazio(b) || (b.Type == JTokenType.String && (string)b == "");
            if (va || vb) return va && vb;
            bool na = a.Type == JTokenType.Integer || a.Type == JTokenType.Float;
            bool nb = b.Type == JTokenType.Integer || b.Type == JTokenType.Float;
            if (na && nb) return a.Value<decimal>() == b.Value<decimal>();
            if (a.Type == JTokenType.Date && b.Type == JTokenType.Date) return (DateTime)a == (DateTime)b;
            return ToText(a) == ToText(b);
        }

        static string ToText(JToken t) => t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);

        /// <summary>Digits only (a CPF/CNPJ typed with or without its punctuation).</summary>
        public static string Digitos(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        /// <summary>Upper case without accents (city names).</summary>
        public static string SemAcento(string s)
        {
            var normal = (s ?? "").Trim().Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (var c in normal)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC).ToUpperInvariant();
        }

        public static JArray Lista(IEnumerable<JObject> linhas) => new JArray(linhas.Select(l => l.DeepClone()));
    }
}
