using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// COM interface for CameraCollection
	/// </summary>
	[Guid("9A0C1875-F72F-438f-A8E3-181FAEBBC412")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface ICameraCollection
	{
		/// <summary>
		/// Returns a Camera instance at specified collection position.
		/// </summary>
		/// <param name="index">Position of the camera object.</param>
		/// <returns>Camera instance stored at specified position.</returns>
		Camera this[int index] {get; }
	
		/// <summary>
		/// Returns a Camera instance for specified camera ID.
		/// </summary>
		/// <param name="index">The Guid for the camera object.</param>
		/// <returns>The Camera object.</returns>
		Camera this[string index] {get; }
        
		/// <summary>
		/// Returns the number of Camera object instances in this collection.
		/// </summary>
		int Count {get; }
	
		/// <summary>
		/// Returns if the Camera is in the collection
		/// </summary>
		/// <param name="item">Camera object to test if within this collection</param>
		/// <returns>true if this collection contains the camera object instance.</returns>
		bool Contains(Camera item);

		/// <summary>
		/// Returns if the Camera is in the collection
		/// </summary>
		/// <param name="item">Camera ID (Guid) specified as string (set/get)</param>
		/// <returns>true if this collection contains the camera object instance.</returns>
		bool Contains(string item);
	
		/// <summary>
		/// Returns the position index for specified camera object.
		/// </summary>
		/// <param name="item">Camera object for which the index should be found</param>
		/// <returns>The index at which the camera can be found in the collection.</returns>
		int IndexOf(Camera item);
	
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An IEnumerator for cameras stored in this collection.</returns>
		IEnumerator<Camera> GetEnumerator();
	}
}
