/*
 * Wraps one TAB_PARAMETROS settings record for data binding. Each public property reads and writes
 * the matching member of _parametro and raises PropertyChanged so bound controls refresh. Several
 * setters also keep rules between flags: switching one flag of an exclusive pair to 1 clears its
 * partner, and a dependent flag is forced off while its prerequisite is 0. Derived view models
 * share the public fields and must assign _parametro before any property is touched, because every
 * getter and setter dereferences it.
 */
using aldeVio.Models;
using aldeVio.Services.Parametros;
using aldeVio.Validator.Parametros;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Essentials;
using aldeVio.Utils;
using System;

namespace aldeVio.ViewModels.Parametros
{
    /// <summary>
    /// Most properties are int flags that the setters compare only against 1 or 0. Any other
    /// integer is stored as given but never triggers a cross-flag rule.
    /// </summary>
    public class BaseParametroViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing record for every setting property below. Assigning a new record here raises no
        /// notification, so code that swaps it must notify each affected property name itself.
        /// </summary>
        public TAB_PARAMETROS _parametro;
        /// <summary>
        /// Assigned by derived view models and kept public so that any subclass can use the
        /// navigation, validator and repository directly.
        /// </summary>
        public INavigation _navigation;
        public ParametroValidador _parametroValidator;
        public IParametroRepository _parametroRepository;

        private string loadingMessage;
        private bool isbusy;

        /// <summary>
        /// Text for the busy overlay. Derived view models set it together with IsBusy and clear it
        /// to empty when the work ends.
        /// </summary>
        public string LoadingMessage
        {
            get => loadingMessage;
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Only stores the value and notifies. Derived view models read it as a reentrancy flag
        /// before they start work or navigate.
        /// </summary>
        public bool IsBusy
        {
            get => isbusy;

            set
            {
                isbusy = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Plate entry and sequential entry exclude each other. Writing 1 here zeroes
        /// ENTRADA_POR_SEQUENCIAL directly on the record, which bypasses its setter, so that
        /// setter's TIRA_FOTO side effect does not run. Writing 0 leaves the other flag alone, so
        /// both can end up 0.
        /// </summary>
        public int ENTRADA_POR_PLACA
        {
            get { return _parametro.ENTRADA_POR_PLACA; }
            set
            {
                _parametro.ENTRADA_POR_PLACA = value;
                if (_parametro.ENTRADA_POR_PLACA == 1)
                {
                    _parametro.ENTRADA_POR_SEQUENCIAL = 0;
                    NotifyPropertyChanged("ENTRADA_POR_SEQUENCIAL");
                }
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Writing 1 clears ENTRADA_POR_PLACA and forces TIRA_FOTO to 1. TIRA_FOTO is written on
        /// the record rather than through its setter, so PEDE_AVARIA and IMPRIME_FOTO_CUPOM are not
        /// touched.
        /// </summary>
        public int ENTRADA_POR_SEQUENCIAL
        {
            get { return _parametro.ENTRADA_POR_SEQUENCIAL; }
            set
            {
                _parametro.ENTRADA_POR_SEQUENCIAL = value;
                if (_parametro.ENTRADA_POR_SEQUENCIAL == 1)
                {
                    _parametro.ENTRADA_POR_PLACA = 0;
                    _parametro.TIRA_FOTO = 1;
                    NotifyPropertyChanged("ENTRADA_POR_PLACA");
                    NotifyPropertyChanged("TIRA_FOTO");
                }
                NotifyPropertyChanged();

            }
        }
        /// <summary>
        /// Has no guard of its own. It is only forced to 0 when TIRA_FOTO is set to 0, so it can be
        /// written as 1 while photos are off.
        /// </summary>
        public int IMPRIME_FOTO_CUPOM
        {
            get { return _parametro.IMPRIME_FOTO_CUPOM; }
            set
            {
                _parametro.IMPRIME_FOTO_CUPOM = value;
                NotifyPropertyChanged();
            }
        }
        public int VOLTA_INICIO_ENTRADA
        {
            get { return _parametro.VOLTA_INICIO_ENTRADA; }
            set
            {
                _parametro.VOLTA_INICIO_ENTRADA = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Asking for the plate by voice is kept only when the device OS major version is at least
        /// 8. That version is the text before the first dot of DeviceInfo.VersionString. For
        /// example "7.1.2" parses to 7, so a written 1 is stored as 0, and the notification still
        /// fires so the bound switch reads back 0. "10" parses to 10 and keeps the value.
        /// </summary>
        public int USA_VOZ_PEDE_PLACA
        {
            get { return _parametro.USA_VOZ_PEDE_PLACA; }
            set
            {
                _parametro.USA_VOZ_PEDE_PLACA = value;
                int x = Convert.ToInt16(DeviceInfo.VersionString.Split('.')[0]);
                if (x < 8)
                {
                    if (_parametro.USA_VOZ_PEDE_PLACA == 1)
                    {
                        _parametro.USA_VOZ_PEDE_PLACA = 0;
                    }
                }
                NotifyPropertyChanged();
            }
        }
        public int CONTROLA_BOX
        {
            get { return _parametro.CONTROLA_BOX; }
            set
            {
                _parametro.CONTROLA_BOX = value;
                NotifyPropertyChanged();
            }
        }
        public int CONTROLA_COR
        {
            get { return _parametro.CONTROLA_COR; }
            set
            {
                _parametro.CONTROLA_COR = value;
                NotifyPropertyChanged();
            }
        }
        public int CONTROLA_EVENTO
        {
            get { return _parametro.CONTROLA_EVENTO; }
            set
            {
                _parametro.CONTROLA_EVENTO = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Brand/model control and asking only for the manufacturer exclude each other. Writing 1
        /// here zeroes PEDE_SO_FABRICANTE on the record and notifies that property before this one.
        /// </summary>
        public int CONTROLA_MARCA_MODELO
        {
            get { return _parametro.CONTROLA_MARCA_MODELO; }
            set
            {
                _parametro.CONTROLA_MARCA_MODELO = value;
                if (_parametro.CONTROLA_MARCA_MODELO == 1)
                {
                    _parametro.PEDE_SO_FABRICANTE = 0;
                    NotifyPropertyChanged("PEDE_SO_FABRICANTE");
                }
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Mirror of CONTROLA_MARCA_MODELO: writing 1 here zeroes that flag, and writing 0 changes
        /// nothing else.
        /// </summary>
        public int PEDE_SO_FABRICANTE
        {
            get { return _parametro.PEDE_SO_FABRICANTE; }
            set
            {
                _parametro.PEDE_SO_FABRICANTE = value;

                if (_parametro.PEDE_SO_FABRICANTE == 1)
                {
                    _parametro.CONTROLA_MARCA_MODELO = 0;
                    NotifyPropertyChanged("CONTROLA_MARCA_MODELO");
                }
                NotifyPropertyChanged();
            }
        }
        public int PERGUNTA_IMPRIME
        {
            get { return _parametro.PERGUNTA_IMPRIME; }
            set
            {
                _parametro.PERGUNTA_IMPRIME = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Writing 0 also zeroes AVULSOS_SO_SERVICO. Here this property's own notification is
        /// raised before the dependent one. Writing 1 leaves AVULSOS_SO_SERVICO as stored.
        /// </summary>
        public int CONTROLA_SERVICO
        {
            get { return _parametro.CONTROLA_SERVICO; }
            set
            {
                _parametro.CONTROLA_SERVICO = value;
                NotifyPropertyChanged();
                if (_parametro.CONTROLA_SERVICO == 0)
                {
                    _parametro.AVULSOS_SO_SERVICO = 0;
                    NotifyPropertyChanged("AVULSOS_SO_SERVICO");
                }
            }
        }
        public int CONTROLA_VAGA_SALA
        {
            get { return _parametro.CONTROLA_VAGA_SALA; }
            set
            {
                _parametro.CONTROLA_VAGA_SALA = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Does not check CONTROLA_SERVICO when written. The link is enforced only from the
        /// CONTROLA_SERVICO setter.
        /// </summary>
        public int AVULSOS_SO_SERVICO
        {
            get { return _parametro.AVULSOS_SO_SERVICO; }
            set
            {
                _parametro.AVULSOS_SO_SERVICO = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Decimal amounts are stored without range checks here. Any limits come from
        /// _parametroValidator, which the derived view model runs before saving.
        /// </summary>
        public decimal VALOR_DESCONTO_PROMOCAO
        {
            get { return _parametro.VALOR_DESCONTO_PROMOCAO; }
            set
            {
                _parametro.VALOR_DESCONTO_PROMOCAO = value;
                NotifyPropertyChanged();
            }
        }
        public int EMITE_2_RECIBOS
        {
            get { return _parametro.EMITE_2_RECIBOS; }
            set
            {
                _parametro.EMITE_2_RECIBOS = value;
                NotifyPropertyChanged();
            }
        }

        public int EMITE_2_ENTRADAS
        {
            get { return _parametro.EMITE_2_ENTRADAS; }
            set
            {
                _parametro.EMITE_2_ENTRADAS = value;
                NotifyPropertyChanged();
            }
        }
        public int EMITE_RECIBO
        {
            get { return _parametro.EMITE_RECIBO; }
            set
            {
                _parametro.EMITE_RECIBO = value;
                NotifyPropertyChanged();
            }
        }
        public int EMITE_RECIBO_CONTA_ZERADA
        {
            get { return _parametro.EMITE_RECIBO_CONTA_ZERADA; }
            set
            {
                _parametro.EMITE_RECIBO_CONTA_ZERADA = value;
                NotifyPropertyChanged();
            }
        }
        public int EMITE_RECIBO_DIRETO
        {
            get { return _parametro.EMITE_RECIBO_DIRETO; }
            set
            {
                _parametro.EMITE_RECIBO_DIRETO = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// RPS and NFSE generation exclude each other. Writing 1 here notifies GERA_RPS first, then
        /// zeroes GERA_NFSE and notifies it. GERA_NFSE does the reverse.
        /// </summary>
        public int GERA_RPS
        {
            get { return _parametro.GERA_RPS; }
            set
            {
                _parametro.GERA_RPS = value;
                NotifyPropertyChanged();
                if (_parametro.GERA_RPS == 1)
                {
                    _parametro.GERA_NFSE = 0;
                    NotifyPropertyChanged("GERA_NFSE");
                }
            }
        }
        public int GERA_NFSE
        {
            get { return _parametro.GERA_NFSE; }
            set
            {
                _parametro.GERA_NFSE = value;
                NotifyPropertyChanged();
                if (_parametro.GERA_NFSE == 1)
                {
                    _parametro.GERA_RPS = 0;
                    NotifyPropertyChanged("GERA_RPS");
                }
            }
        }
        public decimal IMPOSTO_TOTAL
        {
            get { return _parametro.IMPOSTO_TOTAL; }
            set
            {
                _parametro.IMPOSTO_TOTAL = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Barcode and QR code printing exclude each other in the same way. Writing 0 to either
        /// leaves the other as it was.
        /// </summary>
        public int IMPRIME_CODIGO_BARRAS
        {
            get { return _parametro.IMPRIME_CODIGO_BARRAS; }
            set
            {
                _parametro.IMPRIME_CODIGO_BARRAS = value;
                NotifyPropertyChanged();
                if (_parametro.IMPRIME_CODIGO_BARRAS == 1)
                {
                    _parametro.IMPRIME_CODIGO_QRCODE = 0;
                    NotifyPropertyChanged("IMPRIME_CODIGO_QRCODE");
                }
            }
        }
        public int IMPRIME_CODIGO_QRCODE
        {
            get { return _parametro.IMPRIME_CODIGO_QRCODE; }
            set
            {
                _parametro.IMPRIME_CODIGO_QRCODE = value;
                NotifyPropertyChanged();

                if (_parametro.IMPRIME_CODIGO_QRCODE == 1)
                {
                    _parametro.IMPRIME_CODIGO_BARRAS = 0;
                    NotifyPropertyChanged("IMPRIME_CODIGO_BARRAS");
                }
            }
        }
        public int IMPRIME_CUPOM_ABERTURA
        {
            get { return _parametro.IMPRIME_CUPOM_ABERTURA; }
            set
            {
                _parametro.IMPRIME_CUPOM_ABERTURA = value;
                NotifyPropertyChanged();
            }
        }
        public int IMPRIME_MSG
        {
            get { return _parametro.IMPRIME_MSG; }
            set
            {
                _parametro.IMPRIME_MSG = value;
                NotifyPropertyChanged();
            }
        }
        public int NUMERO_LOJA
        {
            get { return _parametro.NUMERO_LOJA; }
            set
            {
                _parametro.NUMERO_LOJA = value;
                NotifyPropertyChanged();
            }
        }
        public int EVENTO_COM_AVULSO
        {
            get { return _parametro.EVENTO_COM_AVULSO; }
            set
            {
                _parametro.EVENTO_COM_AVULSO = value;
                NotifyPropertyChanged();
            }
        }
        public int PEDE_DECLARACAO_OBJETOS
        {
            get { return _parametro.PEDE_DECLARACAO_OBJETOS; }
            set
            {
                _parametro.PEDE_DECLARACAO_OBJETOS = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Damage prompting needs photos. While TIRA_FOTO is 0, any written value is replaced by 0
        /// before the notification. For example, writing 1 with TIRA_FOTO at 0 stores 0 and the
        /// switch springs back. When setting both from code, set TIRA_FOTO first.
        /// </summary>
        public int PEDE_AVARIA
        {
            get { return _parametro.PEDE_AVARIA; }
            set
            {
                _parametro.PEDE_AVARIA = value;
                if (_parametro.TIRA_FOTO == 0)
                {
                    _parametro.PEDE_AVARIA = 0;
                }
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Turning photos off zeroes both photo-dependent flags, PEDE_AVARIA and
        /// IMPRIME_FOTO_CUPOM, and notifies them. Turning photos back on restores neither.
        /// </summary>
        public int TIRA_FOTO
        {
            get { return _parametro.TIRA_FOTO; }
            set
            {
                _parametro.TIRA_FOTO = value;
                if (_parametro.TIRA_FOTO == 0)
                {
                    _parametro.PEDE_AVARIA = 0;
                    _parametro.IMPRIME_FOTO_CUPOM = 0;
                    NotifyPropertyChanged("PEDE_AVARIA");
                    NotifyPropertyChanged("IMPRIME_FOTO_CUPOM");
                }
                NotifyPropertyChanged();
            }
        }
        public int PEGA_DADOS_CLIENTE
        {
            get { return _parametro.PEGA_DADOS_CLIENTE; }
            set
            {
                _parametro.PEGA_DADOS_CLIENTE = value;
                NotifyPropertyChanged();
            }
        }
        public int PERMITE_DAR_CORTESIA
        {
            get { return _parametro.PERMITE_DAR_CORTESIA; }
            set
            {
                _parametro.PERMITE_DAR_CORTESIA = value;
                NotifyPropertyChanged();
            }
        }
        public int PERMITE_DAR_DESCONTO_ACRESCIMO
        {
            get { return _parametro.PERMITE_DAR_DESCONTO_ACRESCIMO; }
            set
            {
                _parametro.PERMITE_DAR_DESCONTO_ACRESCIMO = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Stored here as typed. The derived view model passes it through
        /// formatar_string.RemoverAcentuacao only at save time.
        /// </summary>
        public string SERVICO_RPS
        {
            get { return _parametro.SERVICO_RPS; }
            set
            {
                _parametro.SERVICO_RPS = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Numeric settings such as this hour value are stored unchecked; validation happens only
        /// when the record is saved.
        /// </summary>
        public int QUE_HORA_APOS
        {
            get { return _parametro.QUE_HORA_APOS; }
            set
            {
                _parametro.QUE_HORA_APOS = value;
                NotifyPropertyChanged();
            }
        }
        public int TABELA_APOS_HORA
        {
            get { return _parametro.TABELA_APOS_HORA; }
            set
            {
                _parametro.TABELA_APOS_HORA = value;
                NotifyPropertyChanged();
            }
        }
        public int TEMPO_PROMOCAO
        {
            get { return _parametro.TEMPO_PROMOCAO; }
            set
            {
                _parametro.TEMPO_PROMOCAO = value;
                NotifyPropertyChanged();
            }
        }
        public int PEDE_TAB_ENTRADA
        {
            get { return _parametro.PEDE_TAB_ENTRADA; }
            set
            {
                _parametro.PEDE_TAB_ENTRADA = value;
                NotifyPropertyChanged();
            }
        }
        public int TOLERANCIA_ENTRADA
        {
            get { return _parametro.TOLERANCIA_ENTRADA; }
            set
            {
                _parametro.TOLERANCIA_ENTRADA = value;
                NotifyPropertyChanged();
            }
        }
        public int TOLERANCIA_MINUTOS_SAIDA
        {
            get { return _parametro.TOLERANCIA_MINUTOS_SAIDA; }
            set
            {
                _parametro.TOLERANCIA_MINUTOS_SAIDA = value;
                NotifyPropertyChanged();
            }
        }
        public int TROCA_TABELA_APOS
        {
            get { return _parametro.TROCA_TABELA_APOS; }
            set
            {
                _parametro.TROCA_TABELA_APOS = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_PROMOCAO
        {
            get { return _parametro.USA_PROMOCAO; }
            set
            {
                _parametro.USA_PROMOCAO = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_RECALCULO
        {
            get { return _parametro.USA_RECALCULO; }
            set
            {
                _parametro.USA_RECALCULO = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// The per-weekday table flags are independent of each other; no setter links them.
        /// </summary>
        public int USA_TABELA_DOMINGO
        {
            get { return _parametro.USA_TABELA_DOMINGO; }
            set
            {
                _parametro.USA_TABELA_DOMINGO = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_SEGUNDA
        {
            get { return _parametro.USA_TABELA_SEGUNDA; }
            set
            {
                _parametro.USA_TABELA_SEGUNDA = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_TERCA
        {
            get { return _parametro.USA_TABELA_TERCA; }
            set
            {
                _parametro.USA_TABELA_TERCA = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_QUARTA
        {
            get { return _parametro.USA_TABELA_QUARTA; }
            set
            {
                _parametro.USA_TABELA_QUARTA = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_QUINTA
        {
            get { return _parametro.USA_TABELA_QUINTA; }
            set
            {
                _parametro.USA_TABELA_QUINTA = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_SEXTA
        {
            get { return _parametro.USA_TABELA_SEXTA; }
            set
            {
                _parametro.USA_TABELA_SEXTA = value;
                NotifyPropertyChanged();
            }
        }
        public int USA_TABELA_SABADO
        {
            get { return _parametro.USA_TABELA_SABADO; }
            set
            {
                _parametro.USA_TABELA_SABADO = value;
                NotifyPropertyChanged();
            }
        }
        public int ZERA_SEQ_ENTRADA
        {
            get { return _parametro.ZERA_SEQ_ENTRADA; }
            set
            {
                _parametro.ZERA_SEQ_ENTRADA = value;
                NotifyPropertyChanged();
            }
        }
        public decimal TABELA_LIMITA_VALOR_MAXIMO_CONTA
        {
            get { return _parametro.TABELA_LIMITA_VALOR_MAXIMO_CONTA; }
            set
            {
                _parametro.TABELA_LIMITA_VALOR_MAXIMO_CONTA = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Raised by every property setter, and also by derived view models after they replace the
        /// whole record.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling setter's name automatically. The literal names
        /// passed for cross-property updates must match the property names exactly, or the bindings
        /// will not refresh.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
