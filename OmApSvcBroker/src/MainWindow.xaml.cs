using System.Windows;
using System.Windows.Controls;
using MSIWMIACPI2;
using OmApSvcBroker.CS;

namespace OmApSvcBroker
{
    /// <summary>
    /// The broker's window; App finds a running copy by its title. It shows the flags that the
    /// start reads, and a change by the user sets them.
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

            chk_WinAndFnKey.IsChecked = currentValue;
            chk_QC3.IsEnabled = WinAndFnChange.isSupport_QC3;
            chk_Tile.IsEnabled = WinAndFnChange.isSupport_Tile;
            chk_Tile.IsChecked = WinAndFnChange.status_Tile;
            cmb_GPU_Switch.IsEnabled = WinAndFnChange.isSupport_New_GPU_Switch;
            item_Discrete.IsEnabled = WinAndFnChange.isSupport_Discrete_Switch;
            item_Integrated.IsEnabled = WinAndFnChange.isSupport_UMA_Switch;
            cmb_GPU_Switch.SelectedIndex = WinAndFnChange.currentGPU_Switch_Status;
            chk_USB_Power.IsEnabled = WinAndFnChange.isSupport_USB_Power_Change;
            chk_USB_Power.IsChecked = WinAndFnChange.status_USB_Power;
            // Hooked up after the start's value is shown, so only the user's choice sets the mode.
            cmb_GPU_Switch.SelectionChanged += cmb_GPU_Switch_SelectionChanged;
        }

        // Click is raised by the user only, not when the start sets IsChecked.
        private void chk_WinAndFnKey_Click(object sender, RoutedEventArgs e)
        {
            WinAndFnChange.Set_EC_Mem_Flag_Of_WinAndFnKeyChange(chk_WinAndFnKey.IsChecked == true);
        }

        private void chk_QC3_Click(object sender, RoutedEventArgs e)
        {
            WinAndFnChange.Set_QC_Function(chk_QC3.IsChecked == true);
        }

        private void chk_Tile_Click(object sender, RoutedEventArgs e)
        {
            WinAndFnChange.Set_BIOS_Flag_Of_Tile(chk_Tile.IsChecked == true);
        }

        private void cmb_GPU_Switch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WinAndFnChange.Set_BIOS_Flag_Of_New_GPU_Switch(cmb_GPU_Switch.SelectedIndex);
        }

        private void chk_USB_Power_Click(object sender, RoutedEventArgs e)
        {
            WinAndFnChange.Set_EC_Mem_Flag_Of_USB_PowerChange(chk_USB_Power.IsChecked == true);
        }
    }
}
