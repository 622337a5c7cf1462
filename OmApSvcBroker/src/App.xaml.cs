/*
 * Starts the WPF application: unless a ByPass.txt file sits beside the executable, it exits when a
 * window titled OmApSvcBroker already exists, then it hooks assembly resolution so missing
 * libraries load from DLLs embedded as manifest resources.
 */
using System;
using System.IO;
using System.Windows;
using System.Reflection;
using OmApSvcBroker.CS;
using static OmApSvcBroker.CS.Cfunction;

namespace OmApSvcBroker
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // With ByPass.txt present, the duplicate-instance check is skipped entirely, so
            // several copies may run.
            if (!File.Exists(System.Windows.Forms.Application.StartupPath + "\\ByPass.txt"))
            {
                IntPtr handle;

                handle = NativeMethods.FindWindow(null, "OmApSvcBroker");

                if (handle != IntPtr.Zero)
                {
                    OmApSvcBroker.CS.Cfunction.Log("OmApSvcBroker Exists.");
                    // Exiting here happens before the resolver below is registered.
                    Environment.Exit(0);
                    return;
                }

                OmApSvcBroker.CS.Cfunction.Log("----------------------------------------------------------------------------");
            }
            else
            {
                OmApSvcBroker.CS.Cfunction.Log("By Pass.");
            }

            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                string resourceName = $"{entryAssembly.EntryPoint.DeclaringType.Namespace}.ExternalLibraries.{new AssemblyName(args.Name).Name}.dll";

                try
                {
                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        if (stream == null)
                        {
                            // Null tells the runtime this handler cannot supply the assembly.
                            return null;
                        }

                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        return Assembly.Load(buffer);
                    }
                }
                catch (Exception ex)
                {
                    OmApSvcBroker.CS.Cfunction.Log("Cannot find embedded resource - " + resourceName + ", " + ex.Message);
                    // Read or load failures are logged, then rethrown wrapped with the resource
                    // name.
                    throw new FileLoadException("Cannot find embedded resource - " + resourceName, ex);
                }
            };
        }
    }
}
