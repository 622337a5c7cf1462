// Stand-in for the maker's bit helper that the broker imports for GetBit and SetBit.
namespace MSIClickButton.GlobalVariable
{
    public static class ByteExtensions
    {
        public static bool GetBit(this byte value, int index)
        {
            return (value & (1 << index)) != 0;
        }

        public static byte SetBit(this byte value, int index, bool bit)
        {
            return (byte)(bit ? value | (1 << index) : value & ~(1 << index));
        }
    }
}
