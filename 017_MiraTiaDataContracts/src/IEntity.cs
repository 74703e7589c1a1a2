/*
 * A tree node model with a numeric status, child entities, and a CopyProperties method that takes
 * another entity.
 */
using System.Collections.Generic;
using LogoFX.Data;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IEntity : IMiraTiaModel
    {
        uint Status { get; set; }
        IEnumerable<IEntity> Children { get; set; } 
        void CopyProperties(IEntity vs);
    }
}
