/*
 * Pairs a camera id with its display name as public fields.
 */
#region


#endregion

namespace VMSAdapterPlugin
{
    internal class VMSCameraInfo
    {
        /// <summary>
        /// Arguments come name first, then id.
        /// </summary>
        public VMSCameraInfo(string name, string id)
        {
            Id = id;
            Name = name;
        }

        public string Id;
        public string Name;
    }
}
