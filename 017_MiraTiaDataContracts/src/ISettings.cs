/*
 * Model contract that exposes a single SettingsManager, which callers can set.
 */
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    public interface ISettings : IMiraTiaModel
    {
        SettingsManager SettingsManager { get; set; }
    }
}
