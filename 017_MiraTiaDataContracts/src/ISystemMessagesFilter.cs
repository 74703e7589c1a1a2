/*
 * Query criteria for reading system messages, covering a time range, a message cap, an on/off
 * state, entity ids and types, and an additional filter. Every scalar criterion is nullable, so
 * each one can be left unset.
 */
using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface ISystemMessagesFilter
    {
        DateTime? From { get; set; }
        DateTime? To { get; set; }
        uint? MaxMessages { get; set; }
        CommonEnums.OnOff? OnOff { get; set; }
        List<int> EntityIds { get; set; }
        List<CommonEnums.SystemMessageSource> EntityTypes { get; set; }
        CommonEnums.SystemMessagesAdditionalFilter? AdditionalFilter { get; set; }
    }
}
