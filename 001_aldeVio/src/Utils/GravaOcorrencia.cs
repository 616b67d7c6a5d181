/*
 * Keeps a running tally record for the authorized identifier and the selected store. It asks the
 * repository for a record matching those values and the current time, and builds a zeroed record
 * when none is found. It then increments the counter for the given occurrence code and either
 * inserts or updates the record. App.AUTORIZADO, App.LOJA_SELECIONADA and App.COD_OPERADOR must be
 * set before the call.
 */
using aldeVio.Models;
using aldeVio.Services.Ocorrencia;
using System;
using System.Threading.Tasks;


namespace aldeVio.Utils
{

        public static class GravaOcorrencia
    {

        public static async Task<TAB_OCORRENCIAS> Grava_Ocorrencia( int OCORRENCIA , decimal VALOR)
        {
            Boolean INSERIR = true;

            IOcorrenciaRepository _ocorrenciaRepository = new OcorrenciaRepository();

            // This object only serves as the lookup criteria for GetOcorrencia; the record that
            // gets stored is built in novo.
            TAB_OCORRENCIAS _ocorrencia = new TAB_OCORRENCIAS();

            _ocorrencia.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            _ocorrencia.NUMERO_LOJA = App.LOJA_SELECIONADA;
            _ocorrencia.DATA_OCORRENCIA = DateTime.Now;

            TAB_OCORRENCIAS OCORRENCIA_ENCONTRADA = await _ocorrenciaRepository.GetOcorrencia(_ocorrencia);

            TAB_OCORRENCIAS novo = new TAB_OCORRENCIAS();

            // A found record is detected by a non-null IDENTIFICADOR, not by a null result. novo
            // then refers to the repository's own object, which is the one later passed to
            // UpdateOcorrencia.
            if (OCORRENCIA_ENCONTRADA.IDENTIFICADOR != null)
            {
                novo = OCORRENCIA_ENCONTRADA; 
            }


            if (OCORRENCIA_ENCONTRADA.IDENTIFICADOR == null)
            {
                // Every counter and value starts at zero so the switch below increments from a
                // known base. For example, a first call with code 9 and VALOR 12.50 stores
                // N_CONTA_CANCELADA 1 and VALOR_CONTA_CANCELADA 12.50.
                INSERIR = true;//apenas insere
                novo.INX = 1;
                novo.DATA_OCORRENCIA = DateTime.Now;
                novo.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                novo.NUMERO_LOJA = App.LOJA_SELECIONADA;
                novo.OPERADOR = App.COD_OPERADOR;
                novo.N_CONTA_AVULSO = 0;
                novo.N_CONTA_COM_SERVICO = 0;
                novo.N_CONTA_EVENTO = 0;
                novo.N_CONTA_SALA = 0;
                novo.N_CONTA_MENSAL = 0;
                novo.N_CONTA_CONVENIO = 0;
                novo.N_CONTA_TAB3 = 0;
                novo.N_DESCONTO_PROMOCAO = 0;
                novo.N_CONTA_COM_DESCONTO = 0;
                novo.N_CONTA_COM_ACRESCIMO = 0;
                novo.N_CONTA_CANCELADA = 0;
                novo.VALOR_CONTA_CANCELADA = 0;
                novo.N_SAIDA_NA_TOLERANCIA = 0;
                novo.N_CONTA_CORTESIA = 0;
                novo.N_CUPOM_PERDIDO = 0;
                novo.N_ULTIMO_RECIBO = 0;
                novo.N_ESTORNO = 0;
                novo.VALOR_ESTORNO = 0;
                novo.N_RELATORIO_EMITIDO = 0;
                novo.N_ABERTURA_TERMINAL = 0;
                novo.N_DATA_ALTERADA = 0;
                novo.N_ESTORNO_SERVICO = 0;
                novo.N_RECEBS_MENSALIDADE = 0;
                novo.N_RECEBS_SALA = 0;
                novo.N_RECEBS_DEBIT_CONVENIO = 0;
                novo.RZ = 0;

            }
            else
            {
                INSERIR = false;//deve atualizar
            }
            // Only the listed codes change a counter, and only codes 9 and 27 also add VALOR to a
            // money total. Any other code leaves the counts as they were, but the record is still
            // inserted or updated.
            switch (OCORRENCIA)
            {
                case 9:
                    novo.N_CONTA_CANCELADA++;
                    novo.VALOR_CONTA_CANCELADA += VALOR;
                    break;
                case 6:
                    novo.N_CONTA_CORTESIA++;
                    break;
                case 8:
                    novo.N_CONTA_CONVENIO++;
                    break;
                case 20:
                    novo.N_CONTA_COM_SERVICO++;
                    break;
                case 23:
                    novo.N_CONTA_COM_DESCONTO++;
                    break;
                case 24:
                    novo.N_CONTA_COM_ACRESCIMO++;
                    break;                
                case 26:
                    novo.N_RELATORIO_EMITIDO++;
                    break;                
                case 27:
                    novo.N_ESTORNO_SERVICO++;
                    novo.VALOR_ESTORNO += VALOR; 
                    break;                
                case 30:
                    novo.N_RECEBS_DEBIT_CONVENIO++;
                    break;                
                case 29:
                    novo.N_CUPOM_PERDIDO++;
                    break;                
                default:
                    break;
            }

            // On insert, novo is replaced by what InsertOcorrencia returns, so the caller receives
            // the repository's version. After an update, the caller gets the local object.
            if (INSERIR)
            {
                novo = await _ocorrenciaRepository.InsertOcorrencia(novo);//INSERE

            }
            else
            {
                await _ocorrenciaRepository.UpdateOcorrencia(novo);//ATUALIZA
            }


           

            return novo;

        }


    }
    }
