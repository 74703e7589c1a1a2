using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// T only tags which kind of entity was deleted; only the identifier is carried.
    /// </summary>
    public class EntityDeletedEventArgs<T> : EventArgs where T: IEntity
	{
		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>
		/// The identifier.
		/// </value>
        public uint EntityId { get; private set; }

		/// <summary>
		/// Initializes the <see cref="EntityDeletedEventArgs{T}"/> instance.
		/// </summary>
		/// <param name="id">The identifier.</param>
        public EntityDeletedEventArgs(uint id)
        {
            EntityId = id;
        }
    }
}
