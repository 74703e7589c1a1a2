namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// The fixed PTZ moves a camera can be sent.
    /// </summary>
    public enum PtzMoveRelativeTypes
    {
        Home, Up, UpRight, Right, DownRight, Down, DownLeft, Left, UpLeft, ZoomIn, ZoomOut, IrisUp, IrisDown, IrisReset
    }
}
