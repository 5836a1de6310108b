// Stand-in for RC-WebView's database library (RCWebViewDBLibrary): the builders that fill one audit log entry.
using RCWebViewDBLibrary.Database_Accessors.Audit_Logging;
using RCWebViewDBLibrary.Database_Accessors.AuditLogging;

namespace RCWebViewDBLibrary.Components.Audit_Log.Logging
{
    public interface ILogBuilder
    {
    }

    public interface INavigationGroupLogBuilder
    {
    }

    public interface INavigationTreeLogBuilder
    {
    }

    public abstract class LogBuilder : ILogBuilder
    {
        public LogInfo LogEntry { get; } = new LogInfo();

        public void SetRequestInfo(string ipAddress, int? userId)
        {
            this.LogEntry.IPAddress = ipAddress;
            if (userId.HasValue)
            {
                this.LogEntry.SetUser(userId.Value);
            }
        }
    }

    public abstract class WebviewObjectLogBuilder : LogBuilder
    {
        private readonly IWebviewObjectAccessor databaseAccessor;
        private readonly ActionReference updateAction;

        protected WebviewObjectLogBuilder(IWebviewObjectAccessor databaseAccessor, ActionReference updateAction)
        {
            this.databaseAccessor = databaseAccessor;
            this.updateAction = updateAction;
        }

        public void Updated(int id)
        {
            this.LogEntry.ActionReference = this.updateAction;
            this.LogEntry.LogMnemonic = new LogMnemonic { Name = this.databaseAccessor.GetWebviewObjectName(id) };
        }
    }

    public class NavigationGroupLogBuilder : WebviewObjectLogBuilder, INavigationGroupLogBuilder
    {
        public NavigationGroupLogBuilder(IWebviewObjectAccessor databaseAccessor)
            : base(databaseAccessor, ActionReference.NavigationGroupUpdated)
        {
        }
    }

    public class NavigationTreeLogBuilder : WebviewObjectLogBuilder, INavigationTreeLogBuilder
    {
        public NavigationTreeLogBuilder(IWebviewObjectAccessor databaseAccessor)
            : base(databaseAccessor, ActionReference.NavigationTreeUpdated)
        {
        }
    }

    public class SystemObjectLogBuilder : LogBuilder
    {
        private readonly ISystemInfoAccessor systemInfoAccessor;
        private readonly IDescriptorsAccessor descriptorsAccessor;

        public SystemObjectLogBuilder(ISystemInfoAccessor systemInfoAccessor, IDescriptorsAccessor descriptorsAccessor)
        {
            this.systemInfoAccessor = systemInfoAccessor;
            this.descriptorsAccessor = descriptorsAccessor;
        }

        public void SetLogInfoForSystemObject(int systemId, string mnemonic, string descriptor)
        {
            this.LogEntry.LogMnemonic = new LogMnemonic
            {
                SystemName = this.systemInfoAccessor.GetSystemName(systemId),
                Name = mnemonic,
                Descriptor = descriptor ?? this.descriptorsAccessor.GetDescriptor(systemId, mnemonic)
            };
        }
    }
}
