/*
 * Displays a fan curve editor of six CPU and six GPU points, each a Grid whose left margin
 * reflects a temperature threshold and whose second child Slider holds a fan value. LoadUserFan
 * and the default button read semicolon-separated strings from the registry and pass them to
 * checkStatus, which first spreads and caps the thresholds through changeTemp and then lays out
 * the grids and sliders. Saving joins the twelve slider values back into one string and writes it
 * as High_Fan through the named pipe client before closing, while discarding reloads the stored
 * values.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using System.Windows.Input;
using static NamedPipeClientLib.NativeNamedPipeClient;

namespace Feature_Manager
{
    /// <summary>
    /// Interaction logic for fan.xaml
    /// </summary>
    public partial class Fan : Window
    {
        public Fan()
        {
            InitializeComponent();
            UC_Dynamic.C_Localization.ChangeToSelectedLanguage(UC_Dynamic.C_Localization.GetCurrentUILanguageResourceName(), this);
            LoadUserFan();
        }

        private void LoadUserFan()
        {
            // Get user setting
            string userFan = string.Empty;
            try
            {
                // Before the first save there is no High_Fan, so the default speeds stand in for it.
                // Registry.GetValue returns null when the key is missing, so ToString throws and
                // the catch falls back to an empty string.
                userFan = (Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario", "High_Fan", null)
                    ?? Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario", "Default_Fan", string.Empty)).ToString();
            }
            catch
            {
                userFan = "";
            }

            // Get default temp
            string temp = string.Empty;
            try
            {
                // Thresholds always come from Default_Temp; High_Fan only replaces the fan values,
                // never the temperatures.
                temp = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario", "Default_Temp", string.Empty).ToString();
            }
            catch
            {
                temp = "";
            }

            // Update status
            checkStatus(temp, userFan);

        }


        /// <summary>
        /// Expects at least twelve integers: indexes 0 to 5 are CPU thresholds and 6 to 11 GPU
        /// thresholds. Returns the same split array with the adjusted values written back as
        /// strings.
        /// </summary>
        private string[] changeTemp(string temp)
        {
            // Devide default temp
            string[] data = temp.Split(';');

            // Check temp gap
            int CPU_max = 0, GPU_max = 0;
            // Forces each threshold to be at least 7 above the one before it, with the first
            // measured from 0. Example CPU 40;45;60: 40 stays, 45 is only 5 above so it becomes
            // 47, and 60 is 13 above 47 so it stays, leaving CPU_max at 60.
            for (int i = 0; i < 6; i++)
            {
                // CPU
                int CpuTemp = int.Parse(data[i]);
                int CpuGap = CpuTemp - CPU_max;
                if (CpuGap < 7)
                {
                    // Adding (7 - gap) to the value equals the previous maximum plus 7, so a
                    // raised value sits exactly 7 above its neighbour.
                    data[i] = (CpuTemp + (7 - CpuGap)).ToString();
                    CPU_max = CpuTemp + (7 - CpuGap);
                }
                else
                {
                    CPU_max = CpuTemp;
                }

                // GPU
                int GpuTemp = int.Parse(data[i + 6]);
                int GpuGap = GpuTemp - GPU_max;
                if (GpuGap < 7)
                {
                    data[i + 6] = (GpuTemp + (7 - GpuGap)).ToString();
                    GPU_max = GpuTemp + (7 - GpuGap);
                }
                else
                {
                    GPU_max = GpuTemp;
                }
            }

            // Check if over 90'C(Threshold)
            if (CPU_max > 91)
            {
                // Count gap
                int tempGap = CPU_max - 90;
                // From down to top do minus gap temp
                for (int i = 5; i >= 0; i--)
                {
                    // When the top CPU threshold exceeds 91, every CPU threshold is lowered by the
                    // top value minus 90, walking from the last one down. Example: a top of 95
                    // gives a shift of 5, so 95 becomes 90. A value that would end at 9 or below
                    // keeps its old value.
                    int tempData = int.Parse(data[i]);
                    tempData = tempData - tempGap;
                    if (tempData > 9)
                    { data[i] = tempData.ToString(); }

                }
            }

            // The same downward shift applied to the GPU thresholds in indexes 6 to 11.
            if (GPU_max > 91)
            {
                // Count gap
                int tempGap = GPU_max - 90;
                // From down to top do minus gap temp
                for (int i = 5; i >= 0; i--)
                {
                    int tempData = int.Parse(data[i + 6]);
                    tempData = tempData - tempGap;
                    if (tempData > 9)
                    { data[i + 6] = tempData.ToString(); }
                }
            }
            return data;
        }
        private void checkStatus(string temp, string userFan)
        {
            // data holds the adjusted thresholds, and fanData must also hold twelve entries in the
            // same CPU-then-GPU order.
            string[] data = changeTemp(temp);
            string[] fanData = userFan.Split(';');


            // Update, set margin & userfan
            for (int i = 0; i < 6; i++)
            {
                // Each row in uxCPU_Grid and uxGPU_Grid is cast to Grid, and its second child to
                // Slider, so the XAML layout must keep that order.
                Grid g_cpu = (uxCPU_Grid.Children[i] as Grid);
                Slider slider_cpu = (g_cpu.Children[1] as Slider);
                Thickness margin_cpu = g_cpu.Margin;
                // The threshold is scaled by 3.7, so a threshold of 60 places the point 222 units
                // from the left.
                margin_cpu.Left = int.Parse(data[i]) * 3.7;
                g_cpu.Margin = margin_cpu;

                slider_cpu.Value = int.Parse(fanData[i]);

                Grid g_gpu = (uxGPU_Grid.Children[i] as Grid);
                Slider slider_gpu = (g_gpu.Children[1] as Slider);
                Thickness margin_gpu = g_gpu.Margin;
                margin_gpu.Left = int.Parse(data[i + 6]) * 3.7;
                g_gpu.Margin = margin_gpu;

                slider_gpu.Value = int.Parse(fanData[i + 6]);
            }
        }

        private void UxMainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            try
            {
                // DragMove throws unless the left mouse button is down; the empty catch ignores
                // that.
                DragMove();
            }
            catch { }
        }
        private void UxCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UxDefaultBtn_Click(object sender, RoutedEventArgs e)
        {
            // Get default fan
            string DefaultFan = string.Empty;
            try
            {
                // Default_Fan is read directly, so any saved High_Fan is ignored here; nothing
                // reaches the registry until Save is clicked.
                DefaultFan = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario", "Default_Fan", string.Empty).ToString();
            }
            catch
            {
                DefaultFan = "";
            }

            // Get default temp
            string temp = string.Empty;
            try
            {
                temp = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario", "Default_Temp", string.Empty).ToString();
            }
            catch
            {
                temp = "";
            }

            // Update status
            checkStatus(temp, DefaultFan);
        }

        private void UxDiscardBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rereads the registry, which undoes both unsaved slider moves and an unsaved reset to
            // defaults.
            LoadUserFan();
        }

        private void UxSaveBtn_Click(object sender, RoutedEventArgs e)
        {
            string CPU_Value = "";
            string GPU_Value = "";

            for (int i = 0; i < 6; i++)
            {
                Slider slider_cpu = ((uxCPU_Grid.Children[i] as Grid).Children[1] as Slider);
                // Each CPU value keeps its trailing ';' so the CPU part joins directly onto the
                // GPU part.
                CPU_Value += slider_cpu.Value + ";";

                Slider slider_gpu = ((uxGPU_Grid.Children[i] as Grid).Children[1] as Slider);
                GPU_Value += slider_gpu.Value + ";";
            }

            // Only the last separator is removed, giving twelve values joined by ';' with no
            // trailing separator, the same format LoadUserFan and checkStatus split.
            GPU_Value = GPU_Value.TrimEnd(';');

            string HighFan = CPU_Value + GPU_Value;

            // Send userFan to reg
            NamedPipeClientLib.NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            // The key path leaves out the HKEY_LOCAL_MACHINE prefix used by the reads because the
            // root is passed separately, and the write goes through the pipe server connected just
            // before.
            NamedPipeClientLib.NativeNamedPipeClient.WriteRegistry(RegistryRoot.HKEY_LOCAL_MACHINE,
                @"SOFTWARE\WOW6432Node\PELRAVEL\Feature Manager\Component\Base Module\Scenario",
                "High_Fan",
                HighFan);

            // The window closes without rereading the registry, so the saved curve is shown only
            // the next time LoadUserFan runs.
            this.Close();
        }
    }
}
