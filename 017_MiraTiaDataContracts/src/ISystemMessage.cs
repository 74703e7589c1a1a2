/*
 * Model contract for one system message: the object it concerns, its time, notification code and
 * state, object type and log ids.
 */
using System;
using MiraTia.Data.Contracts.Common_Data;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface ISystemMessage : IMiraTiaModel
    {
        string ObjectId { get; set; }
        DateTime Time { get; set; }
        /// <summary>
        /// Severity has no setter, so each implementation supplies the value itself.
        /// </summary>
        CommonEnums.SystemMessageSeverity Severity { get; }
        NotificationCode NotificationCode { get; set; }
        NotificationState NotificationState { get; set; }
        ObjectType ObjectType { get; set; }
        int LogEntityId { get; set; }
        int LogId { get; set; }
    }
}
