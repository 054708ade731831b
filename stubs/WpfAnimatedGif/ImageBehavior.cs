// Stand-in for WpfAnimatedGif: shows an animated GIF in an Image by playing its frames with the framework's key-frame animation.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, AnimatedSourceChanged));

        public static ImageSource GetAnimatedSource(Image aImage) => (ImageSource)aImage.GetValue(AnimatedSourceProperty);

        /// <summary>Shows aSource in aImage, playing its frames when it is a GIF with more than one; null stops and clears.</summary>
        public static void SetAnimatedSource(Image aImage, ImageSource aSource) => aImage.SetValue(AnimatedSourceProperty, aSource);

        private static void AnimatedSourceChanged(DependencyObject aObject, DependencyPropertyChangedEventArgs e)
        {
            if (!(aObject is Image image)) return;
            image.BeginAnimation(Image.SourceProperty, null);
            var source = e.NewValue as ImageSource;
            image.Source = source;
            var bitmap = source as BitmapImage;
            if (bitmap?.UriSource == null) return;

            BitmapDecoder decoder;
            try
            {
                decoder = BitmapDecoder.Create(bitmap.UriSource, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch (Exception)
            {
                return; // not a file the decoders can read: shown as a still image
            }
            if (!(decoder is GifBitmapDecoder) || decoder.Frames.Count < 2) return;

            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            TimeSpan time = TimeSpan.Zero;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                time += FrameDelay(frame);
            }
            animation.Duration = time;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        /// <summary>The frame's delay from the GIF's graphic control extension, in hundredths of a second; 100 ms when missing.</summary>
        private static TimeSpan FrameDelay(BitmapFrame aFrame)
        {
            try
            {
                if (aFrame.Metadata is BitmapMetadata metadata && metadata.GetQuery("/grctlext/Delay") is ushort delay && delay > 0)
                    return TimeSpan.FromMilliseconds(delay * 10);
            }
            catch (Exception)
            {
            }
            return TimeSpan.FromMilliseconds(100);
        }
    }
}
