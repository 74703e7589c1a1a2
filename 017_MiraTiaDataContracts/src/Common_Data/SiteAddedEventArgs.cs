/*
 * Immutable event payload carrying the added ISite, set once by the constructor.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class SiteAddedEventArgs : EventArgs
    {
        public ISite Site { get; private set; }
        public SiteAddedEventArgs(ISite site)
        {
            Site = site;
        }
    }
}
