/*
 * Detects display models by scanning the device names under the registry's DISPLAY enumeration key
 * for fixed IDs, and returns at the first match. Check_True_Color_AdobeRGB also reads the Windows
 * ReleaseId and requires it to parse as a number of at least 1809. Check_MiniLED looks for one ID
 * only and does not consult the release. The two methods are independent and keep no state.
 */
using System;
using Microsoft.Win32;

namespace API_Dynamic
{
    class HDR
    {
        /// <summary>
        /// True when an AUO42EB, AUO41EB or AUO278E display is present and the OS release is 1809 or later.
        /// </summary>
        /// <returns>true if so, else false</returns>
        internal static bool Check_True_Color_AdobeRGB()
        {
            #region Check OS Release : 1809
            // ReleaseId is read once, before the scan. When the value is absent the empty default
            // is returned, so the version test below fails and the method returns false.
            String currentVersion = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId", "").ToString();
            #endregion

            #region Check Monitor AUO42EB, AUO41EB or AUO278E
            string subkey = @"SYSTEM\CurrentControlSet\Enum\DISPLAY";

            string[] subkey_names;
            using (RegistryKey displayKey = Registry.LocalMachine.OpenSubKey(subkey))
            {
                // The names are copied out so the key can be disposed before the scan.
                subkey_names = displayKey.GetSubKeyNames();
            }
            int count = subkey_names.Length;

            #region Default Value
            bool ReturnValue = false;
            #endregion

            for (int i = 0; i < count; i++)
            {
                try
                {
                    // Matching ignores case and works by substring, so any name that contains one
                    // of the three IDs counts.
                    if (subkey_names[i].ToLowerInvariant().Contains("auo42eb") || subkey_names[i].ToLowerInvariant().Contains("auo41eb") || subkey_names[i].ToLowerInvariant().Contains("auo278e"))
                    {
                        // The release is checked only after a matching name is found. "1809"
                        // parses to 1809 and passes, while "1803" fails. A parse error is
                        // swallowed by the catch, and the loop moves on to the next name.
                        if (!string.IsNullOrWhiteSpace(currentVersion) && double.Parse(currentVersion) >= 1809)
                        {

                            return true;

                        }
                    }
                }
                catch
                {

                }
            }
            return ReturnValue;
            #endregion
        }

        internal static bool Check_MiniLED()
        {
            #region Read OS Release
            String currentVersion = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ReleaseId", "").ToString();
            #endregion

            #region Check Display AUO278E
            string subkey = @"SYSTEM\CurrentControlSet\Enum\DISPLAY";

            string[] subkey_names;
            using (RegistryKey displayKey = Registry.LocalMachine.OpenSubKey(subkey))
            {
                subkey_names = displayKey.GetSubKeyNames();
            }
            int count = subkey_names.Length;

            #region Default Value
            bool ReturnValue = false;
            #endregion

            for (int i = 0; i < count; i++)
            {
                try
                {
                    // Only this one ID is looked for, and there is no release check.
                    if (subkey_names[i].ToLowerInvariant().Contains("auo278e"))
                    {
                        return true;
                    }
                }
                catch
                {

                }
            }
            return ReturnValue;
            #endregion
        }
    }
}
