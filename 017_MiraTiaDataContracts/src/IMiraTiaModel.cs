namespace MiraTia.Data.Contracts
{
    /// <summary>
    /// Base of every console model: a named object.
    /// </summary>
    public interface IMiraTiaModel
    {
        string Name { get; set; }
    }
}
