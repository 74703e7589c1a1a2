using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.Net;
using System.Security.Principal;
using System.Text;
using log4net;

namespace MiraTia.Utils
{
    public static class ActiveDirectoryManager
    {
        /// <summary>
        /// Shared by every method; lookup exceptions are logged at Debug level.
        /// </summary>
        private static ILog s_log = LogManager.GetLogger(typeof(ActiveDirectoryManager));
        /// <summary>
        /// LDAP bind result code that Authenticate treats as wrong credentials, so it answers false
        /// instead of rethrowing.
        /// </summary>
        private const int ERROR_LOGON_FAILURE = 49;

        /// <summary>
        /// Lists the DNS name of every domain in the forest of the current domain; errors from the
        /// forest lookup reach the caller.
        /// </summary>
        public static List<string> GetDomains()
        {
            List<string> allDomains = new List<string>();

            Forest currentForest = Forest.GetCurrentForest();
            DomainCollection myDomains = currentForest.Domains;

            foreach (Domain objDomain in myDomains)
            {
                allDomains.Add(objDomain.Name);
            }

            return allDomains;
        }

        public static string GetDomain()
        {
            Domain objDomain = Domain.GetCurrentDomain();
            return objDomain.Name;
        }

        public static string GetCurrentUser()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        /// <summary>
        /// Reads the dc attribute of the domain's root entry, which is the first label of the
        /// domain name, so a domain named corp.example.com gives corp.
        /// </summary>
        public static string GetDomainShort()
        {
            Domain objDomain = Domain.GetCurrentDomain();
            DirectoryEntry objDirEntry = objDomain.GetDirectoryEntry();
            return objDirEntry.Properties["dc"].Value.ToString();
        }

        /// <summary>
        /// Escapes characters that carry meaning inside an LDAP filter value as a backslash plus
        /// two hex digits, so a search name a*b becomes a\2ab and matches literally instead of
        /// acting as a wildcard. Null and empty input come back unchanged, and callers then
        /// concatenate them as nothing.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash is escaped too, so input that already holds an escape sequence
                    // is escaped again rather than passed through.
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }

            return escaped.ToString();
        }


        /// <summary>
        /// Finds users and then groups whose samaccountname starts with searchName, returning the
        /// users first. For searchName jo the user filter ends (samaccountname=jo*), while an empty
        /// or null name leaves only the trailing * and so matches every user and group. Any failure
        /// outside the per-entry reads, such as a connection error, is logged at Debug and makes
        /// the method return null instead of a partial list.
        /// </summary>
        public static List<ActiveDirectoryInfo> GetActiveDirectoryList(string searchName)
        {
            try
            {
                List<ActiveDirectoryInfo> accounts = new List<ActiveDirectoryInfo>();


                string path = @"LDAP://" + GetDomain();
                DirectoryEntry entry = new DirectoryEntry(path);
                DirectorySearcher searcher = new DirectorySearcher(entry);

                // The wildcard is appended after escaping, so only this single * acts as a prefix
                // match.
                searcher.Filter = "(&(objectCategory=Person)(objectClass=user)(samaccountname=" + EscapeLdapFilterValue(searchName) + "*))";
                using (SearchResultCollection collection = searcher.FindAll())
                foreach (SearchResult result in collection)
                {
                    string name = string.Empty;

                    DirectoryEntry account = result.GetDirectoryEntry();
                    // This read sits outside the inner try, so an entry without samaccountname
                    // throws to the outer catch and the whole method returns null.
                    string userName = account.Properties["samaccountname"].Value.ToString();
                    string userSid = string.Empty;

                    try
                    {

                        // When an entry has no cn, Value is null and ToString throws; the catch
                        // then skips that user instead of adding it.
                        name = account.Properties["cn"].Value.ToString();

                        object oSID = account.Properties["objectSid"].Value;

                        if (oSID != null)
                        {
                            // objectSid holds the binary SID, and SecurityIdentifier renders it as
                            // the S-1-... string stored in Sid.
                            SecurityIdentifier sid = new SecurityIdentifier((byte[]) oSID, 0);
                            userSid = sid.ToString();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        s_log.Debug(ex);
                        // Skips only this entry; the remaining results are still processed.
                        continue;
                    }

                    accounts.Add(new ActiveDirectoryInfo(userName, name, result.Path, objectClass.user, userSid));
                }


                // Reuses the same searcher and root entry with a group filter. No cn is read for
                // groups, so their FullName stays empty.
                searcher.Filter = "(&(objectClass=group)(samaccountname=" + EscapeLdapFilterValue(searchName) + "*))";
                using (SearchResultCollection groupCollection = searcher.FindAll())
                foreach (SearchResult result in groupCollection)
                {
                    DirectoryEntry account = result.GetDirectoryEntry();
                    string userName = account.Properties["samaccountname"].Value.ToString();
                    string userSid = string.Empty;

                    try
                    {
                        object oSID = account.Properties["objectSid"].Value;

                        if (oSID != null)
                        {
                            SecurityIdentifier sid = new SecurityIdentifier((byte[]) oSID, 0);
                            userSid = sid.ToString();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        s_log.Debug(ex);
                        continue;
                    }

                    accounts.Add(new ActiveDirectoryInfo(userName, string.Empty, result.Path, objectClass.group, userSid));
                }

                return accounts;
            }
            catch (System.Exception ex)
            {
                s_log.Debug(ex);
                // Null here signals failure, which callers must tell apart from an empty list,
                // meaning no match.
                return null;
            }
        }

        /// <summary>
        /// Returns true when the paged memory, private bytes or working set of the current process
        /// exceeds 1,050,000,000 bytes, and logs all three values in that case. Returns false
        /// otherwise, or when reading the counters throws.
        /// </summary>
        public static bool CheckMemory()
        {            
            try
            {
                Process proc = Process.GetCurrentProcess();
                long lPagedMemorySize64 = proc.PagedMemorySize64;
                long lPrivateMemorySize64 = proc.PrivateMemorySize64;
                long lWorkingSet64 = proc.WorkingSet64;

                if (lPagedMemorySize64 > (1050 * 1000000) || lPrivateMemorySize64 > (1050 * 1000000) || lWorkingSet64 > (1050 * 1000000))
                {
                    s_log.Debug("Critical memory reached - PagedMemorySize64: " + lPagedMemorySize64);
                    s_log.Debug("Critical memory limit reached - PrivateMemorySize64: " + lPrivateMemorySize64);
                    s_log.Debug("Critical memory limit reached - WorkingSet64: " + lWorkingSet64);
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                s_log.Error("Check memory error: ", ex);                               
            }

            return false;
        }

        /// <summary>
        /// Checks only that the account is not locked out; no password is verified. An account that
        /// cannot be found returns true, while a failure to reach the domain or any other exception
        /// returns false.
        /// </summary>
        public static bool AuthenticateAccount(string userName, string domain)
        {
            try
            {
                PrincipalContext pcontext = new PrincipalContext(ContextType.Domain, domain);

                UserPrincipal user = UserPrincipal.FindByIdentity(pcontext, userName);

                if ((user != null) && user.IsAccountLockedOut())
                {
                    return false;
                }
                
                return true;
                
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Verifies a username and password by binding to the domain over LDAP with Kerberos,
        /// requesting signing and sealing. A successful bind returns true and a bind rejected with
        /// ERROR_LOGON_FAILURE returns false. Any other LDAP error or exception propagates to the
        /// caller.
        /// </summary>
        public static bool Authenticate(string username, string password, string domain)
        {
            NetworkCredential credential = new NetworkCredential(username, password, domain);                    
            LdapDirectoryIdentifier serverIdentifier = new LdapDirectoryIdentifier(domain);
            using (LdapConnection connection = new LdapConnection(serverIdentifier, credential, AuthType.Kerberos))
            {
                connection.SessionOptions.Sealing = true;
                connection.SessionOptions.Signing = true;
                try
                {  
                    // The credentials are checked here, and a rejected bind raises LdapException.
                    connection.Bind();
                }
                catch (LdapException ex)
                {
                    if (ERROR_LOGON_FAILURE == ex.ErrorCode)
                    {
                        return false;
                    }
                    
                    throw;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Binds straight to the object with the given string SID through the &lt;SID=...&gt; LDAP
        /// path and returns its samaccountname. Returns an empty string when the object cannot be
        /// found, lacks the attribute, or the lookup fails.
        /// </summary>
        public static string GetNameFromSID(string sid)
        {
            string entryPath = @"LDAP://<SID=" + sid + ">";
            DirectoryEntry entry = new DirectoryEntry(entryPath);
            string obj_name = String.Empty;
            try
            {
                

                // Reading Properties is what contacts the directory, so an unknown or malformed
                // SID surfaces here, inside the try.
                obj_name = entry.Properties["samaccountname"].Value.ToString();
            }
            catch
            {
                return string.Empty;
            }

            return obj_name;
        }

        /// <summary>
        /// Looks up one account by exact samaccountname and accepts DOMAIN\name input by keeping
        /// only the part after the first backslash. Returns null when nothing matches; otherwise it
        /// returns the stripped input name, cn, path, SID, and a user or group class. Errors from
        /// the search itself are not caught and reach the caller.
        /// </summary>
        public static ActiveDirectoryInfo GetActiveDirectoryUser(string userName)
        {
            string domain = GetDomain();
            string path = @"LDAP://" + domain;
            DirectoryEntry entry = new DirectoryEntry(path);
            DirectorySearcher searcher = new DirectorySearcher(entry);

            int pos = userName.IndexOf('\\');

            if (pos >= 0)
            {
                userName = userName.Substring(pos + 1);
            }

            searcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(userName) + ")";
           
                       
            
            SearchResult result = searcher.FindOne();
            if (result == null)
            {
                return null;
            }

            DirectoryEntry account = result.GetDirectoryEntry();

            string fullname = string.Empty;
            string sid = string.Empty;
            // Defaults to user, and switches to group only if some objectClass value contains
            // group when compared in lower case.
            objectClass _objectClass = objectClass.user;
            try
            {
                object oSID = account.Properties["objectSid"].Value;

                if (oSID != null)
                {
                    SecurityIdentifier sid_ = new SecurityIdentifier((byte[]) oSID, 0);
                    sid = sid_.ToString();
                }
                try
                {
                    // A failure while reading objectClass is swallowed here, so cn is still read
                    // below and the class stays user.
                    string[] val = (string[]) account.Properties["objectClass"].Value;
                    foreach (String v in val)
                    {
                        if (v.ToLower().Contains("group"))
                        {
                            _objectClass = objectClass.group;
                            break;
                        }
                    }
                    
                }
                catch
                {
                    
                }

                // If the SID or cn read throws, the outer catch keeps whatever was already set, so
                // the result may carry a SID but an empty FullName.
                fullname = account.Properties["cn"].Value.ToString();
            }
            catch
            {
            }

            return new ActiveDirectoryInfo(userName, fullname, result.Path, _objectClass, sid);
        }

        /// <summary>
        /// Returns the string SID of the account with the given samaccountname, with any DOMAIN\
        /// prefix removed, binding with the process's Windows credentials through Secure
        /// authentication. Null means no account matched, while an empty string means the account
        /// was found but its SID could not be read.
        /// </summary>
        public static string GetUserSid(string userName)
        {
            string domain = GetDomain();
            string path = @"LDAP://" + domain;
            DirectoryEntry entry = new DirectoryEntry(path, null, null, AuthenticationTypes.Secure);
            DirectorySearcher searcher = new DirectorySearcher(entry);

            int pos = userName.IndexOf('\\');

            if (pos >= 0)
            {
                userName = userName.Substring(pos + 1);
            }

            searcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(userName) + ")";
            SearchResult result = searcher.FindOne();
            
            if (result == null)
            {
                return null;
            }

            DirectoryEntry account = result.GetDirectoryEntry();
            string sid = string.Empty;
            try
            {
                object oSID = account.Properties["objectSid"].Value;

                if (oSID != null)
                {
                    SecurityIdentifier sid_ = new SecurityIdentifier((byte[]) oSID, 0);
                    sid = sid_.ToString();
                }
            }
            catch
            {
            }

            return sid;
        }

        /// <summary>
        /// True when the SID names the user's own account, compared case-insensitively by
        /// samaccountname, or names a group the user belongs to. A SID that cannot be resolved
        /// yields an empty name, and that empty name is passed on as the group to look for.
        /// </summary>
        public static bool IsUserBelongsToSID(string user, string sid)
        {
            
            string group = GetNameFromSID(sid);

            if (group.ToLower() == user.ToLower())
            {
                return true;
            }

            return CheckIfUserinGroup(user, group);
        }

        /// <summary>
        /// Decides membership by first confirming that the group and the user exist. It then
        /// compares the group's samaccountname with the name behind each SID in the user's
        /// tokenGroups, which covers nested membership as well as direct. Each token SID costs one
        /// extra directory bind through GetNameFromSID. A missing group, a missing user or any
        /// exception gives false.
        /// </summary>
        public static bool CheckIfUserinGroup(string user, string group)
        {
            try
            {
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + GetDomain(), null, null,
                                                          AuthenticationTypes.Secure);
                DirectorySearcher searcher = new DirectorySearcher(entry);
                searcher.Filter = "(&(objectclass=group)(SAMAccountName=" + EscapeLdapFilterValue(group) + "))";
                SearchResult groupResult = searcher.FindOne();

                if (groupResult == null)
                {
                    return false;
                }

                searcher = new DirectorySearcher(entry);
                searcher.Filter = "(&(objectclass=user)(SAMAccountName=" + EscapeLdapFilterValue(user) + "))";
                SearchResult userResult = searcher.FindOne();

                if (userResult == null)
                {
                    return false;
                }

                DirectoryEntry usrentr = userResult.GetDirectoryEntry();

                List<string> allRoles = new List<string>();

                using (usrentr)
                {
                    // tokenGroups is a constructed attribute that the directory computes only when
                    // asked, so it must be loaded explicitly before Properties can enumerate it.
                    usrentr.RefreshCache(new string[] {"tokenGroups"});
                    foreach (byte[] resultByte in usrentr.Properties["tokenGroups"])
                    {
                        SecurityIdentifier sid = new SecurityIdentifier(resultByte, 0);
                        allRoles.Add(sid.ToString());
                    }
                }

                // Stops at the first SID whose resolved name equals the group name, ignoring case.
                foreach (string sid in allRoles)
                {
                    string name = GetNameFromSID(sid);
                    if (name.ToLower() == group.ToLower())
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Logs the three memory counters of the current process unconditionally; these are the
        /// same figures CheckMemory compares against its limit.
        /// </summary>
        public static void WriteCriticalMemoryLog()
        {            
            try
            {
                Process proc = Process.GetCurrentProcess();
                long lPagedMemorySize64 = proc.PagedMemorySize64;
                long lPrivateMemorySize64 = proc.PrivateMemorySize64;
                long lWorkingSet64 = proc.WorkingSet64;
                
                s_log.Debug("Critical memory limit reached - PagedMemorySize64: " + lPagedMemorySize64);
                s_log.Debug("Critical memory limit reached - PrivateMemorySize64: " + lPrivateMemorySize64);
                s_log.Debug("Critical memory limit reached - WorkingSet64: " + lWorkingSet64);
            }
            catch (System.Exception ex)
            {
                s_log.Error("Check memory error: ", ex);                               
            }
        }
    }

    /// <summary>
    /// Holds one directory result: the account name, cn as FullName (empty for groups from
    /// GetActiveDirectoryList), the LDAP path of the entry, whether it is a user or a group, and
    /// the string SID, which is empty when it could not be read.
    /// </summary>
    public class ActiveDirectoryInfo
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public String Path { get; set; }
        public objectClass ObjectClass { get; set; }
        public string Sid { get; set; }

        public ActiveDirectoryInfo(string name, string fullName, string path, objectClass objectType, string sid)
        {
            this.Name = name;
            this.FullName = fullName;
            this.Path = path;
            this.ObjectClass = objectType;
            this.Sid = sid;
        }
    }
}
