/*
 * Builds ESC/POS byte streams and sends them to a printer chosen from a list that mixes Bluetooth
 * device names with four fixed network entries. One command assembles a sample page of text
 * styles, alignments, QR codes, barcodes and a paper cut, then sends it. The other command takes a
 * photo, posts it as JSON to a web service and sends the printable bytes returned. All formatting
 * helpers feed one shared byte buffer, so `_command` must be set before they run and the buffer
 * must be cleared between jobs. The four network names are sent over a TCP socket, and every other
 * name goes to the Bluetooth service.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows.Input;
using Vip.PrinterESCPOS.Interfaces.Command;
using Vip.PrinterESCPOS.Enums;
using Vip.PrinterESCPOS.EscPosCommands;
using Xamarin.Forms;
using System.ComponentModel;
using System.Net.Http;
using System.Text;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Newtonsoft.Json;
using aldeVio.Helpers;
using aldeVio.Models;
using Xamarin.Essentials;
using Plugin.Media;
using System.IO;
using aldeVio.Utils;
using Plugin.Media.Abstractions;

namespace aldeVio.PrinterBT
{
    /// <summary>
    /// Exposes bindable state to the page and raises change events only for `LoadingMessage` and
    /// `IsBusy`.
    /// </summary>
    public class PrintPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the whole pending print job. Each append copies it into a new, longer array, and
        /// `null` means an empty job.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// A single static client is shared by every instance for the photo upload.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Is assigned only inside `PrintQrCodeCommand`, so the GUI helpers and the `Cols*`
        /// properties dereference it only after that command has started.
        /// </summary>
        private IPrintCommand _command;

        private readonly IBlueToothService _blueToothService;

        /// <summary>
        /// Passes the column counts through from the active ESC/POS command set, so they are valid
        /// only once `_command` is set.
        /// </summary>
        public int ColsNomal => _command.ColsNomal;
        public int ColsCondensed => _command.ColsCondensed;
        public int ColsExpanded => _command.ColsExpanded;

        /// <summary>
        /// Receives the file path of the most recent photo taken in `PrintCommand`.
        /// </summary>
        string CAMINHO_FOTO_TIRADA = String.Empty;

        /// <summary>
        /// Resolves the platform Bluetooth service before `BindDeviceList` uses it, then sets the
        /// default brightness.
        /// </summary>
        public PrintPageViewModel()
        {
            _blueToothService = DependencyService.Get<IBlueToothService>();


            BindDeviceList();
            // With 125 here, `PrintCommand` adds "-b125" to the image parameters unless the page
            // changes `BRILHO` first.
            BRILHO = 125;
        }

        private IList<string> _deviceList { get; set; }
        /// <summary>
        /// Creates an `ObservableCollection` on first read, so `BindDeviceList` can call `Clear`
        /// and `Add` without a null check.
        /// </summary>
        public IList<string> DeviceList
        {
            get
            {
                if (_deviceList == null)
                {
                    _deviceList = new System.Collections.ObjectModel.ObservableCollection<string>();
                }

                return _deviceList;
            }
            set { _deviceList = value; }
        }

        private string _printMessage { get; set; }
        public string PrintMessage
        {
            get { return _printMessage; }
            set { _printMessage = value; }
        }

        private string _selectedDevice { get; set; }
        public string SelectedDevice
        {
            get { return _selectedDevice; }
            set { _selectedDevice = value; }
        }

        private int _brilho { get; set; }
        /// <summary>
        /// Is read only when `PrintCommand` builds `PARAMETROS_EPSON`, where it becomes the second
        /// "-b" option.
        /// </summary>
        public int BRILHO
        {
            get { return _brilho; }
            set { _brilho = value; }
        }

        private int _densidade { get; set; }
        public int DENSIDADE
        {
            get { return _densidade; }
            set { _densidade = value; }
        }

        private int _dpi { get; set; }
        public int DPI
        {
            get { return _dpi; }
            set { _dpi = value; }
        }


        private string loadingMessage { get; set; }
        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
        }

        private bool isbusy { get; set; }
        /// <summary>
        /// Notifies through its setter, so the activity indicator bound to it updates.
        /// </summary>
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// `CallerMemberName` fills in the calling property's name when no argument is given,
        /// although both callers pass it explicitly.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns a new `Command` on each read. Each run rebuilds the test page from an empty
        /// buffer and then sends it.
        /// </summary>
        public ICommand PrintQrCodeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    
                    // Without a selection there is no destination for the bytes, so the command
                    // alerts and stops before it touches the buffer.
                    if (SelectedDevice == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Selecionar Impressora !!!", "OK").ConfigureAwait(true);
                        return;
                    }

                    IsBusy = true;
                    loadingMessage = "lendo...";
                    await Task.Delay(App.DelayIsBusy);// through a delay so ActivityIndicator gets time to start

                    _buffer = null;
                    try
                    {
                        // A fresh `EscPos` instance supplies every command sequence used by the
                        // helpers below.
                        _command = new EscPos();

                        AlignLeft();
                       
                        // Later appends keep this width until another width call, so the page
                        // resets it before each section.
                        NormalWidth();
                        Append("TESTE DE impressao -- 32 COLUNAS");
                        Append("12345678901234567890123456789012");

                        Append("Texto Normal");
                        ItalicMode("Texto Italico");
                        BoldMode("Texto Negrito");
                        UnderlineMode("Texto Sublinhado");
                        // The state overload switches expanded mode on until the matching `Off`
                        // call. That is why the two sample lines in between print expanded.
                        ExpandedMode(PrinterModeState.On);
                        Append("Texto Expandidox");
                        Append("1234567890123456");
                        ExpandedMode(PrinterModeState.Off);

                        CondensedMode(PrinterModeState.On);
                        Append("Texto condensado 42 colunas");
                        Append("123456789012345678901234567890123456789012");
                        CondensedMode(PrinterModeState.Off);

                        // Sets a wider font for the next two lines. `NormalWidth` below restores
                        // the default, after the `DoubleWidth3` pair has printed.
                        DoubleWidth2();
                        Append("Largura Fonte 2");
                        Append("1234567890123456");
                        DoubleWidth3();
                        Append("LarguraFte");
                        Append("1234567890");
                        NormalWidth();

                        Append("Largura normal");

                        AlignRight();
                        Append("Texto alinhado a direita");

                        AlignCenter();
                        Append("Texto alinhado ao centro");

                        AlignLeft();
                        Append("Texto alinhado a esquerda");

                        AlignCenter();
                        Append("Qrcode 0");
                        QrCode("123456", QrCodeSize.Size0);

                        Append("Qrcode 1");
                        QrCode("123456", QrCodeSize.Size1);

                        Append("Qrcode 2");
                        QrCode("123456", QrCodeSize.Size2);

                        Append("Barcode 39");
                        Code39("123456789");

                        Append("Barcode 128");
                        Code128("123456789");

                        
                        Append("Barcode Ean13");
                        Ean13("1234567890123");//need 13 digits

                        Append("Final de Teste :)");
                        // Makes the cut the last bytes of the job, after all content.
                        PartialPaperCut();

                     

                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", ex.ToString(), "OK").ConfigureAwait(true);
                    }

                    try
                    {
                        // These four names are the network entries added in `BindDeviceList`. Any
                        // other selection is treated as a Bluetooth device name.
                        if (SelectedDevice == "Epson WiFi" || SelectedDevice == "Epson" || SelectedDevice == "Tanca" || SelectedDevice == "Bema")
                        {
                            // Each address is passed through `Nuvem.Impressora`, and the socket
                            // connects to the value it returns on port 9100.
                            Socket sender = new Socket(SocketType.Stream, 
                                ProtocolType.IP);

                            if (SelectedDevice == "Epson")
                            {
                                sender.Connect(Nuvem.Impressora("192.168.0.191"), 9100);
                            }
                            else if (SelectedDevice == "Epson WiFi")
                            {
                                sender.Connect(Nuvem.Impressora("192.168.0.231"), 9100);
                            }
                            else if (SelectedDevice == "Tanca")
                            {
                                sender.Connect(Nuvem.Impressora("192.168.0.87"), 9100);
                            }
                            else if (SelectedDevice == "Bema")
                            {
                                sender.Connect(Nuvem.Impressora("192.168.0.216"), 9100);
                            }
                            else
                            {
                                return;
                            }

                            // The whole buffer is sent in one call, and the socket is closed right
                            // after.
                            sender.Send(_buffer);
                            sender.Close();

                        }
                        else
                        {
                            // `ConfigureAwait(true)` resumes on the captured context, which the
                            // alert and property updates after it rely on.
                            await _blueToothService.Print(SelectedDevice, _buffer).ConfigureAwait(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", ex.ToString(), "OK").ConfigureAwait(true);
                    }

                    // Clearing the buffer here means the next job does not start with this page's
                    // bytes.
                    IsBusy = false;
                    loadingMessage = "";
                    _buffer = null;
                });
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                // Runs in this order: take a photo, upload it with store data, then print the
                // bytes the service returns. The flow takes one of two routes, the socket or
                // Bluetooth.
                return new Command(async () =>
                {
                   

                    if (SelectedDevice == null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Selecionar Impressora !!!", "OK").ConfigureAwait(true);
                        return;
                    }

                    IsBusy = true;

                    loadingMessage = "Tratando Imagem";
                    await Task.Delay(App.DelayIsBusy);// through a delay so ActivityIndicator gets time to start

                    // Any exception inside this block is caught and shown in an alert, and the busy
                    // state is then cleared below.
                    try
                    {
                        // Every failure from here to the final print, including the camera, file,
                        // HTTP and printer steps, lands in the single catch that shows
                        // `ex.ToString()`.
                        var _mediaStorage = CrossMedia.Current;

                        // `CustomPhotoSize` applies to `PhotoSize.Custom` and scales the photo to
                        // 15 percent. `CompressionQuality` 50 also reduces the JPEG size before
                        // upload.
                        StoreCameraMediaOptions options = new StoreCameraMediaOptions
                        {
                            Directory = "Images",
                            SaveToAlbum = false,
                            Name = "lordafen.jpg",
                            CompressionQuality = 50,
#pragma warning disable CS0618
                            PhotoSize = Plugin.Media.Abstractions.PhotoSize.Custom,
#pragma warning restore CS0618
                            CustomPhotoSize = 15

                        };

                        var file = await _mediaStorage.TakePhotoAsync(options).ConfigureAwait(true);

                        // A null result from the camera ends the command quietly after clearing
                        // the busy state, and nothing is uploaded.
                        if (file == null)
                        {
                            IsBusy = false;
                            loadingMessage = "";
                            return;
                        }


                      

                        string alp = file.AlbumPath;
                        string altp = file.Path;

                        CAMINHO_FOTO_TIRADA = altp;

                        byte[] imageArray = File.ReadAllBytes(altp);
                        int lengh = imageArray.Length;

                       


                        Interface_App_WebAPI TIPO = new Interface_App_WebAPI();

                        // The 300 by 300 size and the option string below are sent to the service
                        // together with the raw JPEG bytes.
                        TIPO.LARGURA = 300;
                        TIPO.ALTURA = 300;

                        // With `BRILHO` at 125 this builds "/c -2s -58mm -center -b16 -b125 -h80
                        // -180dpi -errdiff -bmp ". Because of the trailing space, every option is
                        // separated by a space.
                        TIPO.PARAMETROS_EPSON = "/c -2s -58mm -center " + "-b16 " + "-b" + BRILHO.ToString() + " -h80 " + "-180dpi " + "-errdiff " + "-bmp " ;

                        // The service's response carries this flag back, and that returned value
                        // decides the extra receipt in the Bluetooth branch.
                        TIPO.USA_ALPR = 1; //Imprimir no formato Alpr

                        TIPO.IMAGEM = imageArray;

                        // App.CLIENTERPS and App.AUTORIZADO must already be set; a null here
                        // throws into the catch below.
                        TIPO.IDENTIFICADOR = App.CLIENTERPS.IDENTIFICADOR;

                        TIPO.SERIAL_APARELHO = App.AUTORIZADO.SERIAL_APARELHO;
                        TIPO.NUMERO_LOJA = App.CLIENTERPS.NUMERO_LOJA;
                        TIPO.NOME_REVENDA = App.CLIENTERPS.NOME_REVENDA;
                        TIPO.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                        TIPO.NOME = App.AUTORIZADO.NOME_LOJA;

                        // The server check is awaited before the URL is resolved, so it finishes
                        // before any upload starts.
                        DatabaseHelper helper = new DatabaseHelper();
                        await helper.Verifica_Atualizando_Servidor().ConfigureAwait(true);

                        // The literal is passed through `Nuvem.Url`, and its return value is the
                        // endpoint that is posted to.
                        string valor_baseurl = aldeVio.Helpers.Nuvem.Url("https://photo-service.example/api/Foto"); 

                        // Newtonsoft serializes the `byte[]` `IMAGEM` as a Base64 string inside
                        // the JSON body.
                        var json = JsonConvert.SerializeObject(TIPO);
                        var data = new StringContent(json, Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync(valor_baseurl, data).ConfigureAwait(true);
                        // A non-success status skips printing entirely. Only the body is read, and
                        // the busy state is cleared further down.
                        if (response.IsSuccessStatusCode)
                        {
                            var responseBody = response.Content.ReadAsStringAsync();
                            // `.Result` blocks until the body string is read, then the whole
                            // response is parsed as the same type that was sent.
                            Interface_App_WebAPI dados_foto = JsonConvert.DeserializeObject<Interface_App_WebAPI>(responseBody.Result);
                            loadingMessage = "Imprimindo Imagem";
                            // These are the same four network names as the test-page command. Here
                            // the socket sends `BIN_EPSON_API` from the response instead of the
                            // local buffer.
                            if (SelectedDevice == "Epson WiFi" || SelectedDevice == "Epson" || SelectedDevice == "Tanca" || SelectedDevice == "Bema")
                            {

                                Socket sender = new Socket(SocketType.Stream,
                                        ProtocolType.IP);

                                if (SelectedDevice == "Epson")
                                {
                                    sender.Connect(Nuvem.Impressora("192.168.0.191"), 9100);
                                }
                                else if (SelectedDevice == "Epson WiFi")
                                {
                                    sender.Connect(Nuvem.Impressora("192.168.0.231"), 9100);
                                }
                                else if (SelectedDevice == "Bema")
                                {
                                    sender.Connect(Nuvem.Impressora("192.168.0.216"), 9100);
                                }
                                else if (SelectedDevice == "Tanca")
                                {
                                    sender.Connect(Nuvem.Impressora("192.168.0.87"), 9100);
                                }
                                else
                                {
                                    return;
                                }
                                sender.Send(dados_foto.BIN_EPSON_API);
                                sender.Close();
                            }
                            else
                            {
                                // Replaces the request object with the response, so `USA_ALPR`
                                // below is the value the service returned.
                                TIPO = dados_foto;
                                await _blueToothService.Print(SelectedDevice, TIPO.BIN_EPSON_API).ConfigureAwait(true);
                                if (TIPO.USA_ALPR == 1) //Imprimir na outra impressora se USA_ALPR == 1
                                {
                                    string placa_reconhecida = dados_foto.PLACA_API;
                                    // Underscores become spaces, then the text is upper-cased and
                                    // trimmed. For example, "fiat" becomes "FIAT".
                                    string marca_reconhecida = dados_foto.MARCA_API.Replace('_', ' ').ToUpper().Trim();
                                    // Removes the brand from the model. "fiat_uno_mille" becomes
                                    // "FIAT UNO MILLE", then " UNO MILLE" once "FIAT" is removed,
                                    // and finally "UNO MILLE" after trimming.
                                    string modelo_reconhecido = dados_foto.MODELO_API.Replace('_', ' ').ToUpper().Replace(marca_reconhecida, "").Trim();
                                    ImprimeRecibo imprime_recibo = new ImprimeRecibo();
                                    await imprime_recibo.Imprime_Teste(placa_reconhecida, marca_reconhecida, modelo_reconhecido).ConfigureAwait(true);
                                }
                            }

                        }
                        else
                        {
                            // On failure the body is read and discarded. No alert is shown.
                            await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                        }
                        response.Dispose();
                    }
                    catch (Exception ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", ex.ToString(), "OK").ConfigureAwait(true);

                    }
                   

                    IsBusy = false;
                    loadingMessage = "";
                });
            }
        }

        /// <summary>
        /// Called once from the constructor. Bluetooth names come first and the four network
        /// entries follow.
        /// </summary>
        private void BindDeviceList()
        {
            IList<string> blueToothDevices = _blueToothService.GetDeviceList();

            // Clearing first stops entries from being duplicated if the list is rebuilt.
            DeviceList.Clear();

            foreach (var device in blueToothDevices)
            {
                DeviceList.Add(device);
            }

            // These exact strings are the ones the print commands compare `SelectedDevice` against
            // to choose the socket route.
            DeviceList.Add("Epson");
            DeviceList.Add("Epson WiFi");
            DeviceList.Add("Tanca");
            DeviceList.Add("Bema");
        }

        #region Methods for GUI

        /// <summary>
        /// The string overloads format a whole piece of text in one style, as used for the test
        /// page lines. The state overloads switch a mode on or off for the appends that follow.
        /// </summary>
        public void ItalicMode(string value)
        {
            Append(_command.FontMode.Italic(value));
        }

        public void ItalicMode(PrinterModeState state)
        {
            Append(_command.FontMode.Italic(state));
        }

        public void BoldMode(string value)
        {
            Append(_command.FontMode.Bold(value));
        }

        public void BoldMode(PrinterModeState state)
        {
            Append(_command.FontMode.Bold(state));
        }

        public void UnderlineMode(string value)
        {
            Append(_command.FontMode.Underline(value));
        }

        public void UnderlineMode(PrinterModeState state)
        {
            Append(_command.FontMode.Underline(state));
        }

        public void ExpandedMode(string value)
        {
            Append(_command.FontMode.Expanded(value));
        }

        public void ExpandedMode(PrinterModeState state)
        {
            Append(_command.FontMode.Expanded(state));
        }
        
        public void CondensedMode(string value)
        {
            Append(_command.FontMode.Condensed(value));
        }

        public void CondensedMode(PrinterModeState state)
        {
            Append(_command.FontMode.Condensed(state));
        }

        /// <summary>
        /// Each helper in this region appends one command sequence from `_command` to `_buffer`, so
        /// the order of calls is the order the printer receives them.
        /// </summary>
        public void NormalWidth()
        {
            Append(_command.FontWidth.Normal());
        }

        public void DoubleWidth2()
        {
            Append(_command.FontWidth.DoubleWidth2());
        }

        public void DoubleWidth3()
        {
            Append(_command.FontWidth.DoubleWidth3());
        }

        public void AlignLeft()
        {
            Append(_command.Alignment.Left());
        }

        public void AlignRight()
        {
            Append(_command.Alignment.Right());
        }

        public void AlignCenter()
        {
            Append(_command.Alignment.Center());
        }

        public void FullPaperCut()
        {
            Append(_command.PaperCut.Full());
        }

        public void PartialPaperCut()
        {
            Append(_command.PaperCut.Partial());
        }

        public void OpenDrawer()
        {
            Append(_command.Drawer.Open());
        }

        public void QrCode(string qrData)
        {
            Append(_command.QrCodePrint.Print(qrData));
        }

        public void QrCode(string qrData, QrCodeSize qrCodeSize)
        {
            Append(_command.QrCodePrint.Print(qrData, qrCodeSize));
        }

        public void Code128(string code)
        {
            Append(_command.BarCode.Code128(code));
        }

        public void Code39(string code)
        {
            Append(_command.BarCode.Code39(code));
        }

        public void Ean13(string code)
        {
            Append(_command.BarCode.Ean13(code));
        }

        

        #endregion

        #region Methods for Model
        public void Append(string value)
        {
            AppendString(value, true);
        }

        /// <summary>
        /// A null array is ignored. Otherwise the old buffer and the new bytes are joined, so 10
        /// buffered bytes plus 3 give a new 13-byte array.
        /// </summary>
        public void Append(byte[] value)
        {
            if(value == null)
            {
                return;
            }

            // Builds a new list from the current buffer each time, so each append costs time in
            // proportion to the job size so far.
            List<byte> printData = new List<byte>();

            if (_buffer != null)
            {
                printData.AddRange(_buffer);
            }

            printData.AddRange(value);

            _buffer = printData.ToArray();
        }

        public void AppendWithoutLf(string value)
        {
            AppendString(value, false); 
        }

        /// <summary>
        /// Null or empty text adds nothing, not even the line feed. A blank line therefore needs
        /// `NewLine`, not `Append("")`.
        /// </summary>
        private void AppendString(string value, bool useLf)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // `Append` adds "\n" so each call prints as its own line. `AppendWithoutLf` leaves the
            // text open for more on the same line.
            if(useLf)
            {
                value += "\n";
            }

            List<byte> printData = new List<byte>();

            if (_buffer != null)
            {
                printData.AddRange(_buffer);
            }
            // Encodes with code page 850, so the accented Portuguese characters become single
            // bytes.
            byte[] bytes = Encoding.GetEncoding(850).GetBytes(value);
            printData.AddRange(bytes);

            _buffer = printData.ToArray();
        }

        /// <summary>
        /// Goes through `Append`, so the bytes written are "\r\n".
        /// </summary>
        public void NewLine()
        {
            this.Append("\r");
        }

        /// <summary>
        /// Counts from 1 up to `lines - 1`. `NewLines(3)` calls `NewLine` twice, and any value of 0
        /// or 1 calls it zero times.
        /// </summary>
        public void NewLines(int lines)
        {
            for (int i = 1; i < lines; i++)
            {
                this.NewLine();
            }
        }

        /// <summary>
        /// After this, the next append starts a new job from empty.
        /// </summary>
        public void Clear()
        {
            _buffer = null;
        }

        #endregion
    }


}
