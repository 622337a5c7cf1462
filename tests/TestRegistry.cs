/*
 * Names the HKEY_LOCAL_MACHINE keys that the tests seed, with helpers to delete, write and read
 * them. Test parallelization is off for the whole assembly.
 */
using Microsoft.Win32;
using Xunit;

// The tests share the registry and the stand-ins' state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Values under HKEY_LOCAL_MACHINE, which Mono keeps as a working registry.
    /// </summary>
    static class TestRegistry
    {
        public const string BIOS = @"HARDWARE\DESCRIPTION\System\BIOS";
        public const string CPU = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        public const string HardwareConfig = @"SYSTEM\HardwareConfig\Current";
        public const string Maker = @"SOFTWARE\WOW6432Node\PELRAVEL";
        /// <summary>
        /// These three sit under Maker, so deleting Maker's tree removes them as well.
        /// </summary>
        public const string NB = Maker + @"\NB";
        public const string CenterNB = Maker + @"\One Dragon Center\NB";
        public const string SDK = Maker + @"\One Dragon Center\Component\SDK";
        public const string Display = @"SYSTEM\CurrentControlSet\Enum\DISPLAY";
        public const string CurrentVersion = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public static void Clear(params string[] keys)
        {
            foreach (string key in keys)
            {
                // With false, a key that is already missing is skipped instead of throwing.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        public static void Set(string key, string name, object value)
        {
            // CreateSubKey opens the key or creates every missing level, and the using block
            // closes the handle.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue(name, value);
            }
        }

        public static object Get(string key, string name)
        {
            // Both a missing key and a missing value give null here.
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + key, name, null);
        }
    }
}
