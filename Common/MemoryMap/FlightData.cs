/*
 * Declares the one-float block SharedMap maps from temp file FlightData.
 */
namespace MemoryMap
{
    public sealed class FlightData : SharedMap<FlightData.Fields>
    {
        public struct Fields
        {
            // feet
            public float AltitudePilot;
        }
    }
}
