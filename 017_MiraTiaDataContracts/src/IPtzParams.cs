/*
 * Ptz settings: the interface used, channel address, time to automatic, minimum focal length and
 * CCD size; IDataService.UpdatePtzParams takes similar values as separate arguments.
 */
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface IPtzParams : IMiraTiaModel
    {
        uint PtzInterfaceId { get; set; }
        
        int ChannelAddress { get; set; }
        
        int TimeToAutomatic { get; set; }
        
        int MinFocalLen { get; set; }
        
        CommonEnums.CCD_Size CCDSize { get; set; }
    }
}
