/*
 * Places one Ptz preset, given by id and number, at an index and duration within a virtual tour.
 */
namespace MiraTia.Data.Contracts
{
    public interface IPresetVirtualTourInfo:IMiraTiaModel{
        uint PresetId { get; set; }

        uint PresetNumber { get; set; }

        uint Duration { get; set; }

        uint Index { get; set; }

        bool InVirtualTour { get; set; }
    }
}
