namespace System.Windows.Controls
{
    /// <summary>
    /// Size of the playing block in a ThumbList, in thumbnail cells (columns by rows as the
    /// converters give them). The search control names the same sizes by their own spellings.
    /// </summary>
    public enum PlaybackSize
    {
        TwoByTwo,
        TwoByThree,
        ThreeByThree,
        TwoByFour,
        Normal = TwoByTwo,
        ThreeByFour = TwoByFour,
        PlaybackSizeSmall = TwoByTwo,
        PlaybackSizeSmallWide = TwoByThree,
        PlaybackSizeNormal = ThreeByThree,
        PlaybackSizeNormalWide = TwoByFour,
    }
}
