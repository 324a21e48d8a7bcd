namespace MemoryMap
{
    public sealed class RadioData : SharedMap<RadioData.Fields>
    {
        public struct Fields
        {
            // 10 kHz units: 11830 is 118.30
            public int COM1;

            public int COM1STBY;

            // kHz: 118005 is 118.005
            public int COM1_833;

            public int COM1STBY_833;

            // squawk code
            public int XPNDR;

            // ident active when above 0
            public int XIDNT;
        }
    }
}
