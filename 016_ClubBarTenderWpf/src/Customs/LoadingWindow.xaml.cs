/*
 * Loading window that plays the Loading.gif resource through WpfAnimatedGif's ImageBehavior. It
 * sets the animated source when created and clears it on close, so the animation stops together
 * with the window.
 */
using System;
using System.Windows;
using WpfAnimatedGif;
using System.Windows.Media.Imaging;

namespace Club_BarTender_Wpf.Customs
{
    public partial class LoadingWindow : Window
    {
        public LoadingWindow()
        {
            InitializeComponent();
            LoadGif();
        }

        private void LoadGif()
        {
            ImageBehavior.SetAnimatedSource(LoaderImage, null); // Clear before loading
            var bitmap = new BitmapImage(new Uri("pack://application:,,,/Resources/Loading.gif"));
            ImageBehavior.SetAnimatedSource(LoaderImage, bitmap);
        }
        protected override void OnClosed(EventArgs e)
        {
            ImageBehavior.SetAnimatedSource(LoaderImage, null); // Stop GIF
            base.OnClosed(e);
        }
    }
}
