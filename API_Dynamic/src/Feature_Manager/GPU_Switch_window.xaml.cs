/*
 * Shows a draggable dialog about the graphics switching mode and reports whether the user
 * confirmed it. Callers set VGAType or, after setting New_GPU_Switch, CurrentGPU_Switch_Status,
 * and each of these setters rewrites lbl_gw_content with localized resource strings. After the
 * window closes, returnValue tells whether btn_OK was the button pressed. GetPNPDeviceName
 * separately checks through WMI whether any Plug and Play device name contains a given text.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;

namespace Feature_Manager
{
    /// <summary>
    /// GPU_Swtich_Window.xaml 的互動邏輯
    /// </summary>
    public partial class GPU_Swtich_Window : Window
    {
        public bool returnValue,
            bool_TwiceRestart;
        private bool new_GPU_Switch;
        public int currentGPU_Switch_Status;

        public bool VGAType
        {
            get { return vgaType; }
            // Any assignment, even of the current value, reloads the label text.
            set
            {
                vgaType = value;
                loadCurrentXMLFile();
            }
        }
        public bool New_GPU_Switch
        {
            get { return new_GPU_Switch; }
            set
            {
                new_GPU_Switch = value;
            }
        }
        public int CurrentGPU_Switch_Status
        {
            get { return this.currentGPU_Switch_Status; }
            set
            {
                // The status is stored even when New_GPU_Switch is false, but the label only
                // changes when it is true, so New_GPU_Switch must be set before this property.
                this.currentGPU_Switch_Status = value;

                if (!New_GPU_Switch)
                    return;

                // 2 gives the two-line integrated text, 0 the hybrid item and 1 the discrete item
                // plus a note; any other value leaves the label as it was.
                switch (this.currentGPU_Switch_Status)
                {
                    case 2:
                        lbl_gw_content.Text = (string)this.TryFindResource("stingIntegrated1") + "\n" + (string)this.TryFindResource("stingIntegrated2");
                        break;
                    case 0:
                        lbl_gw_content.Text = (string)this.TryFindResource("MSHybridItem");
                        break;
                    case 1:
                        lbl_gw_content.Text = (string)this.TryFindResource("DiscreteItem") + " " + (string)this.TryFindResource("String_GPU_Switch1");
                        break;
                    default:
                        break;
                }
            }
        }
        public bool bool_SetShutdown = true;

        private bool vgaType = true;     // True=HG, False=Discrete
        public GPU_Swtich_Window()
        {
            InitializeComponent();
            UC_Dynamic.C_Localization.ChangeToSelectedLanguage(UC_Dynamic.C_Localization.GetCurrentUILanguageResourceName(), this);
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // To Detect of current xml file want to change.
            this.returnValue = ((Button)sender).Name == "btn_OK";
            this.Close();
        }
        private void loadCurrentXMLFile() //Load current xml file.
        {
            if (this.VGAType)
            {
                lbl_gw_content.Text = (string)this.TryFindResource("MSHybridItem");
            }
            else
            {
                lbl_gw_content.Text = (string)this.TryFindResource("DiscreteItem");
            }
        }

        public bool GetPNPDeviceName(string strSQL_where)
        {
            // With no filter the query matches every PnP entity, so the result is true when any
            // device exists at all.
            if (string.IsNullOrEmpty(strSQL_where))
            {
                strSQL_where = "SELECT Name FROM Win32_PnPEntity";
            }
            else
            {
                // Backslashes are doubled before quotes are escaped, so the backslash added in
                // front of a quote is not doubled again; for example a'b becomes a\'b inside the
                // LIKE pattern.
                string escaped = strSQL_where.Replace("\\", "\\\\").Replace("'", "\\'");
                strSQL_where = "SELECT Name FROM Win32_PnPEntity where Name like '%" + escaped + "%'";
            }

            try
            {
                // WMI Query buffer
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", strSQL_where))
                using (ManagementObjectCollection queryCollection = searcher.Get())
                {
                    // Only the first match matters: it is disposed and the method returns true at
                    // once, while an empty result falls through to false.
                    foreach (ManagementObject queryObj in queryCollection)
                    {
                        queryObj.Dispose();
                        return true;
                    }
                }
            }
            catch
            {
            }

            // Reached both when nothing matches and when the WMI query throws, because the empty
            // catch discards the exception.
            return false;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws when the left button is no longer pressed; the empty catch keeps
            // that from reaching the caller.
            try
            {
                // Begin dragging the window
                this.DragMove();
            }
            catch { }
        }
    }
}
