/*
 * Enumerates three object kinds: user, group and computer, in order.
 */
namespace MiraTia.Utils
{
    public enum objectClass
    {
        user,
        group,
        computer
    }
}
