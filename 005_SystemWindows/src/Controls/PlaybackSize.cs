namespace System.Windows.Controls
{
    /// <summary>
    /// Size of the playing block in a ThumbList, in thumbnail cells (columns by rows as the
    /// converters give them). The search control names the same sizes by their own spellings,
    /// and the video viewer's PlaybackVideoSize gives them the same numbers.
    /// </summary>
    public enum PlaybackSize
    {
        TwoByTwo = 0,
        ThreeByThree = 1,
        TwoByThree = 2,
        TwoByFour = 3,
        Normal = TwoByTwo,
        ThreeByFour = TwoByFour,
        PlaybackSizeSmall = TwoByTwo,
        PlaybackSizeSmallWide = TwoByThree,
        PlaybackSizeNormal = ThreeByThree,
        PlaybackSizeNormalWide = TwoByFour,
    }
}
