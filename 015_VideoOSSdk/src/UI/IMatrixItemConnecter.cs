using VideoOS.Sdk.UI;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Interface defining a control that can be connected to other controls that live in a matrix.
	/// </summary>
	internal interface IMatrixItemConnecter : IMatrixViewItem
    {
		/// <summary>
		/// Matrix view that the item lives in.
		/// </summary>
		MatrixView MatrixView { get;set; }
	}
}
