using System.ComponentModel;

namespace MiraTia.Data.Contracts
{
    /// <summary>
    /// Base of every console model: an identified, named object that reports property changes.
    /// </summary>
    public interface IMiraTiaModel : INotifyPropertyChanged
    {
        uint Id { get; set; }
        string Name { get; set; }
    }
}
