/*
 * Base drawing contract: a cloneable model that can be marked selected.
 */
using System;

namespace MiraTia.Data.Contracts
{
    public interface IDrawingInfo:IMiraTiaModel, ICloneable
    {
        bool Selected { get; set; }
    }
}
