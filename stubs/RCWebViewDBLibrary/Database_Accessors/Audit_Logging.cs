// Stand-in for RC-WebView's database library (RCWebViewDBLibrary): the WebView object lookup, handed in by the caller.
namespace RCWebViewDBLibrary.Database_Accessors.Audit_Logging
{
    public interface IWebviewObjectAccessor
    {
        string GetWebviewObjectName(int id);
    }
}
