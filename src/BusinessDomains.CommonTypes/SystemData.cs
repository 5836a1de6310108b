/*
 * Declares the values that describe a live change to a system object. Each carries the object's
 * identity and a reason. A relinquish adds the priority indexes it released; an update adds the
 * new value and its override state.
 */
using System.Collections.Generic;
using Reliable.BusinessDomains.SystemObjectProperties;

namespace Reliable.BusinessDomains.NavigationGroups.SystemData
{
    public enum OverrideValue
    {
        Auto,
        Manual,
        Blocked,
        Autotune,
        Replaced
    }

    public interface IObjectRelinquishAuditLogValues
    {
        ISystemObjectIdentity ObjectIdentity { get; }

        string Reason { get; }

        /// <summary>
        /// The tests expect only indexes 1 to 16 to reach the logged mask.
        /// </summary>
        IEnumerable<byte> RelinquishedIndexes { get; }
    }

    public interface IObjectUpdateAuditLogValues
    {
        ISystemObjectIdentity ObjectIdentity { get; }

        string Reason { get; }

        OverrideValue AutoManualState { get; }

        string Value { get; }
    }
}
