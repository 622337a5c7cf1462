/*
 * Wraps the COM class with the Guid below. Each extern method forwards to the COM object under the
 * same dispatch id as IAT_Device, and results come back only through out parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[Guid("FA1F00CD-4445-401B-ADDF-FA4126EAA7C2")]
[ClassInterface(ClassInterfaceType.None)]
public class AT_DeviceClass : IAT_Device, AT_Device
{
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
    public virtual extern void GetATDeviceInfo(out short pState, [MarshalAs(UnmanagedType.BStr)] out string bstrInfo);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    public virtual extern void GetAuditLogs([MarshalAs(UnmanagedType.BStr)] out string bstrAuditLogs);
}
