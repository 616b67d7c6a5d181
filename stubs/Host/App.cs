// What the app's Android head does before LoadApplication: registers the platform services the shared code
// fetches through DependencyService, then creates aldeVio.App on the phone stand-in.
using Xamarin.Forms;

namespace aldeVio.Host
{
    public partial class Telefone
    {
        public void IniciarApp()
        {
            // 002's BarcodeService registers itself with [assembly: Dependency]; loading its assembly is enough
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(aldeVio.Droid.BarcodeService).TypeHandle);
            DependencyService.Register<aldeVio.PrinterBT.IBlueToothService, ImpressoraBluetooth>();
            ImpressoraRede.Iniciar();
            Iniciar(() => new aldeVio.App());
        }
    }
}
