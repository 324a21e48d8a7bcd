/*
 * Declares the one-float block SharedMap maps from temp file EnviroData.
 */
namespace MemoryMap
{
    public sealed class EnviroData : SharedMap<EnviroData.Fields>
    {
        public struct Fields
        {
            public float IsDark;
        }
    }
}
