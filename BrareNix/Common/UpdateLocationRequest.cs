/*
 * Carries a location as two floats, Lat and Lang.
 */
namespace BrareNix.Common
{
    public class UpdateLocationRequest
    {
        public float Lat { get; set; }
        public float Lang { get; set; }
    }

    
}
