using System.Windows;
using MSIWMIACPI2;
using OmApSvcBroker.CS;

namespace OmApSvcBroker
{
    /// <summary>
    /// The broker's window; App finds a running copy by its title.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// True where the firmware's WMI interface is version 2 or later.
        /// </summary>
        public static bool bool_SupportNewEC = false;
        public static string str__GeneralSetting_registry = @"SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\General Setting";

        public MainWindow()
        {
            InitializeComponent();
            bool_SupportNewEC = new WmiAcpiLib2().WmiMajorVersion >= 2;
            // Reads the Win/Fn, tile and GPU switch flags and publishes USB power support and status.
            WinAndFnChange.IsSupport_WinAndFnKeyChange_Function(out bool currentValue);
        }
    }
}
