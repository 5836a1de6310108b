// Stand-in for RC-WebView's database library (RCWebViewDBLibrary): the system and descriptor lookups, handed in by the caller.
namespace RCWebViewDBLibrary.Database_Accessors.AuditLogging
{
    public interface ISystemInfoAccessor
    {
        string GetSystemName(int systemId);
    }

    public interface IDescriptorsAccessor
    {
        string GetDescriptor(int systemId, string mnemonic);
    }
}
