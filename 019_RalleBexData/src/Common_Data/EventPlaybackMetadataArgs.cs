using System;
using RalleBex.Data;

namespace MiraTia.Data.Contracts.Common_Data
{
	public class EventPlaybackMetadataArgs : EventArgs
	{
		/// <summary>
		/// Gets the object meta data list.
		/// </summary>
		/// <value>
		/// The object meta data list.
		/// </value>
		public System.Collections.Generic.List<ObjectMetaData> ObjectMetaDataList { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EventPlaybackMetadataArgs"/> class.
		/// </summary>
		/// <param name="objectMetaDataList">The object meta data list.</param>
		public EventPlaybackMetadataArgs(System.Collections.Generic.List<ObjectMetaData> objectMetaDataList)
		{
			ObjectMetaDataList = objectMetaDataList;
		}
	}
}
