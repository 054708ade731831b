/*
 * Base for entities that carry one picture, held as encoded bytes and loaded once on demand
 * through the subclass's LoadImage. ImageRaw and Image both go through a double-checked load
 * guarded by a private lock and the volatile loaded flag. Image also decodes the bytes into a
 * cached Image object. Setting Image resizes the input and re-encodes it in the subclass's format,
 * replaces the bytes and sets ImageChanged. Dispose releases only the cached decoded image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Defines a <see cref="BaseEntity"/> with a image.
    /// </summary>
    public abstract class BaseImageEntity : BaseEntity, IImageEntity, IDisposable
    {
        protected byte[] _picture = null;
        /// <summary>
        /// Volatile, so the unlocked first check in EnsureImageLoaded sees a value another thread
        /// set. While it stays false, each access calls LoadImage again.
        /// </summary>
        protected volatile bool mPictureLoaded = false;
        private readonly object _imageLoadLock = new object();
        private Image _loadedImage;
        public bool ImageChanged = false;
        public abstract int Id { get; }
        public abstract void LoadImage();
        public abstract void UpdateImage();
        public abstract string ImageHash { get; }

        /// <summary>
        /// Reads ImageHash, not the bytes, so this check does not trigger a load.
        /// </summary>
        public bool HasImage { get => ImageHash.Length > 0; }

        public int ImageLength { get => ImageRaw?.Length ?? 0; }
        protected abstract ImageFormat _imageFormat { get; }

        public string ImageFormatExtension
        {
            get
            {
                // Only PNG and JPEG have an extension; any other format yields an empty string.
                if (_imageFormat == ImageFormat.Png)
                {
                    return "png";
                }
                else if (_imageFormat == ImageFormat.Jpeg)
                {
                    return "jpg";
                }
                return string.Empty;
            }
        }

        protected abstract int _imageMaxSize { get; }

        // The raw picture bytes, loaded on first use.
        public byte[] ImageRaw
        {
            get
            {
                EnsureImageLoaded();
                return _picture;
            }
        }

        private void EnsureImageLoaded()
        {
            // Once loaded, this returns without locking. The second check inside the lock keeps
            // two threads from both calling LoadImage.
            if (mPictureLoaded) { return; }
            lock (_imageLoadLock)
            {
                if (!mPictureLoaded) { LoadImage(); }
            }
        }

        public byte[] NonTransparantImage
        {
            get
            {
                // JPEG has no transparency, so its bytes are returned as loaded.
                if (_imageFormat == ImageFormat.Jpeg) { return ImageRaw; }
                using (MemoryStream ms = new MemoryStream())
                {
                    // Other formats are resized to a square of _imageMaxSize, drawn over white so
                    // that transparent areas turn white, and re-encoded in the same format.
                    using (Image ln = ClubUtilities.ResizeImage(Image, new Size(_imageMaxSize, _imageMaxSize), true))
                    {
                        using (Bitmap bm = new Bitmap(ln.Size.Width, ln.Size.Height))
                        using (Graphics g = Graphics.FromImage(bm))
                        {
                            g.Clear(Color.White);
                            g.DrawImage(ln, 0, 0);
                            bm.Save(ms, _imageFormat);
                            return ms.ToArray();
                        }
                    }
                }
            }
        }

        // Caches the decoded image across accesses. The byte[] in _picture stays the canonical copy.
        public Image Image
        {
            get
            {
                // Loads only when ImageHash reports a picture; otherwise _picture can stay null
                // and null is returned.
                if (HasImage) { EnsureImageLoaded(); }
                if (_picture is null) { return null; }
                if (_loadedImage is null)
                {
                    // The stream stays open, because GDI+ needs the source stream for the Bitmap's
                    // lifetime.
                    var ms = new MemoryStream(_picture);
                    _loadedImage = new Bitmap(ms);
                }
                return _loadedImage;
            }

            set
            {
                // The old decoded image is disposed unless the caller passed that same object back
                // in. Either way it leaves the cache, so the next get decodes the new bytes.
                if (!ReferenceEquals(value, _loadedImage)) { _loadedImage?.Dispose(); }
                _loadedImage = null;
                ImageChanged = true;
                if (value is null)
                {
                    _picture = null;
                    // Marking the picture as loaded keeps a later access from reloading and
                    // replacing the cleared picture.
                    mPictureLoaded = true;
                }
                else
                {
                    value.ExifRotate();
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (Image ln = ClubUtilities.ResizeImage(value, new Size(_imageMaxSize, _imageMaxSize), true))
                        {
                            // JPEG has no transparency: the image is drawn on a white background first.
                            if (_imageFormat == ImageFormat.Jpeg)
                            {
                                using (Bitmap bm = new Bitmap(ln.Size.Width, ln.Size.Height))
                                using (Graphics g = Graphics.FromImage(bm))
                                {
                                    g.Clear(Color.White);
                                    g.DrawImage(ln, 0, 0);
                                    bm.Save(ms, _imageFormat);
                                }
                            }
                            else
                            {
                                ln.Save(ms, _imageFormat);
                            }

                            _picture = ms.ToArray();
                            // Marking the picture as loaded keeps EnsureImageLoaded from
                            // overwriting the new bytes with loaded ones.
                            mPictureLoaded = true;
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // _picture is kept, so a later Image get decodes it again.
            _loadedImage?.Dispose();
            _loadedImage = null;
        }
    }
}
