/*
 * Lists the two things a search result can draw: an object or its movement path.
 */
namespace RalleBex.Data
{
    public enum DrawResultEnum
    {
        DrawObject,
        DrawMovementPath
    }
}
