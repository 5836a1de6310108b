/*
 * Declares the audit logging contracts for navigation groups. One records a configuration change
 * by group id. Two record live changes to a system object: relinquished priority indexes or a new
 * value.
 */
using Reliable.BusinessDomains.NavigationGroups.SystemData;

namespace Reliable.BusinessDomains.NavigationGroups
{
    public interface INavigationGroupConfigurationAuditLogger
    {
        void LogNavigationGroupUpdated(int navigationGroupId);
    }

    public interface INavigationGroupLiveDataAuditLogger
    {
        void ObjectRelinquished(IObjectRelinquishAuditLogValues relinquishData);

        void ObjectUpdated(IObjectUpdateAuditLogValues updateValues);
    }
}
