/*
 * Enumerates three application kinds; the splash screen picks its image by one.
 */
using System.Windows.Resources;

namespace MiraTia.Utils
{
    public enum ApplicationType
    {
        MiraTia,
        GarsaRen,
        CountingStats,
    }
}
