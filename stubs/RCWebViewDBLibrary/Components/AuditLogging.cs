// Stand-in for RC-WebView's database library (RCWebViewDBLibrary): the logger that stores audit log entries, handed in by the caller.
using RCWebViewDBLibrary.Components.Audit_Log;

namespace RCWebViewDBLibrary.Components.AuditLogging
{
    public interface IAuditLogger
    {
        void Log(ILogInfo logInfo);
    }
}
