/*
 * Stores each collected exception as a set of text files in platform storage that share a fresh
 * GUID, and later reads or deletes them by that id. Init builds the single process-wide instance,
 * passes it to the sender's Configure and only then stores the sender, so Init must run once
 * before Current or Sender is used. The chained setters change the formatter, the description
 * callback and the user and contact strings that later Collect calls write. Collect, GetCrash and
 * DeleteCrash catch failures and report them through InternalExceptionOccured instead of throwing
 * them to the caller.
 */
using System;
using System.IO;

namespace Core.Crashes
{
    public class CrashCollector
    {
        /// <summary>
        /// Starts with an empty handler so raising it needs no null check; subscribers receive
        /// every exception caught inside this class.
        /// </summary>
        public event Action<Exception> InternalExceptionOccured = _ => { };
        /// <summary>
        /// GetCrashIds lists storage entries matching this pattern, so a crash is listed only if
        /// its stack trace file was written.
        /// </summary>
        private const string StackTraceFilePattern = "*.stacktrace";
        /// <summary>
        /// One crash uses up to five files named by the same id with different extensions, e.g. id
        /// g gives g.stacktrace, g.platforminfo, g.description, g.user and g.contact.
        /// </summary>
        private const string PlatformInfoFileFormat = "{0}.platforminfo";
        private const string StackTraceFileFormat = "{0}.stacktrace";
        private const string DescriptionFileFormat = "{0}.description";
        private const string UserFileFormat = "{0}.user";
        private const string ContactFileFormat = "{0}.contact";

        private readonly IPlatformStorage _storage;
        private readonly IPlatformInfoWriter _platformInfoWriter;

        /// <summary>
        /// Not readonly: it starts as a plain ExceptionWriter and SetExceptionWriter may replace
        /// it.
        /// </summary>
        private ExceptionWriter _exceptionWriter;
        private Func<Exception, string> _descriptionLoader;
        private string _userId;
        private string _contact;

        /// <summary>
        /// Set once by Init and null until then.
        /// </summary>
        private static CrashCollector _current;
        private ICrashSender _sender;

        private CrashCollector(IPlatformStorage storage, IPlatformInfoWriter platformInfoWriter)
        {
            _exceptionWriter = new ExceptionWriter();
            _storage = storage;
            _platformInfoWriter = platformInfoWriter;
        }

        public static CrashCollector Current
        {
            get { return _current; }
        }

        public ICrashSender Sender
        {
            get { return _sender; }
        }

        public static CrashCollector Init(IPlatformStorage storage, IPlatformInfoWriter platformInfoWriter, ICrashSender sender)
        {
            if (_current != null)
            {
                // A second Init throws, so the first storage, platform writer and sender stay in
                // use.
                throw new InvalidOperationException("CrashCollector already initialized.");
            }

            _current = new CrashCollector(storage, platformInfoWriter);
            // Configure runs before _sender is assigned, so inside Configure the Sender property
            // still returns null.
            sender.Configure(_current);
            _current._sender = sender;
            return _current;
        }

        /// <summary>
        /// Each setter returns the same instance for chaining and affects only crashes collected
        /// afterwards.
        /// </summary>
        public CrashCollector SetExceptionWriter(ExceptionWriter exceptionWriter)
        {
            _exceptionWriter = exceptionWriter;
            return this;
        }

        public CrashCollector SetDescriptionLoader(Func<Exception, string> descriptionLoader)
        {
            _descriptionLoader = descriptionLoader;
            return this;
        }

        /// <summary>
        /// Replaces both values, so passing null clears the contact, whereas SetUserId leaves the
        /// contact untouched.
        /// </summary>
        public CrashCollector SetContactInfo(string userId, string contact)
        {
            _userId = userId;
            _contact = contact;
            return this;
        }

        public CrashCollector SetUserId(string userId)
        {
            _userId = userId;
            return this;
        }

        public void Collect(Exception e)
        {
            try
            {
                // A new id per call, so collecting the same exception twice produces two separate
                // crashes.
                Guid crashId = Guid.NewGuid();
                // The stack trace is written first and is guarded only by the outer catch: if it
                // fails, none of the other files for this crash are attempted.
                using (var stream = _storage.OpenWrite(string.Format(StackTraceFileFormat, crashId)))
                using (var writer = new StreamWriter(stream))
                {
                    _exceptionWriter.Write(e, writer);
                }

                // A failure here is reported but the remaining files are still written, leaving a
                // crash without platform info.
                try
                {
                    using (var stream = _storage.OpenWrite(string.Format(PlatformInfoFileFormat, crashId)))
                    using (var writer = new StreamWriter(stream))
                    {
                        _platformInfoWriter.Write(writer);
                        writer.WriteLine();
                    }
                }
                catch (Exception exception)
                {
                    OnInternalExceptionOccured(exception);
                }

                if (_descriptionLoader != null)
                {
                    // If the loader throws, description stays null and WriteContentSafe then
                    // writes no description file.
                    string description = null;
                    try
                    {
                        description = _descriptionLoader(e);
                    }
                    catch (Exception exception)
                    {
                        OnInternalExceptionOccured(exception);
                    }
                    WriteContentSafe(string.Format(DescriptionFileFormat, crashId), description);
                }

                // User and contact files are created only when the current values are non-empty.
                WriteContentSafe(string.Format(UserFileFormat, crashId), _userId);
                WriteContentSafe(string.Format(ContactFileFormat, crashId), _contact);
            }
            catch (Exception exception)
            {
                OnInternalExceptionOccured(exception);
            }
        }

        public string[] GetCrashIds()
        {
            return _storage.GetFileNames(StackTraceFilePattern);
        }

        public void DeleteCrash(string crashId)
        {
            string stackTraceFileName = string.Format(StackTraceFileFormat, crashId);
            string descriptionFileName = string.Format(DescriptionFileFormat, crashId);
            string userFileName = string.Format(UserFileFormat, crashId);
            string contactFileName = string.Format(ContactFileFormat, crashId);
            string platformInfoFileName = string.Format(PlatformInfoFileFormat, crashId);
            // Files are deleted in this order; if one Delete throws, the later ones are skipped
            // and the error is reported.
            try
            {
                _storage.Delete(stackTraceFileName);
                _storage.Delete(descriptionFileName);
                _storage.Delete(userFileName);
                _storage.Delete(contactFileName);
                _storage.Delete(platformInfoFileName);
            }
            catch (Exception e)
            {
                OnInternalExceptionOccured(e);
            }
        }

        public Crash GetCrash(string crashId)
        {
            string platformInfoFileName = string.Format(PlatformInfoFileFormat, crashId);
            string stackTraceFileName = string.Format(StackTraceFileFormat, crashId);
            string descriptionFileName = string.Format(DescriptionFileFormat, crashId);
            string userFileName = string.Format(UserFileFormat, crashId);
            string contactFileName = string.Format(ContactFileFormat, crashId);
            // Platform info and stack trace are read unguarded, so an error on either jumps to the
            // catch; the other three are read through the safe variant and become null on error. A
            // missing file gives null rather than an error.
            try
            {
                return new Crash
                    {
                        PlatformInfo = ReadFileContent(platformInfoFileName),
                        StackTrace = ReadFileContent(stackTraceFileName),
                        Description = ReadFileContentSafe(descriptionFileName),
                        UserId = ReadFileContentSafe(userFileName),
                        Contact = ReadFileContentSafe(contactFileName)
                    };
            }
            catch (Exception e)
            {
                // An unreadable crash is reported, its files are deleted and null is returned, so
                // callers must handle null.
                OnInternalExceptionOccured(e);
                DeleteCrash(crashId);
                return null;
            }
        }

        /// <summary>
        /// Null or empty content creates no file, so a later read gets null for that field.
        /// </summary>
        private void WriteContentSafe(string fileName, string content)
        {
            try
            {
                if (!string.IsNullOrEmpty(content))
                {
                    using (var stream = _storage.OpenWrite(fileName))
                    using (var writer = new StreamWriter(stream))
                    {
                        writer.Write(content);
                    }
                }
            }
            catch (Exception exception)
            {
                OnInternalExceptionOccured(exception);
            }
        }

        /// <summary>
        /// Returns null for a missing file; errors while opening or reading propagate to the
        /// caller.
        /// </summary>
        private string ReadFileContent(string fileName)
        {
            if (_storage.Exists(fileName))
            {
                using (var stream = _storage.OpenRead(fileName))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            return null;
        }

        private string ReadFileContentSafe(string fileName)
        {
            try
            {
                return ReadFileContent(fileName);
            }
            catch (Exception exception)
            {
                OnInternalExceptionOccured(exception);
                return null;
            }
        }

        private void OnInternalExceptionOccured(Exception e)
        {
            InternalExceptionOccured(e);
        }
    }
}
