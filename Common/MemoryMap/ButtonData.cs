using System.Runtime.InteropServices;

namespace MemoryMap
{
    public sealed class ButtonData : SharedMap<ButtonData.Fields>
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Fields
        {
            // the name of the last pressed button, up to 64 ASCII bytes, zero-filled; "" when none
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string ButtonPressed;
        }

        public static void getButtonPress()
        {
            read();
        }

        // Clears the press in the map itself, so the writer sees it gone.
        public static void removeButtonPress()
        {
            clear();
        }
    }
}
