/*
 * Dual COM interface with dispatch ids 1, 3 and 4. RiseAlert sends a category, an id and four BSTR
 * fields; the date and time travel as a caller-formatted string. The other two methods read an
 * event history string or reset a started-event state.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComImport]
[Guid("0B810B0A-AF72-4974-B47C-BFC1C0C4F770")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
public interface IUNSAlert
{
    [DispId(1)]
    void RiseAlert([In] ushort category, [In] uint id, [In][MarshalAs(UnmanagedType.BStr)] string message, [In][MarshalAs(UnmanagedType.BStr)] string messageArg, [In][MarshalAs(UnmanagedType.BStr)] string messageID, [In][MarshalAs(UnmanagedType.BStr)] string dateTime);

    [DispId(3)]
    void GetIMSSEventHistory([MarshalAs(UnmanagedType.BStr)] out string bstrEventHistory);

    [DispId(4)]
    void ResetUNSstartedEvent();
}
