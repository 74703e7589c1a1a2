/*
 * Event payload holding an IViAS settings object, set by the constructor and publicly replaceable.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class ASStatusChangedEventsArgs : EventArgs
    {
        public IViAS ViASSettings { get; set; }

        public ASStatusChangedEventsArgs(IViAS viAs)
        {
            ViASSettings = viAs;
        }
    }
}
