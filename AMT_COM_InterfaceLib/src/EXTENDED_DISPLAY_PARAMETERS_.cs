/*
 * Holds four DISPLAY_PARAMETERS_ entries inline; UpdateScreenSettings and UpdateScreenSettings2
 * take it by value.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct EXTENDED_DISPLAY_PARAMETERS_
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public DISPLAY_PARAMETERS_[] DisplayParameters;
}
