namespace BRITEVEX.Common.Shared
{
    using System;
    using System.Diagnostics;
    using Nito.AsyncEx;
    using XLog;

    /// <summary>
    /// <para> Magic debug output window logging. </para>
    /// </summary>
    public class DebugOutputTarget : Target
    {
        /// <summary>
        /// <para> Async semaphore to prevent parallel reading/writing of the target devices. </para>
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);

        /// <summary>
        /// <para> Initializes a new instance of the DebugOutputTarget class. </para>
        /// </summary>
        /// <param name="layout"> Layout. </param>
        public DebugOutputTarget(IFormatter layout)
            : base(layout)
        {
        }

        /// <summary>
        /// <para> Writes the given data to debug console. </para>
        /// </summary>
        /// <param name="content"> Content to write. </param>
        public override async void Write(string content)
        {
            // Write is async void, so the caller returns at this await without waiting for output.
            // The single-slot semaphore lets only one line reach the debug output at a time.
            await _semaphore.WaitAsync();
            try
            {
                Debug.WriteLine(content);
            }
            finally
            {
                // Released in finally so a throwing write cannot block every later write.
                _semaphore.Release();
            }
        }
    }
}
