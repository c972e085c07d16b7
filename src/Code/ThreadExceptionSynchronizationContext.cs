using System;
using System.Threading;
using System.Windows.Forms;

namespace VelneLio.WindowsClient.Code
{
    /// <summary>
    /// Mono's WindowsFormsSynchronizationContext posts through Control.BeginInvoke, which keeps an
    /// exception of the callback in an IAsyncResult that nobody reads. This context posts through
    /// that one (so callbacks still run on the UI thread) and hands such an exception on to
    /// Application.ThreadException, as the .NET Framework does, so that an error rethrown by a
    /// completion handler (compression, upload) reaches the program's exception dialog.
    /// </summary>
    internal sealed class ThreadExceptionSynchronizationContext : SynchronizationContext
    {
        private readonly WindowsFormsSynchronizationContext uiContext = new WindowsFormsSynchronizationContext();

        /// <summary>
        /// Makes it the UI thread's context, in place of the one that WinForms would install.
        /// </summary>
        public static void Install()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SetSynchronizationContext(new ThreadExceptionSynchronizationContext());
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            uiContext.Post(s =>
            {
                try
                {
                    d(s);
                }
                catch (Exception ex)
                {
                    Application.OnThreadException(ex);
                }
            }, state);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            uiContext.Send(d, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
