namespace LantaDor.Client
{
    /// <summary>
    /// Specifies the available skins.
    /// </summary>
    public enum SkinTypes
    {
        /// <summary>
        /// Dark is 0, so an unset SkinTypes value means Dark.
        /// </summary>
        Dark,
        Light
    }
}
