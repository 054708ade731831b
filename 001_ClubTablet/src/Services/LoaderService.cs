/*
 * Shows a loading window on its own STA thread with its own dispatcher loop, so it keeps painting
 * while the caller's thread is busy. Close waits until the window exists, closes it on its thread
 * and stops that dispatcher, after which Show can start again.
 */
using ClubTablet.Customs;
using System.Threading;
using System.Windows.Threading;

namespace ClubTablet.Services
{
    public static class LoaderService
    {
        private static Thread loaderThread;
        private static LoadingWindow loaderWindow;
        /// <summary>
        /// Set once loaderWindow is assigned and shown; Close blocks on it so it never uses a null
        /// window.
        /// </summary>
        private static readonly ManualResetEventSlim loaderReady = new ManualResetEventSlim(false);

        public static void Show()
        {
            if (loaderThread != null) return;
            loaderThread = new Thread(() =>
            {
                loaderWindow = new LoadingWindow
                {
                    Topmost = false,
                    ShowInTaskbar = true
                };
                loaderWindow.Show();
                loaderReady.Set();
                Dispatcher.Run();
            });
            loaderThread.SetApartmentState(ApartmentState.STA);
            loaderThread.IsBackground = true;
            // Reset before starting, because Close leaves the signal set from the previous loader.
            loaderReady.Reset();
            loaderThread.Start();
        }
        public static void Close()
        {
            if (loaderThread == null) return;
            loaderReady.Wait();
            loaderWindow.Dispatcher.Invoke(() =>
            {
                loaderWindow.Close();
            });
            loaderWindow.Dispatcher.InvokeShutdown();
            loaderWindow = null;
            loaderThread = null;
        }
    }
}
