// Stand-in for the XLog logging library, which no registry serves: the members the parts call,
// formatting entries and writing them to the configured targets (the console by default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace XLog
{
    public enum LogLevel
    {
        Verbose,
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        Critical,
        Metric
    }

    public interface IFormatter
    {
        string Format(Entry entry);
    }

    public interface IFileTarget
    {
        IEnumerable<byte[]> CollectLastLogs(int count);
    }

    public sealed class Entry
    {
        public Entry(LogLevel level, string tag, string message, Exception exception)
        {
            Level = level;
            Tag = tag;
            Message = message;
            Exception = exception;
            TimeStamp = DateTime.Now;
        }

        public LogLevel Level { get; }
        public string LevelStr => Level.ToString().ToUpperInvariant();
        public string Tag { get; }
        public string Message { get; }
        public Exception Exception { get; }
        public DateTime TimeStamp { get; }
    }

    public abstract class Target
    {
        protected Target(IFormatter formatter)
        {
            Formatter = formatter;
        }

        public IFormatter Formatter { get; }

        public virtual void Write(Entry entry, IFormatter formatter)
        {
            Write((Formatter ?? formatter).Format(entry));
        }

        public abstract void Write(string content);
    }

    internal sealed class ConsoleTarget : Target
    {
        public ConsoleTarget(IFormatter formatter) : base(formatter)
        {
        }

        public override void Write(string content)
        {
            Console.WriteLine(content);
        }
    }

    internal sealed class DefaultFormatter : IFormatter
    {
        public string Format(Entry entry)
        {
            var line = string.Concat(entry.TimeStamp.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture), "|", entry.LevelStr, "|", entry.Tag, "|", entry.Message);
            return entry.Exception == null ? line : line + " --> " + entry.Exception;
        }
    }

    public class LogConfig
    {
        private sealed class TargetConfig
        {
            public LogLevel MinLevel;
            public LogLevel MaxLevel;
            public Target Target;
        }

        private readonly List<TargetConfig> TargetConfigs = new List<TargetConfig>();

        public LogConfig(IFormatter formatter)
        {
            Formatter = formatter ?? new DefaultFormatter();
        }

        public IFormatter Formatter { get; }

        public bool IsEnabled { get; set; }

        public void AddTarget(LogLevel minLevel, LogLevel maxLevel, Target target)
        {
            TargetConfigs.Add(new TargetConfig { MinLevel = minLevel, MaxLevel = maxLevel, Target = target });
        }

        internal bool Accepts(LogLevel level)
        {
            if (!IsEnabled)
                return false;
            foreach (var config in TargetConfigs)
                if (level >= config.MinLevel && level <= config.MaxLevel)
                    return true;
            return false;
        }

        internal void Write(Entry entry)
        {
            foreach (var config in TargetConfigs)
                if (entry.Level >= config.MinLevel && entry.Level <= config.MaxLevel)
                    config.Target.Write(entry, Formatter);
        }
    }

    public class LogManager
    {
        private static LogManager _default;

        private LogConfig _config;

        private LogManager(LogConfig config)
        {
            _config = config;
        }

        public static LogManager Default => _default ?? (_default = new LogManager(CreateConsoleConfig()));

        public LogConfig Config => _config;

        public static void Init(LogConfig config)
        {
            Default._config = config;
        }

        public Logger GetLogger(string tag, LogConfig config = null)
        {
            return new Logger(tag, config != null ? () => config : (Func<LogConfig>)(() => _config));
        }

        private static LogConfig CreateConsoleConfig()
        {
            var config = new LogConfig(new DefaultFormatter()) { IsEnabled = true };
            config.AddTarget(LogLevel.Trace, LogLevel.Critical, new ConsoleTarget(null));
            return config;
        }
    }

    public class Logger
    {
        private readonly string _tag;
        private readonly Func<LogConfig> _config;

        internal Logger(string tag, Func<LogConfig> config)
        {
            _tag = tag;
            _config = config;
        }

        public bool IsEnabled(LogLevel level)
        {
            return _config().Accepts(level);
        }

        public void Trace(string message, params object[] args) { Log(LogLevel.Trace, message, args); }
        public void Debug(string message, params object[] args) { Log(LogLevel.Debug, message, args); }
        public void Info(string message, params object[] args) { Log(LogLevel.Info, message, args); }
        public void Warn(string message, params object[] args) { Log(LogLevel.Warning, message, args); }
        public void Error(string message, params object[] args) { Log(LogLevel.Error, message, args); }
        public void Fatal(string message, params object[] args) { Log(LogLevel.Fatal, message, args); }

        /// <summary>
        /// An exception given as the last argument is the entry's exception; the other arguments
        /// fill the message's placeholders.
        /// </summary>
        private void Log(LogLevel level, string message, params object[] args)
        {
            var config = _config();
            if (!config.Accepts(level))
                return;
            var exception = args != null && args.Length > 0 ? args[args.Length - 1] as Exception : null;
            config.Write(new Entry(level, _tag, FormatMessage(message, args), exception));
        }

        private static string FormatMessage(string message, object[] args)
        {
            if (args == null || args.Length == 0 || message == null)
                return message;
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message, args);
            }
            catch (FormatException)
            {
                return message;
            }
        }
    }
}

namespace XLog.Formatters
{
    public static class FixedStringBuilderPool
    {
        private const int Capacity = 1024;

        [ThreadStatic]
        private static StringBuilder _cached;

        public static StringBuilder Get(out int capacity)
        {
            capacity = Capacity;
            var sb = _cached ?? new StringBuilder(Capacity);
            _cached = null;
            return sb;
        }

        public static void Return(int capacity, StringBuilder sb)
        {
            if (sb.Capacity > capacity)
                return;
            sb.Clear();
            _cached = sb;
        }
    }
}

namespace XLog.Targets
{
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Appends each formatted entry as a line to this run's log, a file of its own in the given folder.
    /// </summary>
    public class SimpleFileTarget : Target, IFileTarget
    {
        private readonly object _sync = new object();
        private readonly string _directory;
        private readonly string _name;
        private readonly string _path;

        public SimpleFileTarget(IFormatter formatter, string directory, string name) : base(formatter)
        {
            Directory.CreateDirectory(directory);
            _directory = directory;
            _name = name;
            _path = Path.Combine(directory, name + DateTime.UtcNow.ToString("-yyyyMMdd-HHmmss-fffffff", CultureInfo.InvariantCulture) + ".txt");
        }

        public override void Write(string content)
        {
            lock (_sync)
                File.AppendAllText(_path, content + Environment.NewLine);
        }

        public IEnumerable<byte[]> CollectLastLogs(int count)
        {
            lock (_sync)
            {
                var logs = Directory.GetFiles(_directory, _name + "-*.txt");
                Array.Sort(logs, StringComparer.Ordinal);
                return logs.Skip(Math.Max(0, logs.Length - count)).Select(File.ReadAllBytes).ToArray();
            }
        }
    }
}
