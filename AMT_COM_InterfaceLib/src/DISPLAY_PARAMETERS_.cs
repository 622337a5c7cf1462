/*
 * Sequential, 4-byte-packed layout of one display's position, size and pipe, in native field
 * order.
 */
using System.Runtime.InteropServices;

namespace AMT_COM_InterfaceLib;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct DISPLAY_PARAMETERS_
{
    public int IsActive;

    public int UpperLeftX;

    public int UpperLeftY;

    public uint SizeX;

    public uint SizeY;

    public uint Pipe;
}
