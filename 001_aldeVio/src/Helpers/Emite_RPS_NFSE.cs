/*
 * Issues a service invoice for one sale and records it, either as an electronic NFSe through the
 * TecnoSpeed helper or as a locally numbered RPS receipt, chosen by App.PARAMETROS.GERA_NFSE. The
 * NFSe path submits the note, queries it back to fill the record, and drives printing and optional
 * email delivery through dialogs on the main page. The RPS path reads the stored series and
 * number, optionally prompts for a plate, prints the receipt and an optional second copy, then
 * calls the sequence helper again. Both paths end by writing a TAB_RPS through RPSRepository,
 * unless the webservice reports an error first.
 */
using aldeVio.Models;
using aldeVio.ModelTecnoSpeed;
using aldeVio.Services.RPS;
using aldeVio.Utils;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace aldeVio.Helpers
{
    /// <summary>
    /// Has no fields of its own; all state comes from the arguments and from App-wide settings, so
    /// a new instance per sale is enough.
    /// </summary>
    class Emite_RPS_NFSE
    {
        /// <summary>
        /// The amount charged is always VALOR + ACRESCIMO - DESCONTO; for example 50 with 5 added
        /// and 10 off gives 45. Each await uses ConfigureAwait(true), so continuations resume on
        /// the captured context from which the dialogs are shown.
        /// </summary>
        public async Task Emite_Nota(string CPF_CNPJ, string NOME_CLIENTE, decimal VALOR, decimal DESCONTO, decimal ACRESCIMO)
        {
            TAB_RPS RPS = new TAB_RPS();
            IRPSRepository _gerarRPS = new RPSRepository();

            // Text fields start as empty strings and numbers as zero, so the record can be stored
            // whichever branch runs; the NFSe path overwrites them only when the query returns a
            // document id.
            RPS.ID_PLUGNOTAS = "";
            RPS.NUMERO = 0;
            RPS.SERIE = "";
            RPS.DATA_RPS = DateTime.Now;
            RPS.CPF_CNPJ = CPF_CNPJ;
            RPS.VALOR = VALOR + ACRESCIMO - DESCONTO;
            RPS.LOTE = 0;
            RPS.AUTORIZACAO = "";
            RPS.LINK_PDF = "";
            RPS.LINK_XML = "";
            RPS.EMAIL_ENVIAR = "";
            RPS.RPS_NFSE = "";

            // 1 selects the electronic NFSe path; any other value falls to the local RPS numbering
            // in the else branch.
            if (App.PARAMETROS.GERA_NFSE == 1)
            {
                RPS.RPS_NFSE = "NFSE";
                var TSPEED = new TecnoSpeedHelper();
                var RETORNO = await TSPEED.EnviarRPS(CPF_CNPJ, VALOR + ACRESCIMO - DESCONTO).ConfigureAwait(true);
                // A webservice error is printed as a notice and the method returns before
                // InsertRPS, so no record is written for this sale.
                if (!string.IsNullOrEmpty(RETORNO.erro_webservice))
                {
                    ImprimeRecibo PR0 = new ImprimeRecibo();
                    await PR0.ImprimeErroTecnospeed(RETORNO.erro_webservice).ConfigureAwait(true);
                    return;
                }

                // The query runs only when the first returned document has an id and the message
                // contains the exact phrase "em processamento". Otherwise nothing more happens in
                // this branch, and the record is stored with its empty defaults and RPS_NFSE set
                // to NFSE.
                if (!string.IsNullOrEmpty(RETORNO.documents[0].id) && RETORNO.message.Contains("em processamento"))
                {
                    var NFSE = await TSPEED.ConsultarRPS(RETORNO.documents[0].id).ConfigureAwait(true);

                    // An id on the first queried note means it was issued; its fields replace the
                    // defaults, including VALOR and CPF_CNPJ, so the stored record reflects the
                    // note rather than the method arguments.
                    if (!string.IsNullOrEmpty(NFSE[0].id))
                    {
                        RPS.NUMERO = NFSE[0].numeroNfse;
                        RPS.SERIE = NFSE[0].serie;
                        RPS.DATA_RPS = Convert.ToDateTime(NFSE[0].emissao);
                        RPS.CPF_CNPJ = NFSE[0].tomador;
                        RPS.VALOR = NFSE[0].valorServico;
                        RPS.LOTE = NFSE[0].lote;
                        RPS.AUTORIZACAO = NFSE[0].autorizacao;
                        RPS.LINK_PDF = NFSE[0].pdf;
                        RPS.LINK_XML = NFSE[0].xml;
                        RPS.ID_PLUGNOTAS = NFSE[0].id;

                        if (!string.IsNullOrEmpty(NFSE[0].id) && App.USA_IMPRESSORA == true)
                        {
                            bool opcao = false;
                            if (App.PARAMETROS.GERA_NFSE == 1)
                            {
                                opcao = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Cupom", "Deseja imprimir Resumo da NFSe ?", "Sim", "Não").ConfigureAwait(true);
                            }
                            else
                            {
                                opcao = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Cupom", "Deseja imprimir Resumo do RPS ?", "Sim", "Não").ConfigureAwait(true);
                            }

                            // Printing is attempted at most twice: one failure shows a warning and
                            // offers a single retry, and a second failure only tells the operator
                            // how to get the receipt.
                            if (opcao)
                            {
                                ImprimeRecibo PR = new ImprimeRecibo();
                                if (!await PR.Imprime_NFSe(NFSE[0]))
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora está LIGADA ou se foi Programada !!!!", "OK").ConfigureAwait(true);

                                    opcao = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("NFSe/RPS", "Deseja tentar de Novo ?", "Sim", "Não").ConfigureAwait(true);
                                    if (opcao)
                                    {
                                        if (!await PR.Imprime_NFSe(NFSE[0]))
                                        {
                                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro de novo !!", "Verificar se Impressora está LIGADA ou se foi Programada. Para obter cupom, LIGUE/CONFIGURE a impressora, exclua o carro e faça nova entrada !!!!", "OK").ConfigureAwait(true);
                                        }
                                    }
                                }
                            }
                        }

                        // Email delivery is offered only when a non-empty CPF_CNPJ was passed in.
                        if (!string.IsNullOrEmpty(CPF_CNPJ) == true)
                        {
                            var envia_pdf_email = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Deseja PDF", "Cliente deseja a Nota por Email ?", "Sim", "Não").ConfigureAwait(true);
                            if (envia_pdf_email == true)
                            {
                                string EMAIL_CLIENTE = "";
                                // Cancelling or leaving the field empty breaks out with no
                                // address; a non-empty address that fails Valida.IsValidEmail is
                                // cleared, so the prompt repeats. Input is lowercased as it is
                                // typed.
                                do
                                {
                                    var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig
                                    {
                                        Title = "Digite Email do Cliente",
                                        Message = "",
                                        IsCancellable = true,
                                        InputType = Acr.UserDialogs.InputType.EmailAddress,
                                        OnTextChanged = (args) =>
                                        {
                                            args.Value = args.Value.ToLower();
                                        }
                                    }).ConfigureAwait(true);

                                    EMAIL_CLIENTE = result.Text;

                                    if (string.IsNullOrEmpty(EMAIL_CLIENTE) == true) break;
                                    if (!Valida.IsValidEmail(EMAIL_CLIENTE)) EMAIL_CLIENTE = "";
                                } while (string.IsNullOrEmpty(EMAIL_CLIENTE) == true);

                                if (!string.IsNullOrEmpty(EMAIL_CLIENTE))
                                {
                                    // With a PDF link the backend is asked to mail it now; without
                                    // one the address is kept in EMAIL_ENVIAR on the stored record
                                    // instead.
                                    if (!string.IsNullOrEmpty(NFSE[0].pdf))
                                    {
                                        //envia email automaticamente
                                        var response = new HttpResponseMessage();
                                        DatabaseHelper databaseHelper = new DatabaseHelper();
                                        await databaseHelper.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                        // The request carries the authorized CPF/CNPJ from
                                        // App.AUTORIZADO, the trade name from App.CLIENTERPS, the
                                        // client's address and the PDF link.
                                        var url = Nuvem.Url("http://invoice-backend.example/ENVIAR_PDF_EMAIL");
                                        var env = new ENVIARPDFEMAIL();
                                        env.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                        env.NOME_FANTASIA = App.CLIENTERPS.NOME;
                                        env.EMAIL_CLIENTE = EMAIL_CLIENTE;
                                        env.LINK_PDF = NFSE[0].pdf;
                                        var client_Email = new HttpClient();
                                        var conteudo = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(env), Encoding.UTF8, "application/json");
                                        response = await client_Email.PostAsync(url, conteudo).ConfigureAwait(true);
                                        string VOLTA = string.Empty;

                                        if (response.IsSuccessStatusCode)
                                        {
                                            var Res = response.Content.ReadAsStringAsync();
                                            // The reply is a JSON string; only the exact value ok
                                            // counts as sent, and any other text shows the email
                                            // error.
                                            VOLTA = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Res.Result);

                                            if (VOLTA == "ok")
                                            {
                                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Email", "PDF enviado", "Ok").ConfigureAwait(true);
                                            }
                                            else
                                            {
                                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro Email", "Erro ao enviar PDF.", "Ok").ConfigureAwait(true);
                                            }

                                        }
                                        else
                                        {
                                            var message = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem." + VOLTA, "Ok").ConfigureAwait(true);
                                        }
                                    }
                                    else
                                    {
                                        RPS.EMAIL_ENVIAR = EMAIL_CLIENTE;
                                    }
                                }
                            }
                        }

                    }
                    else if (App.USA_IMPRESSORA == true)
                    {
                        // Reached when the query returned no id and a printer is in use. The
                        // provisional receipt is built from the submission reply RETORNO rather
                        // than from an issued note, with the same single-retry rule.
                        var opcao = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("NFSe/RPS Provisório", "Imprime comprovante provisório da NFSe/RPS ?", "Sim", "Não").ConfigureAwait(true);
                        if (opcao)
                        {
                            ImprimeRecibo PR = new ImprimeRecibo();
                            if (!await PR.Imprime_NFSe_Provisorio(RETORNO).ConfigureAwait(true))
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora está LIGADA ou se foi Programada !!!!", "OK").ConfigureAwait(true);

                                opcao = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("NFSe/RPS", "Deseja tentar de Novo ?", "Sim", "Não").ConfigureAwait(true);
                                if (opcao)
                                {
                                    if (!await PR.Imprime_NFSe_Provisorio(RETORNO).ConfigureAwait(true))
                                    {
                                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro de novo !!", "Verificar se Impressora está LIGADA ou se foi Programada. Para obter cupom, LIGUE/CONFIGURE a impressora, exclua o carro e faça nova entrada !!!!", "OK").ConfigureAwait(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Local RPS path: series and number come from the stored sequences, and RPS_NFSE
                // marks the record as RPS.
                var sequencial = await Pega_Sequencial.Pega_TODOS_SEQUENCIAIS().ConfigureAwait(true);
                RPS.NUMERO = sequencial.SEQUENCIAL_RPS;
                RPS.SERIE = sequencial.SERIE_RPS;
                RPS.VALOR = VALOR + ACRESCIMO - DESCONTO;
                RPS.CPF_CNPJ = CPF_CNPJ;
                RPS.RPS_NFSE = "RPS";

                ImprimeRecibo PR = new ImprimeRecibo();
                int tt = 0;
                string EMAIL_CLIENTE = "";

                // With plate entry on, the prompt cannot be cancelled and repeats until exactly
                // seven characters are entered, uppercased as typed; ABC1234 is accepted, ABC123
                // is asked again. The plate is held in EMAIL_CLIENTE and passed as the last
                // argument of ImprimeReciboRPS; with plate entry off an empty string is passed.
                if (App.PARAMETROS.ENTRADA_POR_PLACA == 1)
                {
                    do
                    {
                        var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig
                        {
                            Title = "Digite a PLACA",
                            Message = "",
                            IsCancellable = false,
                            InputType = Acr.UserDialogs.InputType.Name,
                            OnTextChanged = (args) =>
                            {
                                args.Value = args.Value.ToUpper();
                            }
                        }).ConfigureAwait(true);

                        tt = 0;
                        EMAIL_CLIENTE = result.Text;
                        tt = EMAIL_CLIENTE.Length;
                    } while (tt != 7);
                }

                await PR.ImprimeReciboRPS(CPF_CNPJ, NOME_CLIENTE, (VALOR + ACRESCIMO - DESCONTO), RPS.SERIE, RPS.NUMERO, EMAIL_CLIENTE).ConfigureAwait(true);
                // The second copy is offered only when a printer is in use; the first
                // ImprimeReciboRPS call above runs either way.
                if (App.USA_IMPRESSORA)
                {
                    var retorno = await Application.Current.MainPage.DisplayAlert("NFSe/RPS", "Imprime a Segunda Via Obrigatória ?", "Sim", "Não").ConfigureAwait(true);
                    if (retorno)
                    {
                        await PR.ImprimeReciboRPS(CPF_CNPJ, NOME_CLIENTE, (VALOR + ACRESCIMO - DESCONTO), RPS.SERIE, RPS.NUMERO, EMAIL_CLIENTE).ConfigureAwait(true);
                    }
                }


                // Called with true only after both receipts have used the number read at the start
                // of this branch.
                await Pega_Sequencial.Pega_SEQUENCIAL_RPS(true).ConfigureAwait(true);

            }


            // Shared by both paths: the record is tied to the authorized identifier and the
            // selected store. ACRESCIMO and DESCONTO are stored as zero because VALOR already
            // holds the net amount.
            RPS.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            RPS.NUMERO_LOJA = App.LOJA_SELECIONADA;
            RPS.ACRESCIMO = 0;
            RPS.DESCONTO = 0;
            RPS.GERADO = 0;
            RPS.RZ = 0;
            // END is not set anywhere above, so it is defaulted here; the other three guards cover
            // values copied from the queried note, which could be null.
            if (string.IsNullOrEmpty(RPS.END)) RPS.END = "";
            if (string.IsNullOrEmpty(RPS.AUTORIZACAO)) RPS.AUTORIZACAO = "";
            if (string.IsNullOrEmpty(RPS.LINK_PDF)) RPS.LINK_PDF = "";
            if (string.IsNullOrEmpty(RPS.LINK_XML)) RPS.LINK_XML = "";

            // Persists the assembled record through the repository created at the start; the
            // returned record replaces the local variable.
            RPS = await _gerarRPS.InsertRPS(RPS).ConfigureAwait(true);
        }
    }
}
