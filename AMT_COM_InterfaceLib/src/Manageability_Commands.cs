using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

/// <summary>
/// Coclass interface: `new Manageability_Commands()` creates Manageability_CommandsClass.
/// </summary>
[ComImport]
[Guid("86D71C1F-A911-4A55-A455-C7E4111C8EDF")]
[CoClass(typeof(Manageability_CommandsClass))]
public interface Manageability_Commands : IManageability_Commands
{
}
