/*
 * Supplies the images and menu labels for table and chair layout types. Type 0 gets the renderer's
 * plain tile, built-in types are drawn by PosLayoutRenderer, and any other table's stored picture
 * bytes are decoded into a frozen bitmap. FromDrawing turns a System.Drawing image into PNG bytes
 * and passes them through the same decoding. Failed reads and decodes come back as null instead of
 * an exception.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;

namespace TorveNo {
    /// <summary>
    /// Levert de beelden van tafels en stoelen: ingebouwde vormtypes worden getekend
    /// door <see cref="PosLayoutRenderer"/>, eigen tekeningen komen uit de opgeslagen bytes.
    /// </summary>
    internal static class TablesLayoutImages {

        /// <summary>
        /// A new array is built on each get. Entry 0 comes first, then one entry per type in
        /// EditorOrder, kept in that order.
        /// </summary>
        public static KeyValuePair<int, string>[] MenuOrder {
            get {
                var items = new System.Collections.Generic.List<KeyValuePair<int, string>>();
                items.Add(new KeyValuePair<int, string>(0, T.Or("lblLayoutNone", "Geen")));
                foreach (var layoutType in PosTableLayout.EditorOrder) {
                    string label = PosTableLayout.CaptionOf(layoutType);
                    // A type that Get cannot find counts as having no decoration, so its caption
                    // stays as the label.
                    var decoration = PosTableLayout.Get(layoutType)?.Decoration
                        ?? PosTableDecoration.None;
                    switch (decoration) {
                        case PosTableDecoration.Flower: label = T.Or("lblLayoutFlower", "Bloem"); break;
                        case PosTableDecoration.Plant: label = T.Or("lblLayoutPlant", "Plant"); break;
                        case PosTableDecoration.Tree: label = T.Or("lblLayoutTree", "Boom"); break;
                        case PosTableDecoration.Planter: label = T.Or("lblLayoutPlanter", "Bak"); break;
                        case PosTableDecoration.Pillar: label = T.Or("lblLayoutPillar", "Zuil"); break;
                        case PosTableDecoration.Sofa: label = T.Or("lblLayoutSofa", "Zetel"); break;
                        case PosTableDecoration.Counter: label = T.Or("lblLayoutCounter", "Toog"); break;
                        case PosTableDecoration.Wall: label = T.Or("lblLayoutWall", "Muur"); break;
                        case PosTableDecoration.Door: label = T.Or("lblLayoutDoor", "Deur"); break;
                    }
                    // This check runs after the switch, so for type 19 this label replaces any
                    // decoration label.
                    if (layoutType == 19) {
                        label = T.Or("lblLayoutHighTable", "Statafel");
                    }
                    items.Add(new KeyValuePair<int, string>(layoutType, label));
                }
                return items.ToArray();
            }
        }

        /// <summary>
        /// Het beeld van het ingebouwde vormtype; zonder vormtype een effen tegel.
        /// </summary>
        public static ImageSource Layout(int aLayoutType) {

            // Type 0 never reaches PosLayoutRenderer.Image; it always gets the shared plain tile.
            if (aLayoutType == 0) {
                return PosLayoutRenderer.PlainTile;
            }
            return PosLayoutRenderer.Image(aLayoutType);
        }

        /// <summary>
        /// Het beeld van een tafel of een stoel, of <c>null</c> wanneer er geen
        /// beeld beschikbaar is.
        /// </summary>
        public static ImageSource For(PosTable aTable) {
            if (aTable == null) {
                return null;
            }
            int layoutType;
            try {
                // If reading LayoutType throws, the table is handled as type 0, and IsBuiltIn
                // decides the path from there.
                layoutType = aTable.LayoutType;
            } catch {
                layoutType = 0;
            }
            if (PosTableLayout.IsBuiltIn(layoutType)) {

                return Layout(layoutType);
            }
            try {
                // Null or empty bytes, bytes that cannot be decoded, and any exception while
                // reading PictureBytes all produce null.
                return FromBytes(aTable.PictureBytes);
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Maakt een beeld uit in het geheugen liggende bytes.
        /// </summary>
        public static ImageSource FromBytes(byte[] aBytes) {
            if (aBytes == null || aBytes.Length == 0) {
                return null;
            }
            try {
                var bitmap = new BitmapImage();
                using (var stream = new MemoryStream(aBytes)) {
                    bitmap.BeginInit();
                    // OnLoad makes EndInit read the whole stream, so the bitmap no longer needs
                    // the stream once the using block disposes it.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                }
                // Freezing makes the bitmap read-only, which lets WPF use it from threads other
                // than the one that created it.
                bitmap.Freeze();
                return bitmap;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Maakt een beeld uit een reeds getekende bitmap.
        /// </summary>
        public static ImageSource FromDrawing(System.Drawing.Image aImage) {
            if (aImage == null) {
                return null;
            }
            using (var stream = new MemoryStream()) {
                // The image is re-encoded as PNG so FromBytes can decode it. Unlike FromBytes,
                // this method does not catch exceptions thrown by Save.
                aImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return FromBytes(stream.ToArray());
            }
        }
    }
}
