/*
 * Runs one example of each audit logger against in-memory lookups and prints each resulting entry
 * as one console line. A single Tables object answers the WebView object, system and descriptor
 * lookups. One ConsoleAuditLogger and one Context are shared by all loggers, so every printed line
 * carries the same IP address and user id. Main logs four changes in order: a navigation group
 * update, a relinquish and an update on two system objects, and a navigation tree update.
 */
using System;
using System.Collections.Generic;
using RCWebViewDBLibrary.Components.Audit_Log;
using RCWebViewDBLibrary.Components.AuditLogging;
using RCWebViewDBLibrary.Database_Accessors.Audit_Logging;
using RCWebViewDBLibrary.Database_Accessors.AuditLogging;
using Reliable.BusinessDomains.AuditLogging;
using Reliable.BusinessDomains.NavigationGroups.SystemData;
using Reliable.BusinessDomains.SystemObjectProperties;
using Reliable.BusinessDomains.SystemObjectProperties.MnemonicParsing;

namespace AuditLoggingExample
{
    /// <summary>
    /// Carries the IP address and user id that each logger copies into the entries it writes.
    /// </summary>
    public record Context(string IPAddress, int UserId) : IAuditLoggingContext;

    public record Identity(int SystemId, string Mnemonic) : ISystemObjectIdentity;

    public record RelinquishValues(ISystemObjectIdentity ObjectIdentity, string Reason, IEnumerable<byte> RelinquishedIndexes)
        : IObjectRelinquishAuditLogValues;

    public record UpdateValues(ISystemObjectIdentity ObjectIdentity, string Reason, OverrideValue AutoManualState, string Value)
        : IObjectUpdateAuditLogValues;

    public class Tables : IWebviewObjectAccessor, ISystemInfoAccessor, IDescriptorsAccessor
    {
        /// <summary>
        /// The Dictionary indexers below throw KeyNotFoundException for keys not listed here, so
        /// Main may only use object ids 1 and 2, system id 5 and mnemonics AO4 and BO2.
        /// </summary>
        private readonly Dictionary<int, string> webviewObjects = new Dictionary<int, string> { { 1, "Boiler plant" }, { 2, "Campus" } };
        private readonly Dictionary<int, string> systems = new Dictionary<int, string> { { 5, "North hall" } };
        private readonly Dictionary<string, string> descriptors = new Dictionary<string, string>
        {
            { "AO4", "Boiler valve" },
            { "BO2", "Pump enable" }
        };

        public string GetWebviewObjectName(int id)
        {
            return this.webviewObjects[id];
        }

        public string GetSystemName(int systemId)
        {
            return this.systems[systemId];
        }

        /// <summary>
        /// The descriptor is found by mnemonic alone, so a mnemonic gives the same descriptor
        /// whichever system id is passed.
        /// </summary>
        public string GetDescriptor(int systemId, string mnemonic)
        {
            return this.descriptors[mnemonic];
        }
    }

    public class ConsoleAuditLogger : IAuditLogger
    {
        /// <summary>
        /// Writes fields separated by " | ". Details is read with null-conditional access, so an
        /// entry without details prints empty text there. LogMnemonic and User are read without a
        /// check, so each entry must have both set.
        /// </summary>
        public void Log(ILogInfo logInfo)
        {
            ILogMnemonic mnemonic = logInfo.LogMnemonic;
            Console.WriteLine(
                $"{logInfo.ActionReference} | {mnemonic.SystemName} {mnemonic.Name} {mnemonic.Descriptor} | " +
                $"{logInfo.Details?.Reference} {logInfo.Details?.Message} | {logInfo.Reason} | {logInfo.IPAddress} | user {logInfo.User.UserId}");
        }
    }

    public static class Program
    {
        public static void Main()
        {
            Tables tables = new Tables();
            IAuditLogger auditLogger = new ConsoleAuditLogger();
            Context context = new Context("127.0.0.1", 42);

            // Group id 1 resolves to "Boiler plant" through Tables.
            new NavigationGroupConfigurationAuditLogger(new NavigationGroupLogBuilderWrapper(tables), auditLogger, context)
                .LogNavigationGroupUpdated(1);

            NavigationGroupLiveDataAuditLogger liveDataLogger = new NavigationGroupLiveDataAuditLogger(
                new NavigationGroupLiveDataLogBuilder(new MnemonicParser(), new SystemObjectLogBuilderWrapper(tables, tables)),
                auditLogger,
                context);
            // By the mask the tests expect for relinquished indexes, 1, 8 and 10 set bits 0, 7 and
            // 9: 1 + 128 + 512 = 641.
            liveDataLogger.ObjectRelinquished(new RelinquishValues(new Identity(5, "AO4"), "Service done", new byte[] { 1, 8, 10 }));
            liveDataLogger.ObjectUpdated(new UpdateValues(new Identity(5, "BO2"), "Pump test", OverrideValue.Manual, "On"));

            // Tree id 2 resolves to "Campus".
            new NavigationTreeItemAuditLogger(new NavigationTreeLogBuilderWrapper(tables), auditLogger, context)
                .TreeItemsUpdated(2);
        }
    }
}
