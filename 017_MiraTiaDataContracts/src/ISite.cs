/*
 * Site entity contract that adds only a settable IsActive flag to IEntity.
 */
namespace MiraTia.Data.Contracts
{
    public interface ISite : IEntity
    {
        bool IsActive { get; set; }
    }
}
