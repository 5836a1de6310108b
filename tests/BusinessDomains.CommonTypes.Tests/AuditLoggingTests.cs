/*
 * Checks with xUnit that each audit logger turns one call into exactly one entry with the expected
 * action, names, details and reason. The test class is itself the IAuditLogger, so entries go to
 * its own list. xUnit makes a new instance for each test case, so that list holds only the call
 * under test. An in-memory Database answers the lookups. Every entry must carry the shared
 * context's IP address and user id.
 */
using System.Collections.Generic;
using RCWebViewDBLibrary.Components.Audit_Log;
using RCWebViewDBLibrary.Components.AuditLogging;
using RCWebViewDBLibrary.Database_Accessors.Audit_Logging;
using RCWebViewDBLibrary.Database_Accessors.AuditLogging;
using Reliable.BusinessDomains.AuditLogging;
using Reliable.BusinessDomains.NavigationGroups.SystemData;
using Reliable.BusinessDomains.SystemObjectProperties;
using Reliable.BusinessDomains.SystemObjectProperties.MnemonicParsing;
using Xunit;

namespace Reliable.BusinessDomains.Tests
{
    public record Context(string IPAddress, int UserId) : IAuditLoggingContext;

    public record Identity(int SystemId, string Mnemonic) : ISystemObjectIdentity;

    public record RelinquishValues(ISystemObjectIdentity ObjectIdentity, string Reason, IEnumerable<byte> RelinquishedIndexes)
        : IObjectRelinquishAuditLogValues;

    public record UpdateValues(ISystemObjectIdentity ObjectIdentity, string Reason, OverrideValue AutoManualState, string Value)
        : IObjectUpdateAuditLogValues;

    /// <summary>
    /// Serves all three lookups from fixed data: object ids 7 and 9, system id 1, and one
    /// descriptor for AO4.
    /// </summary>
    public class Database : IWebviewObjectAccessor, ISystemInfoAccessor, IDescriptorsAccessor
    {
        private readonly Dictionary<int, string> webviewObjects = new Dictionary<int, string> { { 7, "Boiler plant" }, { 9, "Campus" } };
        private readonly Dictionary<string, string> descriptors = new Dictionary<string, string> { { "AO4", "Boiler valve" } };

        public string GetWebviewObjectName(int id)
        {
            // Any other id throws KeyNotFoundException from the indexer.
            return this.webviewObjects[id];
        }

        public string GetSystemName(int systemId)
        {
            // Any system id other than 1 gives null rather than throwing.
            return systemId == 1 ? "North hall" : null;
        }

        public string GetDescriptor(int systemId, string mnemonic)
        {
            // The system id is not used. A mnemonic with no descriptor gives null through
            // GetValueOrDefault.
            return this.descriptors.GetValueOrDefault(mnemonic);
        }
    }

    public class AuditLoggingTests : IAuditLogger
    {
        private readonly List<ILogInfo> entries = new List<ILogInfo>();
        private readonly Database database = new Database();
        /// <summary>
        /// SingleEntry checks these two values on every logged entry.
        /// </summary>
        private readonly Context context = new Context("127.0.0.1", 42);

        /// <summary>
        /// Implemented explicitly, so the loggers reach it only through the interface when the
        /// tests pass this as their sink. Each call appends one entry.
        /// </summary>
        void IAuditLogger.Log(ILogInfo logInfo)
        {
            this.entries.Add(logInfo);
        }

        [Fact]
        public void NavigationGroupUpdateIsLogged()
        {
            new NavigationGroupConfigurationAuditLogger(new NavigationGroupLogBuilderWrapper(this.database), this, this.context)
                .LogNavigationGroupUpdated(7);

            ILogInfo entry = this.SingleEntry(ActionReference.NavigationGroupUpdated);
            Assert.Equal("Boiler plant", entry.LogMnemonic.Name);
        }

        [Fact]
        public void NavigationTreeUpdateIsLogged()
        {
            new NavigationTreeItemAuditLogger(new NavigationTreeLogBuilderWrapper(this.database), this, this.context)
                .TreeItemsUpdated(9);

            ILogInfo entry = this.SingleEntry(ActionReference.NavigationTreeUpdated);
            Assert.Equal("Campus", entry.LogMnemonic.Name);
        }

        [Fact]
        public void RelinquishLogsTheMaskOfIndexesInOneToSixteen()
        {
            // Uses system 1 and AO4, which Database resolves to "North hall" and "Boiler valve".
            this.LiveDataLogger().ObjectRelinquished(new RelinquishValues(new Identity(1, "AO4"), "Service", new byte[] { 1, 3, 16, 17 }));

            ILogInfo entry = this.SingleEntry(ActionReference.SystemObjectBlankDown);
            Assert.Equal(("North hall", "AO4", "Boiler valve"), (entry.LogMnemonic.SystemName, entry.LogMnemonic.Name, entry.LogMnemonic.Descriptor));
            Assert.Equal(DetailsReference.PriorityArrayChange, entry.Details.Reference);
            // Indexes 1, 3 and 16 set bits 0, 2 and 15 of the PriorityChangedEnum mask: 1 + 4 +
            // 32768 = 32773. Index 17 lies outside 1 to 16 and adds nothing, and the message is
            // that sum in decimal.
            Assert.Equal("32773", entry.Details.Message);
            Assert.Equal("Service", entry.Reason);
        }

        [Fact]
        public void UpdateLogsTheActionOfTheObjectTypeAndTheValue()
        {
            // The parser gives "LOOP" from "LOOP12". The test expects that type to yield Control,
            // the Manual state to yield PointEditedManually and the value to become the details
            // message.
            this.LiveDataLogger().ObjectUpdated(new UpdateValues(new Identity(1, "LOOP12"), "Tuning", OverrideValue.Manual, "55.5"));

            ILogInfo entry = this.SingleEntry(ActionReference.Control);
            Assert.Equal(("North hall", "LOOP12"), (entry.LogMnemonic.SystemName, entry.LogMnemonic.Name));
            Assert.Equal(DetailsReference.PointEditedManually, entry.Details.Reference);
            Assert.Equal("55.5", entry.Details.Message);
            Assert.Equal("Tuning", entry.Reason);
        }

        [Fact]
        public void UpdateOfAnUnknownObjectTypeLogsUnknownAction()
        {
            // The parser gives "AOX" from "AOX4". The test expects a type with no matching action
            // to fall back to LogEntryTypeUnknown.
            this.LiveDataLogger().ObjectUpdated(new UpdateValues(new Identity(1, "AOX4"), "Test", OverrideValue.Auto, "1"));

            this.SingleEntry(ActionReference.LogEntryTypeUnknown);
        }

        /// <summary>
        /// Each of the five override states must map to its own details reference. Every case uses
        /// "AO4", whose type "AO" the test expects to give AnalogOutput.
        /// </summary>
        [Theory]
        [InlineData(OverrideValue.Auto, DetailsReference.PointBackToAuto)]
        [InlineData(OverrideValue.Manual, DetailsReference.PointEditedManually)]
        [InlineData(OverrideValue.Blocked, DetailsReference.AnnotatedBlock)]
        [InlineData(OverrideValue.Autotune, DetailsReference.TuningCompleted)]
        [InlineData(OverrideValue.Replaced, DetailsReference.PointReplaced)]
        public void UpdateDetailsFollowTheAutoManualState(OverrideValue state, DetailsReference reference)
        {
            this.LiveDataLogger().ObjectUpdated(new UpdateValues(new Identity(1, "AO4"), "Test", state, "1"));

            Assert.Equal(reference, this.SingleEntry(ActionReference.AnalogOutput).Details.Reference);
        }

        /// <summary>
        /// Builds a new live data logger for each call. It combines a mnemonic parser and a system
        /// object builder wrapper, using the same Database for system names and descriptors, and
        /// writes to this test's list.
        /// </summary>
        private NavigationGroupLiveDataAuditLogger LiveDataLogger()
        {
            NavigationGroupLiveDataLogBuilder logBuilder = new NavigationGroupLiveDataLogBuilder(
                new MnemonicParser(),
                new SystemObjectLogBuilderWrapper(this.database, this.database));
            return new NavigationGroupLiveDataAuditLogger(logBuilder, this, this.context);
        }

        /// <summary>
        /// Assert.Single fails unless exactly one entry was logged, then the action and the
        /// context's IP address and user 42 are checked. The entry is returned so a test can assert
        /// the rest.
        /// </summary>
        private ILogInfo SingleEntry(ActionReference action)
        {
            ILogInfo entry = Assert.Single(this.entries);
            Assert.Equal(action, entry.ActionReference);
            Assert.Equal("127.0.0.1", entry.IPAddress);
            Assert.Equal(42, entry.User.UserId);
            return entry;
        }
    }
}
