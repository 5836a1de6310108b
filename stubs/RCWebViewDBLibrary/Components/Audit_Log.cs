// Stand-in for RC-WebView's database library (RCWebViewDBLibrary): the audit log entry types that the adapters fill.
using System;

namespace RCWebViewDBLibrary.Components.Audit_Log
{
    public enum ActionReference
    {
        LogEntryTypeUnknown,
        NavigationGroupUpdated,
        NavigationTreeUpdated,
        SystemObjectBlankDown,
        AnalogInput,
        AnalogOutput,
        AnalogValue,
        Constant,
        BinaryInput,
        BinaryOutput,
        BinaryValue,
        Control,
        Integration,
        MultiStateInput,
        MultiStateOutput,
        MultiStateValue,
        Output,
        Variable
    }

    public enum DetailsReference
    {
        PriorityArrayChange,
        PointBackToAuto,
        AnnotatedBlock,
        PointEditedManually,
        TuningCompleted,
        PointReplaced
    }

    public static class Log_Info
    {
        [Flags]
        public enum PriorityChangedEnum
        {
            Index1 = 1 << 0,
            Index2 = 1 << 1,
            Index3 = 1 << 2,
            Index4 = 1 << 3,
            Index5 = 1 << 4,
            Index6 = 1 << 5,
            Index7 = 1 << 6,
            Index8 = 1 << 7,
            Index9 = 1 << 8,
            Index10 = 1 << 9,
            Index11 = 1 << 10,
            Index12 = 1 << 11,
            Index13 = 1 << 12,
            Index14 = 1 << 13,
            Index15 = 1 << 14,
            Index16 = 1 << 15
        }
    }

    public interface ILogDetails
    {
        DetailsReference Reference { get; }

        string Message { get; }
    }

    public interface ILogMnemonic
    {
        string SystemName { get; }

        string Name { get; }

        string Descriptor { get; }
    }

    public interface ILogUser
    {
        int UserId { get; }
    }

    public interface ILogInfo
    {
        ActionReference ActionReference { get; }

        ILogDetails Details { get; }

        string IPAddress { get; }

        ILogMnemonic LogMnemonic { get; }

        string Reason { get; }

        ILogUser User { get; }
    }

    public class LogDetails : ILogDetails
    {
        public DetailsReference Reference { get; set; }

        public string Message { get; set; }
    }

    public class LogMnemonic : ILogMnemonic
    {
        public string SystemName { get; set; }

        public string Name { get; set; }

        public string Descriptor { get; set; }
    }

    public class LogUser : ILogUser
    {
        public int UserId { get; set; }
    }

    public class LogInfo : ILogInfo
    {
        public ActionReference ActionReference { get; set; }

        public ILogDetails Details { get; set; }

        public string IPAddress { get; set; }

        public ILogMnemonic LogMnemonic { get; set; }

        public string Reason { get; set; }

        public ILogUser User { get; set; }

        public void SetUser(int userId)
        {
            this.User = new LogUser { UserId = userId };
        }
    }
}
