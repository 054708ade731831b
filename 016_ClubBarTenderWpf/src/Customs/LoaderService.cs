/*
 * Shows a LoadingWindow on its own STA thread with its own dispatcher loop, so the window stays
 * responsive while the main UI thread is busy. Show starts the thread unless one already exists.
 * Close waits on loaderReady, closes the window on its own thread, then shuts down the dispatcher
 * so Dispatcher.Run returns and the thread ends.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.Customs
{
    public static class LoaderService
    {
        private static Thread loaderThread;
        private static LoadingWindow loaderWindow;
        private static readonly ManualResetEventSlim loaderReady = new ManualResetEventSlim(false);

        public static void Show()
        {
            if (loaderThread != null) return;

            loaderThread = new Thread(() =>
            {
                loaderWindow = new LoadingWindow { Topmost = false };
                loaderWindow.Show();
                loaderReady.Set();
                Dispatcher.Run(); // Keeps UI message loop alive
            });

            loaderThread.SetApartmentState(ApartmentState.STA);
            loaderThread.IsBackground = true;
            // Reset before Start, so Close waits for this window.
            loaderReady.Reset();
            loaderThread.Start();
        }

        public static void Close()
        {
            // If Show was called but the thread has not created the window yet, this waits until
            // the window is shown.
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
