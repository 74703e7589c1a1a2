// Stand-in for the Security Center SDK engine (Genetec.Sdk), used by 009's GenetecSCPlugin. It logs
// on against the servers of GenetecDirectory.xml beside this assembly, answers entity look-ups and
// entity configuration reports from that directory's cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Genetec.Sdk.Entities;
using Genetec.Sdk.Queries;

namespace Genetec.Sdk
{
    public enum EntityType { Camera }

    public enum ReportType { EntityConfiguration }

    public enum LogonFailureCode { ServerNotFound, InvalidCredentials }

    public class LoggedOnEventArgs : EventArgs
    {
        public LoggedOnEventArgs(string userName) { UserName = userName; }
        public string UserName { get; private set; }
    }

    public class LoggedOffEventArgs : EventArgs
    {
    }

    public class LogonFailedEventArgs : EventArgs
    {
        public LogonFailedEventArgs(LogonFailureCode code) { FailureCode = code; }
        public LogonFailureCode FailureCode { get; private set; }
    }

    public class Engine : IDisposable
    {
        private List<Entity> _entities = new List<Entity>();

        public Engine()
        {
            ReportManager = new ReportManager(this);
        }

        public event EventHandler<LoggedOnEventArgs> LoggedOn;
        public event EventHandler<LoggedOffEventArgs> LoggedOff;
        public event EventHandler<LogonFailedEventArgs> LogonFailed;

        public bool IsConnected { get; private set; }
        public ReportManager ReportManager { get; private set; }

        internal IEnumerable<Entity> Entities { get { return _entities; } }

        /// <summary>
        /// Logs on in the background and then raises LoggedOn or LogonFailed.
        /// </summary>
        public void BeginLogOn(string server, string userName, string password)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                string file = Path.Combine(Path.GetDirectoryName(typeof(Engine).Assembly.Location), "GenetecDirectory.xml");
                XElement found = XDocument.Load(file).Root.Elements("Server")
                    .FirstOrDefault(s => string.Equals((string)s.Attribute("Address"), server, StringComparison.OrdinalIgnoreCase));
                // Logon here succeeds only when the file's Server entry for the address, matched
                // ignoring case, has exactly the given user and password, whereas the SDK asks the
                // Directory at that address over the network.
                if (found == null || (string)found.Attribute("User") != userName || (string)found.Attribute("Password") != password)
                {
                    LogonFailed?.Invoke(this, new LogonFailedEventArgs(found == null ? LogonFailureCode.ServerNotFound : LogonFailureCode.InvalidCredentials));
                    return;
                }
                _entities = found.Elements("Camera")
                    .Select(c => new Entity(new Guid((string)c.Attribute("Guid")), (string)c.Attribute("Name"), EntityType.Camera)).ToList();
                IsConnected = true;
                LoggedOn?.Invoke(this, new LoggedOnEventArgs(userName));
            });
        }

        public Entity GetEntity(Guid guid)
        {
            return IsConnected ? _entities.FirstOrDefault(e => e.Guid == guid) : null;
        }

        public void Dispose()
        {
            if (!IsConnected)
                return;
            IsConnected = false;
            LoggedOff?.Invoke(this, new LoggedOffEventArgs());
        }
    }

    public class ReportManager
    {
        private readonly Engine _engine;

        internal ReportManager(Engine engine) { _engine = engine; }

        public ReportQuery CreateReportQuery(ReportType type)
        {
            // The type argument is ignored and an entity configuration query is always returned,
            // whereas the SDK returns the query for the requested report type.
            return new EntityConfigurationQuery(_engine);
        }
    }
}

namespace Genetec.Sdk.Entities
{
    public class Entity
    {
        public Entity(Guid guid, string name, EntityType type)
        {
            Guid = guid;
            Name = name;
            EntityType = type;
        }

        public Guid Guid { get; private set; }
        public string Name { get; private set; }
        public EntityType EntityType { get; private set; }
    }
}
