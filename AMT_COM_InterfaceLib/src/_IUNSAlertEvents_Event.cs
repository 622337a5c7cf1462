using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

/// <summary>
/// Subscribing to Alert advises a sink on the source's connection point through the provider.
/// </summary>
[ComEventInterface(typeof(_IUNSAlertEvents), typeof(_IUNSAlertEvents_EventProvider))]
[ComVisible(false)]
[TypeLibType(TypeLibTypeFlags.FHidden)]
public interface _IUNSAlertEvents_Event
{
    event _IUNSAlertEvents_AlertEventHandler Alert;
}
