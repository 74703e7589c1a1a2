/*
 * Gives RgbColor value equality for hashed collections: two colours match when Preset, R, G and B
 * all match, and null matches only null.
 */
using System.Collections.Generic;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RgbColorComparer : IEqualityComparer<RgbColor>
    {
        public bool Equals(RgbColor x, RgbColor y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.Preset == y.Preset
                   && x.R == y.R
                   && x.G == y.G
                   && x.B == y.B
                   ;
        }
        
        public int GetHashCode(RgbColor rgb)
        {
            if (rgb == null)
                return 0;
            int preset = rgb.Preset.GetHashCode();
            int r = rgb.R.GetHashCode();
            int g = rgb.G.GetHashCode();
            int b = rgb.B.GetHashCode();
            // XOR of the four field hashes gives equal colours equal hashes, as Equals requires,
            // and a null colour hashes to 0. Different colours can still share a hash.
            return preset ^ r ^ g ^ b;        
        }        
    }
}
