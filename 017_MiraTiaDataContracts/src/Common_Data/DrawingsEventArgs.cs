/*
 * Event payload holding one flag, IsShutdownMask, fixed at construction by a private setter.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class DrawingsEventArgs : EventArgs
    {
        public bool IsShutdownMask { get; private set; }
        public DrawingsEventArgs(bool isShutdownMask)
        {
            IsShutdownMask = isShutdownMask;
        }
	}
}
