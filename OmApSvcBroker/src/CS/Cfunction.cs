using System;
using System.IO;
using System.Runtime.InteropServices;
using NamedPipeClientLib;

namespace OmApSvcBroker.CS
{
    public static class Cfunction
    {
        /// <summary>
        /// Appends the message, with the time, as one line of OmApSvcBroker.log beside the exe.
        /// </summary>
        public static void Log(string message)
        {
            File.AppendAllText(Path.Combine(System.Windows.Forms.Application.StartupPath, "OmApSvcBroker.log"),
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
        }

        /// <summary>
        /// Writes the value under HKEY_LOCAL_MACHINE through the system service.
        /// </summary>
        public static void SetRegister(string key, string name, string value)
        {
            NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            NativeNamedPipeClient.WriteRegistry(NativeNamedPipeClient.RegistryRoot.HKEY_LOCAL_MACHINE, key, name, value);
        }

        public static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        }
    }
}
