// Stand-in for the Initializer.Init() entry points of the DevExpress.XamarinForms packages
// (Charts, CollectionView, DataGrid, Editors, Navigation, Scheduler). The vendor's calls prepare
// its native renderers. This replacement has no native side: the calls (App.xaml.cs) have nothing
// to prepare, but they keep the app's compiled reference to this assembly, through which XamlC
// finds the editors' xmlns (XmlnsDefinition) that the pages name.

namespace DevExpress.XamarinForms.Charts
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}

namespace DevExpress.XamarinForms.CollectionView
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}

namespace DevExpress.XamarinForms.DataGrid
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}

namespace DevExpress.XamarinForms.Editors
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}

namespace DevExpress.XamarinForms.Navigation
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}

namespace DevExpress.XamarinForms.Scheduler
{
    public static class Initializer
    {
        public static void Init()
        {
        }
    }
}
