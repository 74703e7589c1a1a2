namespace RalleBex.Data
{
    /// <summary>
    /// Sub-types of a firearm rule, in the order of the sub-type choices.
    /// </summary>
    public enum UnknownRuleSubType { PISTOL, HANDGUN, RIFLE }
}
