/*
 * Turns navigation-group, navigation-tree and live system-object changes into audit log entries
 * and hands them to an IAuditLogger. Each logger class is given a log builder and an
 * IAuditLoggingContext at construction. It asks the builder for an ILogInfo and passes that
 * straight to IAuditLogger.Log. The configuration and tree builders are thin wrappers: they feed
 * the context's IP address and user id into an inherited builder, run its update step and return
 * its LogEntry. Live-data entries are assembled field by field, taking the IP address, mnemonic
 * and user from an ISystemObjectLogBuilder whose wrapper fills its inherited LogEntry before
 * reading each part back.
 */
using System.Collections.Generic;
using Reliable.BusinessDomains.NavigationGroups;
using Reliable.BusinessDomains.NavigationGroups.SystemData;
using Reliable.BusinessDomains.NavigationTrees;
using Reliable.BusinessDomains.SystemObjectProperties;
using Reliable.BusinessDomains.SystemObjectProperties.MnemonicParsing;
using RCWebViewDBLibrary.Components.Audit_Log;
using RCWebViewDBLibrary.Components.Audit_Log.Logging;
using RCWebViewDBLibrary.Components.AuditLogging;
using RCWebViewDBLibrary.Database_Accessors.AuditLogging;
using RCWebViewDBLibrary.Database_Accessors.Audit_Logging;
using LogDetails = RCWebViewDBLibrary.Components.Audit_Log.LogDetails;

namespace Reliable.BusinessDomains.AuditLogging
{
    /// <summary>
    /// Builds the entry for a navigation group configuration change from the request context and
    /// the group's id.
    /// </summary>
    public interface INavigationGroupConfigurationLogBuilder
    {
        ILogInfo CreateUpdateLog(IAuditLoggingContext context, int navigationGroupId);
    }

    /// <summary>
    /// Builds entries for two kinds of live change to a system object: releasing priority-array
    /// slots, and writing a value with an auto/manual state.
    /// </summary>
    public interface INavigationGroupLiveDataLogBuilder
    {
        ILogInfo CreateRelinquishLog(IAuditLoggingContext context, IObjectRelinquishAuditLogValues relinquishData);    

        ILogInfo CreateUpdateLog(IAuditLoggingContext context, IObjectUpdateAuditLogValues updateValues);
    }

    /// <summary>
    /// Request data copied into every entry; each logger receives one instance at construction and
    /// reuses it for every call.
    /// </summary>
    public interface IAuditLoggingContext
    {
        string IPAddress { get; }

        int UserId { get; }
    }

    /// <summary>
    /// Supplies the IP address, mnemonic and user of a live-data entry one piece per call; the
    /// implementation below changes shared state on every call.
    /// </summary>
    public interface ISystemObjectLogBuilder
    {
        ILogMnemonic GetLogMnemonicForSystemObject(ISystemObjectIdentity objectIdentity);

        ILogUser GetLogUser(IAuditLoggingContext context);

        string GetIPAddress(IAuditLoggingContext context);
    }

    /// <summary>
    /// Because the context is fixed at construction, an instance reports every update under the
    /// same IP address and user id.
    /// </summary>
    public class NavigationGroupConfigurationAuditLogger : INavigationGroupConfigurationAuditLogger
    {
        private readonly IAuditLogger auditLogger;
        private readonly IAuditLoggingContext context;
        private readonly INavigationGroupConfigurationLogBuilder logBuilder;

        public NavigationGroupConfigurationAuditLogger(
            INavigationGroupConfigurationLogBuilder logBuilder,
            IAuditLogger auditLogger,
            IAuditLoggingContext context)
        {
            this.logBuilder = logBuilder;
            this.auditLogger = auditLogger;
            this.context = context;
        }

        /// <summary>
        /// The entry is built before Log is called, so if the builder throws, nothing is written.
        /// </summary>
        public void LogNavigationGroupUpdated(int navigationGroupId)
        {
            ILogInfo logInfo = this.logBuilder.CreateUpdateLog(this.context, navigationGroupId);
            this.auditLogger.Log(logInfo);
        }
    }

    /// <summary>
    /// Logs live-data changes to system objects; both public methods build through the same builder
    /// and context and end in LogAuditLog.
    /// </summary>
    public class NavigationGroupLiveDataAuditLogger : INavigationGroupLiveDataAuditLogger
    {
        private readonly IAuditLogger auditLogger;
        private readonly IAuditLoggingContext context;
        private readonly INavigationGroupLiveDataLogBuilder logBuilder;

        public NavigationGroupLiveDataAuditLogger(
            INavigationGroupLiveDataLogBuilder logBuilder,
            IAuditLogger auditLogger,
            IAuditLoggingContext context)
        {
            this.logBuilder = logBuilder;
            this.auditLogger = auditLogger;
            this.context = context;
        }

        public void ObjectRelinquished(IObjectRelinquishAuditLogValues relinquishData)
        {
            ILogInfo logInfo = this.logBuilder.CreateRelinquishLog(this.context, relinquishData);
            LogAuditLog(logInfo);
        }

        public void ObjectUpdated(IObjectUpdateAuditLogValues updateValues)
        {
            ILogInfo logInfo = this.logBuilder.CreateUpdateLog(this.context, updateValues);
            LogAuditLog(logInfo);
        }

        private void LogAuditLog(ILogInfo logInfo)
        {
            auditLogger.Log(logInfo);
        }
    }

    /// <summary>
    /// Exposes the inherited navigation group builder through
    /// INavigationGroupConfigurationLogBuilder so the configuration logger can depend on the
    /// interface.
    /// </summary>
    public class NavigationGroupLogBuilderWrapper : NavigationGroupLogBuilder, INavigationGroupLogBuilder, ILogBuilder, INavigationGroupConfigurationLogBuilder
    {
        public NavigationGroupLogBuilderWrapper(IWebviewObjectAccessor databaseAccessor)
            : base(databaseAccessor)
        {
        }

        public ILogInfo CreateUpdateLog(IAuditLoggingContext context, int navigationGroupId)
        {
            // The request info is set before Updated runs, and LogEntry is read only after both
            // calls, so the returned entry reflects both steps.
            SetRequestInfo(context.IPAddress, context.UserId);
            base.Updated(navigationGroupId);

            return this.LogEntry;
        }
    }

    /// <summary>
    /// Unlike the wrappers, builds each live-data entry as a new LogInfo, taking request and object
    /// fields from ISystemObjectLogBuilder.
    /// </summary>
    public class NavigationGroupLiveDataLogBuilder : INavigationGroupLiveDataLogBuilder
    {
        private readonly IMnemonicParser mnemonicParser;
        private readonly ISystemObjectLogBuilder systemObjectLogBuilder;

        public NavigationGroupLiveDataLogBuilder(
            IMnemonicParser mnemonicParser,
            ISystemObjectLogBuilder systemObjectLogBuilder)
        {
            this.mnemonicParser = mnemonicParser;
            this.systemObjectLogBuilder = systemObjectLogBuilder;
        }

        public ILogInfo CreateRelinquishLog(IAuditLoggingContext context, IObjectRelinquishAuditLogValues relinquishData)
        {
            // Every relinquish entry uses SystemObjectBlankDown as its action; which slots were
            // released is carried only in the Details bitmask.
            return new LogInfo
            {
                ActionReference = ActionReference.SystemObjectBlankDown,
                Details = GetDetailsForRelinquish(relinquishData),
                IPAddress = this.systemObjectLogBuilder.GetIPAddress(context),
                LogMnemonic = this.systemObjectLogBuilder.GetLogMnemonicForSystemObject(relinquishData.ObjectIdentity),
                Reason = relinquishData.Reason,
                User = this.systemObjectLogBuilder.GetLogUser(context)
            };
        }

        public ILogInfo CreateUpdateLog(IAuditLoggingContext context, IObjectUpdateAuditLogValues updateValues)
        {
            // Object initializers run in written order, so the ISystemObjectLogBuilder getters run
            // in the order IP address, mnemonic, user. Each call changes that builder's shared
            // entry before the next one.
            return new LogInfo
            {
                ActionReference = GetObjectUpdateAction(updateValues.ObjectIdentity.Mnemonic),
                Details = GetObjectUpdateDetails(updateValues),
                IPAddress = this.systemObjectLogBuilder.GetIPAddress(context),
                LogMnemonic = this.systemObjectLogBuilder.GetLogMnemonicForSystemObject(updateValues.ObjectIdentity),
                Reason = updateValues.Reason,
                User = this.systemObjectLogBuilder.GetLogUser(context)
            };
        }

        /// <summary>
        /// ORs one flag per released index into a single int and stores it as decimal text. For
        /// example, indexes 1 and 3 give (int)Index1 | (int)Index3. An empty list gives "0", and
        /// repeated indexes change nothing because OR is idempotent.
        /// </summary>
        private LogDetails GetDetailsForRelinquish(IObjectRelinquishAuditLogValues relinquishData)
        {
            int mask = 0;
            foreach (byte index in relinquishData.RelinquishedIndexes)
            {
                mask |= GetMaskForPriorityArrayIndex(index);
            }
            return new LogDetails
            {
                Reference = DetailsReference.PriorityArrayChange,
                Message = mask.ToString()
            };
        }

        /// <summary>
        /// Indexes with no entry in IndexLookup add 0, so slots outside 1 to 16 are silently left
        /// out of the mask.
        /// </summary>
        private int GetMaskForPriorityArrayIndex(int index)
        {
            Log_Info.PriorityChangedEnum priorityMask;
            if (IndexLookup.TryGetValue(index, out priorityMask))
            {
                return (int) priorityMask;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Maps priority-array positions 1 to 16 to their PriorityChangedEnum flags; position 0 has
        /// no key.
        /// </summary>
        private static readonly Dictionary<int, Log_Info.PriorityChangedEnum> IndexLookup =
            new Dictionary<int, Log_Info.PriorityChangedEnum>
            {
                {1, Log_Info.PriorityChangedEnum.Index1},
                {2, Log_Info.PriorityChangedEnum.Index2},
                {3, Log_Info.PriorityChangedEnum.Index3},
                {4, Log_Info.PriorityChangedEnum.Index4},
                {5, Log_Info.PriorityChangedEnum.Index5},
                {6, Log_Info.PriorityChangedEnum.Index6},
                {7, Log_Info.PriorityChangedEnum.Index7},
                {8, Log_Info.PriorityChangedEnum.Index8},
                {9, Log_Info.PriorityChangedEnum.Index9},
                {10, Log_Info.PriorityChangedEnum.Index10},
                {11, Log_Info.PriorityChangedEnum.Index11},
                {12, Log_Info.PriorityChangedEnum.Index12},
                {13, Log_Info.PriorityChangedEnum.Index13},
                {14, Log_Info.PriorityChangedEnum.Index14},
                {15, Log_Info.PriorityChangedEnum.Index15},
                {16, Log_Info.PriorityChangedEnum.Index16}
            };

        /// <summary>
        /// Uses the parser to take the object type out of the mnemonic and looks it up. If the
        /// parser yields "AI", the action is AnalogInput; any type not in ObjectUpdateActionLookup
        /// gives LogEntryTypeUnknown instead of failing.
        /// </summary>
        private ActionReference GetObjectUpdateAction(string mnemonic)
        {
            string objectType = this.mnemonicParser.ExtractObjectTypeFromMnemonic(mnemonic);
            ActionReference action;
            if (!ObjectUpdateActionLookup.TryGetValue(objectType, out action))
            {
                action = ActionReference.LogEntryTypeUnknown;
            }
            return action;
        }

        /// <summary>
        /// Maps the auto/manual state to a details reference; the value itself goes into Message.
        /// </summary>
        private ILogDetails GetObjectUpdateDetails(IObjectUpdateAuditLogValues updateValues)
        {
            LogDetails details = new LogDetails();
            switch (updateValues.AutoManualState)
            {
                case OverrideValue.Auto:
                    details.Reference = DetailsReference.PointBackToAuto;
                    break;
                case OverrideValue.Blocked:
                    details.Reference = DetailsReference.AnnotatedBlock;
                    break;
                case OverrideValue.Manual:
                    details.Reference = DetailsReference.PointEditedManually;
                    break;
                case OverrideValue.Autotune:
                    details.Reference = DetailsReference.TuningCompleted;
                    break;
                case OverrideValue.Replaced:
                    details.Reference = DetailsReference.PointReplaced;
                    break;
                default:
                    // Any state not listed is recorded the same way as Auto.
                    details.Reference = DetailsReference.PointBackToAuto;
                    break;
            }

            // The written value is stored as given, with no formatting or conversion.
            details.Message = updateValues.Value;

            return details;
        }

        /// <summary>
        /// Keys use the default case-sensitive string comparer, so "ai" does not match "AI" and
        /// falls through to LogEntryTypeUnknown. Several keys share an action: "BO" and "BLO" both
        /// give BinaryOutput, and "CON" and "LOOP" both give Control.
        /// </summary>
        private static readonly IDictionary<string, ActionReference> ObjectUpdateActionLookup =
            new Dictionary<string, ActionReference>
            {
                {"AI", ActionReference.AnalogInput},
                {"AO", ActionReference.AnalogOutput},
                {"AY", ActionReference.AnalogValue},
                {"AV", ActionReference.Constant},
                {"BI", ActionReference.BinaryInput},
                {"BO", ActionReference.BinaryOutput},
                {"BV", ActionReference.BinaryValue},
                {"BLO", ActionReference.BinaryOutput},
                {"CON", ActionReference.Control},
                {"IN", ActionReference.Integration},
                {"LOOP", ActionReference.Control},
                {"MI", ActionReference.MultiStateInput},
                {"MO", ActionReference.MultiStateOutput},
                {"MV", ActionReference.MultiStateValue},
                {"OUT", ActionReference.Output},
                {"VAR", ActionReference.Variable}
            };
    }

    /// <summary>
    /// Logs updates to a navigation tree's items. It depends on the concrete
    /// NavigationTreeLogBuilderWrapper, since no builder interface with CreateUpdateLog is used
    /// here.
    /// </summary>
    public class NavigationTreeItemAuditLogger : INavigationTreeItemAuditLogger
    {
        private readonly IAuditLogger auditLogger;
        private readonly IAuditLoggingContext context;
        private readonly NavigationTreeLogBuilderWrapper logBuilder;

        public NavigationTreeItemAuditLogger(
            NavigationTreeLogBuilderWrapper logBuilder,
            IAuditLogger auditLogger,
            IAuditLoggingContext context)
        {
            this.logBuilder = logBuilder;
            this.auditLogger = auditLogger;
            this.context = context;
        }

        public void TreeItemsUpdated(int treeId)
        {
            // The context given at construction supplies the IP address and user id for every tree
            // update this instance logs.
            ILogInfo logInfo = this.logBuilder.CreateUpdateLog(this.context, treeId);
            LogAuditLog(logInfo);
        }
        
        private void LogAuditLog(ILogInfo logInfo)
        {
            auditLogger.Log(logInfo);
        }
    }

    /// <summary>
    /// Gives the inherited navigation tree builder a CreateUpdateLog entry point taking the shared
    /// context type.
    /// </summary>
    public class NavigationTreeLogBuilderWrapper : NavigationTreeLogBuilder, INavigationTreeLogBuilder, ILogBuilder
    {
        public NavigationTreeLogBuilderWrapper(IWebviewObjectAccessor databaseAccessor)
            : base(databaseAccessor)
        {
        }

        public ILogInfo CreateUpdateLog(IAuditLoggingContext context, int treeId)
        {
            // As with the navigation group wrapper, request info is set before Updated, and
            // LogEntry is read after both calls.
            SetRequestInfo(context.IPAddress, context.UserId);
            base.Updated(treeId);

            return this.LogEntry;
        }
    }

    /// <summary>
    /// Adapts the inherited system object builder to ISystemObjectLogBuilder. Each getter writes
    /// into the base's single LogEntry and then reads one part back, so an instance carries state
    /// from call to call.
    /// </summary>
    public class SystemObjectLogBuilderWrapper : SystemObjectLogBuilder, ISystemObjectLogBuilder
    {
        public SystemObjectLogBuilderWrapper(ISystemInfoAccessor systemInfoAccessor, IDescriptorsAccessor descriptorsAccessor)
            : base(systemInfoAccessor, descriptorsAccessor)
        {

        }

        /// <summary>
        /// Passes null as the user, so only the IP address part of the request info is used here;
        /// the user is set separately by GetLogUser.
        /// </summary>
        public string GetIPAddress(IAuditLoggingContext context)
        {
            SetRequestInfo(context.IPAddress, null);
            return this.LogEntry.IPAddress;
        }

        public ILogMnemonic GetLogMnemonicForSystemObject(ISystemObjectIdentity objectIdentity)
        {
            // The base fills the entry's mnemonic from the system id and mnemonic; the third
            // argument is passed as null.
            SetLogInfoForSystemObject(objectIdentity.SystemId, objectIdentity.Mnemonic, null);
            return base.LogEntry.LogMnemonic;
        }

        public ILogUser GetLogUser(IAuditLoggingContext context)
        {
            // Sets the user on the shared entry from the context's user id and returns the
            // resulting User object.
            LogEntry.SetUser(context.UserId);
            return LogEntry.User;
        }
    }
}
