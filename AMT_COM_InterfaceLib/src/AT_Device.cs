using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

/// <summary>
/// Coclass interface: `new AT_Device()` creates AT_DeviceClass.
/// </summary>
[ComImport]
[Guid("795982AA-D73D-4242-AEDD-2C0116B3E5F9")]
[CoClass(typeof(AT_DeviceClass))]
public interface AT_Device : IAT_Device
{
}
