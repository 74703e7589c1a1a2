/*
 * Event payload pairing a list of ObjectMetaData with an int OutOf; the list is fixed after
 * construction while OutOf stays publicly settable.
 */
using System;
using RalleBex.Data;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleMetadataEventArgs : EventArgs
    {
        public System.Collections.Generic.List<ObjectMetaData> Metadata { get; private set; }
        public int OutOf { get; set; }
        public RuleMetadataEventArgs(System.Collections.Generic.List<ObjectMetaData> metadata, int outOf)
        {
            Metadata = metadata;
            OutOf = outOf;
        }
    }
}
