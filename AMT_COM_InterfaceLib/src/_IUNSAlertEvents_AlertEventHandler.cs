/*
 * Delegate type for alert handlers, hidden from COM, carrying each alert's six fields.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[ComVisible(false)]
public delegate void _IUNSAlertEvents_AlertEventHandler(ushort category, uint id, string message, string messageArg, string messageID, string dateTime);
