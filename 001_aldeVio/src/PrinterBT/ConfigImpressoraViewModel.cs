/*
 * Holds the printer settings behind a settings screen as bindable properties that raise
 * PropertyChanged. The constructor reads these settings from Xamarin.Essentials Preferences, and
 * the save command writes them back. The device list is built from the Bluetooth service's names,
 * with a "NENHUMA" entry before them and three fixed network entries after them. Picking a device
 * through SelectedDevice copies its name into NOME_IMPRESSORA_BLUETOOTH and adjusts the roll-width
 * and Wi-Fi settings from substrings of that name. Both loading and saving set the app-wide
 * App.USA_IMPRESSORA flag, which is false only when the selection is "NENHUMA".
 */
using System;
using System.Net;

using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using aldeVio.Utils;
using aldeVio.Services;
using Xamarin.Essentials;
using Acr.UserDialogs;
using System.Drawing;
using aldeVio.Models;

namespace aldeVio.PrinterBT
{
    class ConfigImpressoraViewModel : INotifyPropertyChanged
    {

        public TAB_PARAMETROS _parametro;
        private string _bluetooth { get; set; }
        public string NOME_IMPRESSORA_BLUETOOTH { get { return _bluetooth; } set { _bluetooth = value; NotifyPropertyChanged(); } }
        private string _linhasRodape { get; set; }
        public string LINHAS_RODAPE { get { return _linhasRodape; } set { _linhasRodape = value; NotifyPropertyChanged(); } }
        private bool _wifi { get; set; }
        public bool USA_WIFI { get { return _wifi; } set { _wifi = value; NotifyPropertyChanged(); } }

        private string _IPwifi { get; set; }
        public string IP_WIFI { get { return _IPwifi; } set { _IPwifi = value; NotifyPropertyChanged(); } }

        private bool bobina58 { get; set; }

        private readonly IBlueToothService _blueToothService;
        public INavigation _navigation;

        public bool BOBINA58 { get { return bobina58; } set { bobina58 = value; NotifyPropertyChanged(); } }

        private string _brilho { get; set; }
        public string BRILHO { get { return _brilho; } set { _brilho = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Backing list for DeviceList, which creates it on first read.
        /// </summary>
        IList<string> _deviceList { get; set; }
        public ICommand SalvarCommand { get; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand IPPadraoCommand { get; private set; }

        private string loadingMessage { get; set; }

        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }
        private bool isbusy { get; set; }
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ConfigImpressoraViewModel(INavigation navigation)
        {
            _navigation = navigation;

            SalvarCommand = new Command(() =>
            {
                ExecuteSalvar();
            });

            BACKTOHOME = new Command(() =>
            {
                VoltarInicio();
            });
            IPPadraoCommand = new Command(() =>
            {
                ProgramarIPPadrao();
            });

            // The service must be fetched before BindDeviceList runs, because that method calls it
            // straight away.
            _blueToothService = DependencyService.Get<IBlueToothService>();
            BindDeviceList();
            _parametro = App.PARAMETROS;

            // This key falls back to an empty string when it was never saved. The catch below
            // resets the stored key but leaves this property as already read.
            NOME_IMPRESSORA_BLUETOOTH = Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", "");

            // If a stored value has a type that does not match its Get call, the fallback
            // resets these keys and their fields to the defaults.
            try
            {
                LINHAS_RODAPE = Preferences.Get("LINHAS_RODAPE", "5");
                USA_WIFI = Preferences.Get("USA_WIFI", false);
                IP_WIFI = Preferences.Get("IP_WIFI", "192.168.0.191");
                BOBINA58 = Preferences.Get("BOBINA58", true);
                BRILHO = Preferences.Get("BRILHO", "115");

            }
            catch
            {
                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "");
                Preferences.Set("LINHAS_RODAPE", "5");
                LINHAS_RODAPE = "5";
                Preferences.Set("USA_WIFI", false);
                USA_WIFI = false;
                Preferences.Set("IP_WIFI", "192.168.0.191");
                IP_WIFI = "192.168.0.191";
                Preferences.Set("BOBINA58", true);
                BOBINA58 = true;
                Preferences.Set("BRILHO", "115");
                BRILHO = "115";
            }


            // Raises the five change events once more, whichever path ran above.
            NotifyPropertyChanged(nameof(LINHAS_RODAPE));
            NotifyPropertyChanged(nameof(USA_WIFI));
            NotifyPropertyChanged(nameof(IP_WIFI));
            NotifyPropertyChanged(nameof(BOBINA58));
            NotifyPropertyChanged(nameof(BRILHO));


            // Writes the backing field rather than SelectedDevice, so the setter's model-based
            // adjustments do not run at load and the loaded values stay as stored.
            _selectedDevice = NOME_IMPRESSORA_BLUETOOTH;

            // "NENHUMA" is the first entry BindDeviceList adds. Any other value turns printing on.
            if (_selectedDevice == "NENHUMA")
            {
                App.USA_IMPRESSORA = false;
            }
            else
            {
                App.USA_IMPRESSORA = true;
            }
            IsBusy = false;
        }
        private void VoltarInicio()
        {
            // While IsBusy is true, the back command does nothing.
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        /// <summary>
        /// All three branches turn Wi-Fi on and set the footer lines to "3". They differ only in
        /// the IP assigned, which is chosen by substrings of the printer name.
        /// </summary>
        public void ProgramarIPPadrao()
        {
            if (NOME_IMPRESSORA_BLUETOOTH.Contains("Epson Ethernet"))
            {
                USA_WIFI = true;
                IP_WIFI = "192.168.000.191";
                LINHAS_RODAPE = "3";
            }
            else if (NOME_IMPRESSORA_BLUETOOTH.Contains("Tanca Ethernet"))
            {
                USA_WIFI = true;
                IP_WIFI = "192.168.000.87";
                LINHAS_RODAPE = "3";
            }
            else
            {
                USA_WIFI = true;
                IP_WIFI = "192.168.000.191";
                LINHAS_RODAPE = "3";
            }
        }
        public void ExecuteSalvar()
        {
            // An empty IP is replaced by the default before parsing, so an empty field is never
            // rejected.
            if (string.IsNullOrEmpty(IP_WIFI))
            {
                IP_WIFI = "192.168.0.191";
            }

            // On a failed parse, for example "abc", the field is cleared, a red toast shows for
            // 2500 ms, and nothing is saved. The page stays open, and the next save then
            // substitutes the default IP into the cleared field.
            if (!System.Net.IPAddress.TryParse(IP_WIFI, out IPAddress iPTry))
            {
                IP_WIFI = "";
                ToastConfig toastConfig = new ToastConfig("IP da Impressora está no formato incorreto. Ex: '192.168.0.91'");
                toastConfig.SetDuration(2500);
                toastConfig.SetPosition(ToastPosition.Bottom);
                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                UserDialogs.Instance.Toast(toastConfig);
            }
            else
            {
                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", NOME_IMPRESSORA_BLUETOOTH);
                Preferences.Set("LINHAS_RODAPE", LINHAS_RODAPE);
                Preferences.Set("USA_WIFI", USA_WIFI);
                Preferences.Set("IP_WIFI", IP_WIFI);
                Preferences.Set("BOBINA58", BOBINA58);
                Preferences.Set("BRILHO", BRILHO);

                // _selectedDevice is kept in step with the printer name by the SelectedDevice
                // setter.
                if (_selectedDevice == "NENHUMA")
                {
                    App.USA_IMPRESSORA = false;
                }
                else
                {
                    App.USA_IMPRESSORA = true;
                }

                // The pop is not awaited, so this method returns before the navigation finishes.
                _navigation.PopAsync();

            }
        }
        /// <summary>
        /// Lazily creates an ObservableCollection so that BindDeviceList's Clear and Add calls
        /// reach the bound view. The setter swaps the list without raising PropertyChanged.
        /// </summary>
        public IList<string> DeviceList
        {
            get
            {
                if (_deviceList == null)
                    _deviceList = new System.Collections.ObjectModel.ObservableCollection<string>();
                return _deviceList;
            }
            set
            {
                _deviceList = value;
            }
        }
        private string _selectedDevice { get; set; }
        public string SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }
            set
            {
                // The name is copied first, because every check below reads
                // NOME_IMPRESSORA_BLUETOOTH rather than value.
                _selectedDevice = value;
                NOME_IMPRESSORA_BLUETOOTH = _selectedDevice;

                // The comparisons are upper-cased, so they ignore case. A match forces BOBINA58 to
                // true, but nothing here ever sets it back to false.
                if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("TM-P20") || (NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("KP-1020")) ||
                    (NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("A0FA")) || (NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("RM22"))
                    || (NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("IPOSPRINTER"))))
                {
                    BOBINA58 = true;
                }

                // Only the first matching branch runs. The seven model substrings turn Wi-Fi off.
                // A name matching none of the branches, for example "Outra Esc/Pos Ethernet",
                // leaves USA_WIFI and IP_WIFI untouched.
                if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("TM-P20")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("TM-P80")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("KP-1020")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("RPP200")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("A0FA")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("RM22")))
                {
                  USA_WIFI = false;
                }
                else if ((NOME_IMPRESSORA_BLUETOOTH.ToUpper().Contains("IPOSPRINTER")))
                {
                  USA_WIFI = false;
                }
                else if (NOME_IMPRESSORA_BLUETOOTH.Contains("Epson Ethernet"))
                {
                  USA_WIFI = true;
                  // An existing IP is kept. Only an empty one is filled with this entry's default.
                  if (string.IsNullOrEmpty(IP_WIFI))
                  {
                    IP_WIFI = "192.168.0.191";
                  }
                }
                else if (NOME_IMPRESSORA_BLUETOOTH.Contains("Tanca Ethernet"))
                {
                  USA_WIFI = true;
                  if (string.IsNullOrEmpty(IP_WIFI))
                  {
                    IP_WIFI = "192.168.0.87";
                  }
                }


            }
        }

        /// <summary>
        /// Rebuilds the picker list in a fixed order: "NENHUMA" first, then the service's device
        /// names in the order returned, then the three network entries. Duplicate names are not
        /// filtered out.
        /// </summary>
        private void BindDeviceList()
        {
            IList<string> deviceList = _blueToothService.GetDeviceList();

            // Clearing through the property creates the collection if needed and empties any
            // earlier contents, so repeated calls do not append duplicates.
            DeviceList.Clear();
            DeviceList.Add("NENHUMA");


            foreach (var device in deviceList)
            {
                DeviceList.Add(device);
            }


            DeviceList.Add("Epson Ethernet");
            DeviceList.Add("Tanca Ethernet");
            DeviceList.Add("Outra Esc/Pos Ethernet");
        }
    }

}
