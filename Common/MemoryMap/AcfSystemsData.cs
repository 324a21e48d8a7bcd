/*
 * Declares the one-int block SharedMap maps from temp file AcfSystemsData.
 */
namespace MemoryMap
{
    public sealed class AcfSystemsData : SharedMap<AcfSystemsData.Fields>
    {
        public struct Fields
        {
            public int AvionicsPowerOn;
        }
    }
}
