// Stand-in for the app's cloud: the answers it computes from the stored movements (reports,
// cash balance, day closing and the wipe-outs of inventory endpoints.md §8, §11, §12).
// A report request (PEDE_REL_CAIXA) with DIA_PER = 0 means "the day": every movement not yet
// closed (RZ = 0) whatever its date; otherwise DATA_INICIO..DATA_FINAL on the movement's date.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Nuvem
{
    public static class Calculos
    {
        /// <summary>The movement tables and their date field.</summary>
        static readonly (Tabela Tabela, string Data)[] Movimentacao =
        {
            (NuvemServidor.CAIXA, "DATA_MOVIMENTO"),
            (NuvemServidor.SERVICOS_VENDIDOS, "DATA_SERVICO"),
            (NuvemServidor.RPS, "DATA_RPS"),
            (NuvemServidor.OCORRENCIAS, "DATA_OCORRENCIA"),
            (NuvemServidor.CONVENIO_PAGO, "DATA_PAGAMENTO"),
        };

        /// <summary>The cash amounts a group of TAB_CAIXA rows adds up.</summary>
        static readonly string[] ValoresCaixa =
        {
            "DINHEIRO", "CHEQUE", "CARTAO", "TROCO", "CONECT_CAR", "SEM_PARAR", "ACRESCIMO", "DESCONTO",
            "DESCONTO_PROMO", "CORTESIA", "CONVENIO", "ESTADIA", "SERVICOS", "EVENTO", "A_RECEBER"
        };

        public static List<JObject> NoPeriodo(IEnumerable<JObject> linhas, JObject pedido, string campoData)
        {
            var inicio = Json.Data(pedido, "DATA_INICIO")?.Date ?? DateTime.MinValue;
            var fim = Json.Data(pedido, "DATA_FINAL")?.Date ?? DateTime.MaxValue.Date;
            return linhas.Where(l =>
            {
                var d = Json.Data(l, campoData);
                return d != null && d.Value.Date >= inicio && d.Value.Date <= fim;
            }).ToList();
        }

        /// <summary>The store's rows of a movement table for the request: open ones (day) or the period's.</summary>
        public static List<JObject> Movimentos(Banco b, Tabela t, JObject pedido, string campoData)
        {
            var linhas = b.DoEscopo(t, pedido);
            linhas = Json.I(pedido, "DIA_PER") == 0 ? linhas.Where(l => Json.I(l, "RZ") == 0).ToList() : NoPeriodo(linhas, pedido, campoData);
            return linhas.OrderBy(l => Json.Data(l, campoData) ?? DateTime.MinValue).ToList();
        }

        static DateTime Dia(JObject l, string campo) => (Json.Data(l, campo) ?? DateTime.MinValue).Date;

        /// <summary>
        /// One row per group: a copy of the group's first row (without photos and Id) carrying the
        /// sums of the given fields and, when asked, the group's count.
        /// </summary>
        static JObject Resumo(List<JObject> grupo, string[] somas, string campoQuantidade)
        {
            var r = (JObject)grupo[0].DeepClone();
            foreach (var f in new[] { "FOTO_1", "FOTO_2", "FOTO_3", "FOTO_4", "Id" }) r.Remove(f);
            foreach (var campo in somas)
            {
                var soma = grupo.Sum(l => Json.D(l, campo));
                // A field the app sends as an integer (a counter) stays an integer.
                bool inteiro = grupo.All(l => l[campo] == null || l[campo].Type == JTokenType.Integer || l[campo].Type == JTokenType.Null);
                r[campo] = inteiro ? (JToken)(long)soma : soma;
            }
            if (campoQuantidade != null) r[campoQuantidade] = grupo.Count;
            return r;
        }

        /// <summary>ListaCaixa: per date and operation type, the count and the sums.</summary>
        public static JArray ListaCaixa(Banco b, JObject pedido)
        {
            var saida = new JArray();
            var grupos = Movimentos(b, NuvemServidor.CAIXA, pedido, "DATA_MOVIMENTO")
                .GroupBy(l => (Dia(l, "DATA_MOVIMENTO"), Json.I(l, "TIPO_OPERACAO")))
                .OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2);
            foreach (var g in grupos)
            {
                var grupo = g.ToList();
                var r = Resumo(grupo, ValoresCaixa, "QTE_TIPO_OPERACAO");
                // DINHEIRO is what the clients handed over; the change given back left the drawer.
                r["DINHEIRO"] = grupo.Sum(l => Json.D(l, "DINHEIRO") - Json.D(l, "TROCO"));
                // The card's name stays when the group's card payments all used one card.
                var cartoes = grupo.Where(l => Json.D(l, "CARTAO") != 0).Select(l => Json.S(l, "NOME_CARTAO")).Where(n => n != "").Distinct().ToList();
                r["NOME_CARTAO"] = cartoes.Count == 1 ? cartoes[0] : "";
                saida.Add(r);
            }
            return saida;
        }

        /// <summary>ListaOperadorv2: per date, operator and type, the count and TOTAL (money taken, net of change given).</summary>
        public static JArray ListaOperador(Banco b, JObject pedido)
        {
            var saida = new JArray();
            var grupos = Movimentos(b, NuvemServidor.CAIXA, pedido, "DATA_MOVIMENTO")
                .GroupBy(l => (Dia(l, "DATA_MOVIMENTO"), Json.I(l, "OPERADOR"), Json.I(l, "TIPO_OPERACAO")))
                .OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2).ThenBy(g => g.Key.Item3);
            foreach (var g in grupos)
            {
                var grupo = g.ToList();
                var r = Resumo(grupo, ValoresCaixa, "QTE_TIPO_OPERACAO");
                r["TOTAL"] = grupo.Sum(l => Json.D(l, "DINHEIRO") - Json.D(l, "TROCO") + Json.D(l, "CHEQUE") + Json.D(l, "CARTAO") + Json.D(l, "CONECT_CAR") + Json.D(l, "SEM_PARAR"));
                saida.Add(r);
            }
            return saida;
        }

        /// <summary>ListaServico_Vendido: per date and service code, the quantity and total sold.</summary>
        public static JArray ListaServicoVendido(Banco b, JObject pedido)
        {
            return new JArray(Movimentos(b, NuvemServidor.SERVICOS_VENDIDOS, pedido, "DATA_SERVICO")
                .GroupBy(l => (Dia(l, "DATA_SERVICO"), Json.I(l, "CODIGO_SERVICO")))
                .OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => Resumo(g.ToList(), new[] { "QTE_SERVICO", "TOTAL_SERVICO" }, null)));
        }

        /// <summary>ListaFatCartao / ListaFatConvenio: movements paid that way, per date and card/agreement name.</summary>
        public static JArray Faturamento(Banco b, JObject pedido, string campoValor, string campoNome)
        {
            return new JArray(Movimentos(b, NuvemServidor.CAIXA, pedido, "DATA_MOVIMENTO")
                .Where(l => Json.D(l, campoValor) != 0)
                .GroupBy(l => (Dia(l, "DATA_MOVIMENTO"), Json.S(l, campoNome)))
                .OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2, StringComparer.Ordinal)
                .Select(g => Resumo(g.ToList(), new[] { campoValor }, "QTE_TIPO_OPERACAO")));
        }

        /// <summary>ListaOcorrenciav2: the day's counters rows added up per date.</summary>
        public static JArray ListaOcorrencias(Banco b, JObject pedido)
        {
            return new JArray(Movimentos(b, NuvemServidor.OCORRENCIAS, pedido, "DATA_OCORRENCIA")
                .GroupBy(l => Dia(l, "DATA_OCORRENCIA")).OrderBy(g => g.Key)
                .Select(g =>
                {
                    var grupo = g.ToList();
                    var contadores = grupo.SelectMany(l => l.Properties()).Select(pr => pr.Name)
                        .Where(n => n.StartsWith("N_", StringComparison.Ordinal) || n.StartsWith("VALOR_", StringComparison.Ordinal)).Distinct().ToArray();
                    return Resumo(grupo, contadores, null);
                }));
        }

        /// <summary>SaldoCaixa: the cash in the drawer from the open movements (withdrawals are stored negative).</summary>
        public static JObject SaldoCaixa(Banco b, JObject pedido)
        {
            var abertos = b.DoEscopo(NuvemServidor.CAIXA, pedido).Where(l => Json.I(l, "RZ") == 0).ToList();
            var r = new JObject
            {
                ["IDENTIFICADOR"] = pedido["IDENTIFICADOR"]?.DeepClone(),
                ["NUMERO_LOJA"] = pedido["NUMERO_LOJA"]?.DeepClone(),
                ["QTE_TIPO_OPERACAO"] = abertos.Count,
            };
            foreach (var campo in ValoresCaixa.Where(c => c != "TROCO")) r[campo] = abertos.Sum(l => Json.D(l, campo));
            // DINHEIRO is what the client handed over; the change given back left the drawer.
            r["DINHEIRO"] = abertos.Sum(l => Json.D(l, "DINHEIRO") - Json.D(l, "TROCO"));
            return r;
        }

        /// <summary>
        /// SETA_RZ, the day's closing: every open movement of the store gets the closing number,
        /// which is the store's current SEQUENCIAL_RZ (the app advances it right after this call).
        /// Answers the caixa rows it closed.
        /// </summary>
        public static JArray SetaRz(Banco b, JObject pedido)
        {
            var seq = b.Achar(NuvemServidor.SEQUENCIAL, pedido);
            int rz = seq == null ? 1 : Math.Max(1, Json.I(seq, "SEQUENCIAL_RZ"));
            var fechados = new JArray();
            foreach (var (t, _) in Movimentacao)
            {
                foreach (var l in b.DoEscopo(t, pedido).Where(l => Json.I(l, "RZ") == 0))
                {
                    l["RZ"] = rz;
                    if (t == NuvemServidor.CAIXA) fechados.Add(l.DeepClone());
                }
            }
            return fechados;
        }

        /// <summary>ZERA_MOV_MAIS_6_MESES: deletes the store's movements older than six months; answers the caixa rows deleted.</summary>
        public static JArray ZeraMaisDe6Meses(Banco b, JObject pedido)
        {
            var limite = Json.Agora().Date.AddMonths(-6);
            var apagados = new JArray();
            foreach (var (t, data) in Movimentacao)
            {
                var saem = b.Remover(t.Nome, l => Banco.NoEscopo(t, l, pedido) && (Json.Data(l, data) ?? DateTime.MaxValue) < limite);
                if (t == NuvemServidor.CAIXA) foreach (var l in saem) apagados.Add(l);
            }
            return apagados;
        }

        /// <summary>APAGA_MOVIMENTOS: deletes every movement of the store; answers the caixa rows deleted.</summary>
        public static JArray ApagaMovimentos(Banco b, JObject pedido)
        {
            var apagados = new JArray();
            foreach (var (t, _) in Movimentacao)
            {
                var saem = b.Remover(t.Nome, l => Banco.NoEscopo(t, l, pedido));
                if (t == NuvemServidor.CAIXA) foreach (var l in saem) apagados.Add(l);
            }
            return apagados;
        }

        /// <summary>
        /// APAGA_TUDO: every record of the store (Relatórios, COD 99). The main menu's "delete my
        /// account" also sends CPF_CNPJ: then every record of the owner, all stores. The device
        /// licence rows stay (the licence part keeps them). Answers the caixa rows deleted.
        /// </summary>
        public static JArray ApagaTudo(Banco b, JObject pedido)
        {
            bool conta = Json.S(pedido, "CPF_CNPJ") != "";
            Func<Tabela, JObject, bool> doPedido = (t, l) => conta || t.Escopo == Escopo.Dono
                ? Json.Igual(l["IDENTIFICADOR"], pedido["IDENTIFICADOR"])
                : Banco.NoEscopo(t, l, pedido);
            var apagados = new JArray();
            foreach (var t in NuvemServidor.DoCliente)
            {
                // A store's wipe-out leaves the walk-in customers, which all the owner's stores share.
                if (!conta && t.Escopo == Escopo.Dono) continue;
                var saem = b.Remover(t.Nome, l => doPedido(t, l));
                if (t == NuvemServidor.CAIXA) foreach (var l in saem) apagados.Add(l);
            }
            b.Remover(NuvemServidor.IBGE.Nome, l => Json.S(l, "IDENTIFICADOR") != "" && Json.Igual(l["IDENTIFICADOR"], pedido["IDENTIFICADOR"])
                && (conta || Json.Igual(l["NUMERO_LOJA"], pedido["NUMERO_LOJA"])));
            return apagados;
        }
    }
}
