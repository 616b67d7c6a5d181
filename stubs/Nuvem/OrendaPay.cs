// Stand-in for the OrendaPay payment gateway (billing: the subscription charges that the app's
// payment pages send through HelpersOrendaPay, https://orendapay.example). It keeps each charge in
// memory under a new MP_IDPAGAMENTO and answers it unpaid ("PENDENTE", PAGO = false). Nothing the
// app sends can make a charge paid: only a test's own call to POST /_teste/orenda/{id}/pago does.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Nuvem
{
    public static class OrendaPay
    {
        /// <summary>One charge as kept: what the app sent and where it stands.</summary>
        sealed class Cobranca
        {
            public string MP_IDPAGAMENTO;
            public JObject PEDIDO;
            public string STATUS;
            public bool PAGO;
        }

        static readonly ConcurrentDictionary<string, Cobranca> COBRANCAS = new ConcurrentDictionary<string, Cobranca>();

        public static void Mapear(IEndpointRouteBuilder app)
        {
            // A new charge (body TAB_COBRANCA_ORENDA): kept and answered unpaid.
            app.MapPost("/cobranca", async (HttpContext ctx) =>
            {
                string texto;
                using (var leitor = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                {
                    texto = await leitor.ReadToEndAsync();
                }

                JObject pedido;
                try
                {
                    pedido = JsonConvert.DeserializeObject<JToken>(texto) as JObject;
                }
                catch (JsonException)
                {
                    pedido = null;
                }
                if (pedido == null)
                {
                    return Json(400, new JObject { ["MENSAGEM"] = "Cobrança inválida" });
                }

                var c = new Cobranca
                {
                    MP_IDPAGAMENTO = Guid.NewGuid().ToString("N"),
                    PEDIDO = pedido,
                    STATUS = "PENDENTE",
                    PAGO = false
                };
                COBRANCAS[c.MP_IDPAGAMENTO] = c;

                return Json(200, Retorno(c, "Cobrança registrada, aguardando pagamento"));
            });

            // A kept charge, as it stands.
            app.MapGet("/cobranca/{id}", (string id) =>
            {
                if (!COBRANCAS.TryGetValue(id, out var c))
                {
                    return Json(404, new JObject { ["MENSAGEM"] = "Cobrança não encontrada" });
                }
                lock (c)
                {
                    return Json(200, Retorno(c, c.PAGO ? "Pagamento confirmado" : "Aguardando pagamento"));
                }
            });

            // Refund: a paid charge is refunded, an unpaid one cancelled; once only.
            app.MapPost("/cobranca/{id}/estorno", (string id) =>
            {
                if (!COBRANCAS.TryGetValue(id, out var c))
                {
                    return Json(200, new JObject { ["SUCESSO"] = false, ["MENSAGEM"] = "Cobrança não encontrada" });
                }
                lock (c)
                {
                    if (c.STATUS != "PENDENTE" && c.STATUS != "PAGO")
                    {
                        return Json(200, new JObject { ["SUCESSO"] = false, ["MENSAGEM"] = "Cobrança já " + c.STATUS.ToLowerInvariant() });
                    }
                    c.STATUS = c.PAGO ? "ESTORNADA" : "CANCELADA";
                    c.PAGO = false;
                    return Json(200, new JObject { ["SUCESSO"] = true, ["MENSAGEM"] = "Cobrança " + c.STATUS.ToLowerInvariant() });
                }
            });

            // Test only: marks a pending charge paid.
            app.MapPost("/_teste/orenda/{id}/pago", (string id) =>
            {
                if (!COBRANCAS.TryGetValue(id, out var c))
                {
                    return Json(404, new JObject { ["MENSAGEM"] = "Cobrança não encontrada" });
                }
                lock (c)
                {
                    if (c.STATUS != "PENDENTE")
                    {
                        return Json(409, Retorno(c, "Cobrança não está pendente"));
                    }
                    c.STATUS = "PAGO";
                    c.PAGO = true;
                    return Json(200, Retorno(c, "Pagamento confirmado"));
                }
            });
        }

        /// <summary>The answer the app reads as RetornoCobranca.</summary>
        static JObject Retorno(Cobranca c, string mensagem) => new JObject
        {
            ["MP_IDPAGAMENTO"] = c.MP_IDPAGAMENTO,
            ["STATUS"] = c.STATUS,
            ["PAGO"] = c.PAGO,
            ["MENSAGEM"] = mensagem,
            ["VALOR"] = c.PEDIDO["VALOR"],
            ["QTE_MESES"] = c.PEDIDO["QTE_MESES"],
            ["CPF_CNPJ"] = c.PEDIDO["CPF_CNPJ"]
        };

        static IResult Json(int status, JObject corpo) =>
            Results.Content(corpo.ToString(Formatting.None), "application/json; charset=utf-8", Encoding.UTF8, status);
    }
}
