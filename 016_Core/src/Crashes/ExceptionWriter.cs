/*
 * Renders an exception as plain text: a "type: message" line, its stack trace, then up to
 * InnerExceptionMaxDepth "Caused by" entries for the inner chain. An AggregateException instead
 * gets a numbered block for each entry in InnerExceptions, each followed by its own inner chain.
 * Subclasses can change the depth, the placeholder texts and the FormatMessage and
 * FormatStackTrace hooks, which only ever receive non-empty strings. The Format extension collects
 * the same output into a string.
 */
using System;
using System.IO;
using System.Text;

namespace Core.Crashes
{
    public class ExceptionWriter
    {
        /// <summary>
        /// Limit per chain: with seven nested inner exceptions only the first five are written.
        /// </summary>
        protected virtual int InnerExceptionMaxDepth
        {
            get { return 5; }
        }

        protected virtual string NoMessage
        {
            get { return "No reason"; }
        }

        protected virtual string NoStackTrace
        {
            get { return "  at unknown location"; }
        }

        public void Write(Exception e, TextWriter w)
        {
            w.WriteLine("{0}: {1}", e.GetType(), FormatMessageInternal(e.Message));
            w.WriteLine(FormatStackTraceInternal(e.StackTrace));

            // The aggregate's own InnerException chain is not walked; each entry of
            // InnerExceptions is written instead, e.g. "Aggregated Exception [0]:
            // System.IO.IOException: ...".
            var aggregateException = e as AggregateException;
            if (aggregateException != null)
            {
                for (var i = 0; i < aggregateException.InnerExceptions.Count; i++)
                {
                    var exception = aggregateException.InnerExceptions[i];
                    w.WriteLine();
                    w.WriteLine("Aggregated Exception [{0}]: {1}: {2}", i, exception.GetType(), FormatMessageInternal(exception.Message));
                    w.WriteLine(FormatStackTraceInternal(exception.StackTrace));
                    WriteInnerExceptions(exception, w);
                }
            }
            else
            {
                WriteInnerExceptions(e, w);
            }
        }

        protected virtual string FormatStackTrace(string stackTrace)
        {
            return stackTrace;
        }

        protected virtual string FormatMessage(string message)
        {
            return message;
        }

        private void WriteInnerExceptions(Exception e, TextWriter w)
        {
            int innerExceptionDepth = 0;
            Exception innerException = e.InnerException;
            // Stops at the end of the chain, at the depth limit, or at the first inner exception
            // with an empty stack trace, such as one created but never thrown; nothing deeper is
            // written after that.
            while (innerException != null && innerExceptionDepth < InnerExceptionMaxDepth && !string.IsNullOrEmpty(innerException.StackTrace))
            {
                w.WriteLine("Caused by: {0}: {1}", innerException.GetType(), FormatMessageInternal(innerException.Message));
                w.WriteLine(FormatStackTraceInternal(innerException.StackTrace));

                innerExceptionDepth++;
                innerException = innerException.InnerException;
            }
        }

        /// <summary>
        /// Null or empty messages bypass FormatMessage and print NoMessage instead.
        /// </summary>
        private string FormatMessageInternal(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                return FormatMessage(message);
            }
            return NoMessage;
        }

        private string FormatStackTraceInternal(string stackTrace)
        {
            if (!string.IsNullOrEmpty(stackTrace))
            {
                return FormatStackTrace(stackTrace);
            }
            return NoStackTrace;
        }
    }

    public static class ExceptionWriterExtensions
    {
        public static string Format(this ExceptionWriter writer, Exception e)
        {
            var builder = new StringBuilder();
            using (var stringWriter = new StringWriter(builder))
            {
                writer.Write(e, stringWriter);
            }
            return builder.ToString();
        }
    }
}
