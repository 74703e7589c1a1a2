/*
 * User model contract that carries a password, a SID, an admin flag and a domain-user flag.
 */
namespace MiraTia.Data.Contracts
{
    public interface IUserInfo : IMiraTiaModel
    {
        string Password { get; set; }
        string Sid { get; set; }
        bool IsAdmin { get; set; }
        bool IsDomainUser { get; set; }
    }
}
