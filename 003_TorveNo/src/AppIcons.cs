/*
 * Turns resource-relative bitmap paths into images, using Lucide vector icons where it can:
 * Relative normalises a path, and TryKind looks it up in Map or accepts a bare Lucide kind name.
 * Source, Element and ResourceStream build from that kind and fall back to the pack-URI bitmap
 * when no kind matches; Tile returns null instead. Source renders kinds through Draw and keeps the
 * frozen results in _sources, keyed by kind and solid color, so callers asking for the same pair
 * share one image. Danger kinds use the ChipRedText resource instead of the default or inherited
 * color. IconExtension exposes Source to XAML.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using MahApps.Metro.IconPacks;
using Color = System.Windows.Media.Color;
using PixelFormats = System.Windows.Media.PixelFormats;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using ImageSource = System.Windows.Media.ImageSource;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingVisual = System.Windows.Media.DrawingVisual;
using Control = System.Windows.Controls.Control;
using Image = System.Windows.Controls.Image;
using FrameworkElement = System.Windows.FrameworkElement;
using System.Windows.Media.Imaging;
using PngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;
using StreamResourceInfo = System.Windows.Resources.StreamResourceInfo;

namespace TorveNo
{
    /// <summary>
    /// Maps the legacy bitmap icon paths used throughout the XAML (e.g.
    /// <c>{local:Icon CheckIn/man.png}</c>) onto Lucide vector icons via MahApps.
    /// Vector icons are resolution independent; unmapped paths stay a bitmap.
    /// </summary>
    public static class AppIcons
    {
        private static string Relative(string aName)
        {
            string lPath = (aName ?? string.Empty).Trim().Replace('\\', '/');
            // The search ignores case and takes the first occurrence, so "/resources/" also
            // matches.
            int lIndex = lPath.IndexOf("/Resources/", StringComparison.OrdinalIgnoreCase);
            if (lIndex >= 0)
            {
                return lPath.Substring(lIndex + "/Resources/".Length);
            }
            if (lPath.StartsWith("Resources/", StringComparison.OrdinalIgnoreCase))
            {
                return lPath.Substring("Resources/".Length);
            }
            // A path with no Resources part, such as "/Sidebar/wallet.png", only loses its leading
            // slashes.
            return lPath.TrimStart('/');
        }

        /// <summary>Resolves a bitmap path to a Lucide icon kind. False for unmapped paths.</summary>
        public static bool TryKind(string aName, out PackIconLucideKind aKind)
        {
            // Set first, so callers see default(PackIconLucideKind) on every false return.
            aKind = default(PackIconLucideKind);
            if (string.IsNullOrWhiteSpace(aName))
            {
                return false;
            }
            string lPath = Relative(aName);
            string lKindName;
            // The Map lookup ignores case. A mapped path whose kind name does not parse returns
            // false here and is not retried as a bare kind name.
            if (Map.TryGetValue(lPath, out lKindName))
            {
                return Enum.TryParse(lKindName, out aKind);
            }
            // An explicit Lucide kind can be passed directly (e.g. "ArrowRight").
            if (lPath.IndexOf('/') < 0 && lPath.IndexOf('.') < 0 && Enum.TryParse(lPath, out aKind))
            {
                // Reached only for a bare word with no slash or dot, such as "ArrowRight". This
                // Enum.TryParse is case-sensitive and also accepts numeric text, so "5" yields
                // kind value 5.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lucide vector icon source, or the bitmap resource for unmapped paths. Null when the
        /// bitmap cannot be loaded.
        /// </summary>
        public static ImageSource Source(string aName, Brush aBrush = null)
        {
            // Null, empty or whitespace names give null before any lookup.
            if (string.IsNullOrWhiteSpace(aName))
            {
                return null;
            }
            // Mapped paths and bare kind names take the vector path, and everything else falls
            // through to the bitmap load below.
            if (TryKind(aName, out PackIconLucideKind lKind))
            {
                // Without a caller brush, the color comes from DefaultBrush, which differs for
                // Danger kinds.
                Brush lBrush = aBrush ?? DefaultBrush(lKind);
                // The cache key joins kind and solid color; for example, Trash2 with Brushes.White
                // gives "Trash2|#FFFFFFFF". A non-solid brush has no Color, so the null nullable
                // turns into an empty string and the key ends in "|".
                string lKey = lKind + "|" + ((lBrush as System.Windows.Media.SolidColorBrush)?.Color).ToString();
                // Only a non-solid brush passed by the caller skips the cache, because its key
                // would not tell different gradients apart. Each such call renders a new image.
                if (aBrush != null && !(aBrush is System.Windows.Media.SolidColorBrush))
                {
                    return Draw(lKind, lBrush);
                }
                // GetOrAdd may run the factory more than once when threads race, but every caller
                // gets the one stored image. Nothing here removes entries, so the cache grows with
                // each distinct kind and color.
                return _sources.GetOrAdd(lKey, k => Draw(lKind, lBrush));
            }
            try
            {
                // Unmapped paths load from the application's Resources folder. OnLoad reads the
                // whole image during EndInit, and Freeze makes it usable from other threads. These
                // bitmaps are not cached, so each call creates a new BitmapImage.
                BitmapImage lBitmap = new BitmapImage();
                lBitmap.BeginInit();
                lBitmap.UriSource = new Uri("pack://application:,,,/Resources/" + Relative(aName));
                lBitmap.CacheOption = BitmapCacheOption.OnLoad;
                lBitmap.EndInit();
                lBitmap.Freeze();
                return lBitmap;
            }
            catch
            {
                // A missing resource or malformed URI yields null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// A Lucide icon control for non-menu UI, or a legacy bitmap <see cref="Image"/>. Lucide icons
        /// bind <c>Foreground</c> to the enclosing <see cref="Control"/>, so they follow hover/selected
        /// text colors.
        /// </summary>
        public static FrameworkElement Element(string aName, double aSize = 15)
        {
            // Blank names give null, the same as in Source.
            if (string.IsNullOrWhiteSpace(aName))
            {
                return null;
            }
            // Unmapped paths get a fixed 16x16 Image whatever aSize is, or null when the bitmap
            // cannot be loaded.
            if (!TryKind(aName, out PackIconLucideKind lKind))
            {
                ImageSource lImage = Source(aName);
                return lImage != null ? new Image { Source = lImage, Width = 16, Height = 16 } : null;
            }
            // A new control is made per call because an element can have only one parent. Only the
            // rendered sources in _sources are shared.
            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = lKind,
                Width = aSize,
                Height = aSize,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
            if (Danger.Contains(lKind.ToString()))
            {
                // SetResourceReference keeps a dynamic link, so replacing ChipRedText in resources
                // recolors danger icons.
                lIcon.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
            }
            else
            {
                // Other icons take Foreground from the nearest ancestor Control once the icon is
                // in a tree. With no Control above it, the binding has no source and the property
                // keeps its default value.
                lIcon.SetBinding(Control.ForegroundProperty, new System.Windows.Data.Binding("Foreground")
                {
                    RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(Control), 1)
                });
            }
            return lIcon;
        }

        /// <summary>
        /// The icon as a PNG stream: Lucide icons are rendered, other paths return the bitmap resource.
        /// </summary>
        public static StreamResourceInfo ResourceStream(string aName, int aPixels = 64)
        {
            if (string.IsNullOrWhiteSpace(aName))
            {
                return null;
            }
            try
            {
                // Unmapped paths return the raw resource stream in whatever format the file has,
                // with no rendering.
                if (!TryKind(aName, out PackIconLucideKind lKind))
                {
                    return System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Resources/" + Relative(aName)));
                }
                // Vector icons are drawn through Source, so the cached default-colored image is
                // reused and stretched over the full aPixels square.
                DrawingVisual lVisual = new DrawingVisual();
                using (DrawingContext lContext = lVisual.RenderOpen())
                {
                    lContext.DrawImage(Source(aName), new System.Windows.Rect(0, 0, aPixels, aPixels));
                }
                // At 96 DPI one device-independent unit is one pixel, so a request for 64 gives a
                // 64x64 PNG.
                RenderTargetBitmap lBitmap = new RenderTargetBitmap(aPixels, aPixels, 96, 96, PixelFormats.Pbgra32);
                lBitmap.Render(lVisual);
                PngBitmapEncoder lEncoder = new PngBitmapEncoder();
                lEncoder.Frames.Add(BitmapFrame.Create(lBitmap));
                // The stream is left open and handed to the caller inside the StreamResourceInfo.
                // The rewind below is needed because Save leaves the position at the end.
                MemoryStream lStream = new MemoryStream();
                lEncoder.Save(lStream);
                lStream.Position = 0;
                return new StreamResourceInfo(lStream, "image/png");
            }
            catch
            {
                // Any failure in lookup, drawing or encoding returns null.
                return null;
            }
        }

        /// <summary>
        /// Renders a Lucide icon as a colored rounded tile with the icon inside.
        /// </summary>
        public static ImageSource Tile(string aKind, Color aBack, int aPixels = 128)
        {
            // The kind text goes through TryKind, so either a mapped bitmap path or a bare kind
            // name works.
            if (!TryKind(aKind, out PackIconLucideKind lKind))
            {
                return null;
            }
            try
            {
                // The icon is always white and comes straight from Draw, not from the _sources
                // cache.
                ImageSource lIcon = Draw(lKind, Brushes.White);
                // Radius and padding scale with size: at 128 pixels the corner radius is 28.16,
                // the padding 25.6, and the icon box 76.8 square.
                double lRadius = aPixels * 0.22;
                double lPad = aPixels * 0.20;
                double lSize = aPixels - 2 * lPad;
                // Keep the icon proportions: Lucide art is not always square (some are wider than
                // tall).
                double lRatio = lIcon.Width > 0 && lIcon.Height > 0 ? lIcon.Width / lIcon.Height : 1;
                // The longer side fills the box. A 24x16 icon has ratio 1.5, so at 128 pixels it
                // is drawn 76.8 by 51.2. A 16x24 icon (ratio about 0.667) is drawn 51.2 by 76.8. A
                // zero width or height falls back to ratio 1.
                double lDrawWidth = lRatio >= 1 ? lSize : lSize * lRatio;
                double lDrawHeight = lRatio >= 1 ? lSize / lRatio : lSize;
                DrawingVisual lVisual = new DrawingVisual();
                using (DrawingContext lContext = lVisual.RenderOpen())
                {
                    lContext.DrawRoundedRectangle(new System.Windows.Media.SolidColorBrush(aBack), null,
                        new System.Windows.Rect(0, 0, aPixels, aPixels), lRadius, lRadius);
                    // The offsets center the icon; for the 76.8 by 51.2 case it starts at x 25.6
                    // and y 38.4.
                    lContext.DrawImage(lIcon, new System.Windows.Rect((aPixels - lDrawWidth) / 2, (aPixels - lDrawHeight) / 2, lDrawWidth, lDrawHeight));
                }
                RenderTargetBitmap lBitmap = new RenderTargetBitmap(aPixels, aPixels, 96, 96, PixelFormats.Pbgra32);
                lBitmap.Render(lVisual);
                // Frozen so the bitmap can be used across threads and cannot change afterwards.
                lBitmap.Freeze();
                return lBitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the themed brush in application resources: ChipRedText for Danger kinds and
        /// CardGridText otherwise. With no current Application, a missing key or a value that is
        /// not a Brush, it falls back to a fixed solid color.
        /// </summary>
        private static Brush DefaultBrush(PackIconLucideKind aKind)
        {
            return System.Windows.Application.Current?.TryFindResource(
                Danger.Contains(aKind.ToString()) ? "ChipRedText" : "CardGridText") as Brush
                ?? new System.Windows.Media.SolidColorBrush(Color.FromRgb(0x1F, 0x29, 0x33));
        }

        /// <summary>Draws a Lucide icon into a frozen image at its natural size, tinted with the brush.</summary>
        private static ImageSource Draw(PackIconLucideKind aKind, Brush aBrush)
        {
            // Builds the image through MahApps' LucideImageExtension rather than a control, and
            // passes no service provider to ProvideValue.
            LucideImageExtension lExtension = new LucideImageExtension
            {
                Kind = aKind,
                Brush = aBrush
            };
            ImageSource lSource = lExtension.ProvideValue(null) as ImageSource;
            // Freezing lets one cached source be shared across threads and elements. A result that
            // cannot be frozen is returned as it is, and a result that is not an ImageSource
            // becomes null.
            if (lSource != null && lSource.CanFreeze)
            {
                lSource.Freeze();
            }
            return lSource;
        }

        /// <summary>Resource-relative bitmap path -> MahApps Lucide icon kind.</summary>
        private static readonly Dictionary<string, string> Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Activity/cashier.png", "ShoppingCart" },
            { "Activity/qrcode.png", "QrCode" },
            { "Activity/Racket.png", "Volleyball" },
            { "Activity/Trash_padding32.png", "Trash2" },
            { "CheckIn/Accept32.png", "CircleCheck" },
            { "CheckIn/gift.png", "Gift" },
            { "CheckIn/login.png", "LogIn" },
            { "CheckIn/logout.png", "LogOut" },
            { "CheckIn/man.png", "User" },
            { "CheckIn/search_16.png", "Search" },
            { "CheckIn/stop_icon.png", "Ban" },
            { "CheckIn/unknown.png", "CircleHelp" },
            { "CheckIn/user_search.png", "UserSearch" },
            { "CheckIn/woman.png", "User" },
            { "ClubAssist/up32.png", "ArrowUp" },
            { "Common/Refresh32.png", "RefreshCw" },
            { "Common/refresh_32_bw.png", "RefreshCw" },
            { "EmployeeRights/heartbeat.png", "HeartPulse" },
            { "Folder/file.png", "File" },
            { "Help/monitor.png", "Monitor" },
            { "Help/support.png", "LifeBuoy" },
            { "Invoices/Accept32.png", "CircleCheck" },
            { "Invoices/accept_32_square.png", "Banknote" },
            { "Invoices/codabox.png", "CloudUpload" },
            { "Invoices/copy32.png", "Copy" },
            { "Invoices/download512.png", "Download" },
            { "Invoices/Error64.png", "CircleAlert" },
            { "Invoices/excel.png", "FileSpreadsheet" },
            { "Invoices/folder.png", "Folder" },
            { "Invoices/gear.png", "Settings" },
            { "Invoices/hourglass.png", "Hourglass" },
            { "Invoices/invoice.png", "Receipt" },
            { "Invoices/invoice32.png", "Receipt" },
            { "Invoices/Ordering.png", "ListChecks" },
            { "Invoices/pdf.png", "FileText" },
            { "Invoices/peppol_icon_alone.png", "Send" },
            { "Invoices/printer2.png", "Printer" },
            { "Invoices/search_16.png", "Search" },
            { "Invoices/user_info_16.png", "SquareUser" },
            { "Mail/Accept32.png", "CircleCheck" },
            { "Mail/employee.png", "UserRound" },
            { "Mail/employee_man.png", "UserRound" },
            { "Mail/help.png", "CircleHelp" },
            { "Mail/invoice.png", "Receipt" },
            { "Mail/man_16.png", "User" },
            { "Mail/sales32.png", "Target" },
            { "Maintenance/ClubBackup.png", "DatabaseBackup" },
            { "Maintenance/databasejob_32.png", "DatabaseZap" },
            { "MemberDocuments/memberfile32.png", "FileUser" },
            { "MemberDocuments/notepad.png", "NotebookPen" },
            { "MemberDocuments/paint.png", "Paintbrush" },
            { "MemberDocuments/paperclip32.png", "Paperclip" },
            { "MemberExtras/arrow_up_blue.png", "ArrowUp" },
            { "MemberExtras/Link32.png", "Link" },
            { "MemberExtras/Personal_information.png", "IdCard" },
            { "MemberReservations/Clockwise_arrow32.png", "RotateCw" },
            { "MemberReservations/lock_member.png", "Lock" },
            { "MemberSepa/invoice48.png", "Receipt" },
            { "MemberSettings/media_play_green1.png", "Play" },
            { "MemberSettings/Options48.png", "Settings2" },
            { "MemberSettings/user_info_32.png", "SquareUser" },
            { "MemberSubs/arrow_up_14.png", "ArrowUp" },
            { "MemberSubs/component16.png", "Puzzle" },
            { "MemberSubs/stop_hand_blue32.png", "Hand" },
            { "MemberSubs/stop_icon_16.png", "Ban" },
            { "MemberView/arrow_left.png", "ChevronLeft" },
            { "MemberView/arrow_right.png", "ChevronRight" },
            { "MemberView/contract.png", "Signature" },
            { "MemberView/male.png", "User" },
            { "MemberView/user_info_32.png", "SquareUser" },
            { "MemberView/woman_16.png", "User" },
            { "Menu/coupon.png", "TicketPercent" },
            { "Menu/cubes.png", "Boxes" },
            { "Menu/lblbalance.png", "Scale" },
            { "Menu/lblcategories.png", "FolderTree" },
            { "Menu/lblcoupons.png", "Ticket" },
            { "Menu/lbldocuments.png", "FileText" },
            { "Menu/lblinvoicerelations.png", "FolderOpen" },
            { "Menu/lbloptions.png", "SlidersHorizontal" },
            { "Menu/lblstock.png", "Package" },
            { "Menu/lbltags.png", "Tags" },
            { "Menu/lbltesttype.png", "ClipboardList" },
            { "Menu/lblvouchers.png", "TicketPercent" },
            { "Menu/reportfolder.png", "Folder" },
            { "Menu/settings.png", "Settings" },
            { "Menu/subscriptions.png", "Puzzle" },
            { "Menu/warehouses.png", "Warehouse" },
            { "MultiActivities/arrow_left_trans.png", "ChevronLeft" },
            { "MultiActivities/arrow_right_trans.png", "ChevronRight" },
            { "MultiActivities/cashier.png", "ShoppingCart" },
            { "MultiActivities/credit_cards_32.png", "CreditCard" },
            { "MultiActivities/cubes.png", "Boxes" },
            { "MultiActivities/history.png", "History" },
            { "MultiActivities/Language2.png", "Languages" },
            { "MultiActivities/stop_icon.png", "Ban" },
            { "MultiActivities/webshop.png", "Store" },
            { "Planner/add2.png", "Plus" },
            { "Planner/calendar_resource_view.png", "Columns3" },
            { "Planner/calendar_selection_day.png", "Calendar" },
            { "Planner/calendar_selection_month.png", "CalendarDays" },
            { "Planner/calendar_selection_week.png", "CalendarRange" },
            { "Planner/cubes.png", "Boxes" },
            { "Planner/event.png", "Calendar" },
            { "Planner/printer2.png", "Printer" },
            { "Planner/success.png", "CircleCheck" },
            { "PosArticles/arrow_down_blue.png", "ArrowDown" },
            { "PosArticles/barcode.png", "Barcode" },
            { "PosArticles/Burn.png", "Flame" },
            { "PosArticles/Camera.png", "Camera" },
            { "PosArticles/cup.png", "Coffee" },
            { "PosArticles/database.png", "Database" },
            { "PosArticles/NotAvailable.png", "CircleOff" },
            { "PosArticles/receipt32.png", "Receipt" },
            { "PosArticles/shopping_basket.png", "ShoppingBasket" },
            { "PosArticles/star.png", "Star" },
            { "PosConfig/gear.png", "Settings" },
            { "PosConfig/history.png", "History" },
            { "PosConfig/money.png", "Banknote" },
            { "Reports/custom_reports_32.png", "FileChartColumn" },
            { "Reports/employee.png", "UserRound" },
            { "Reports/export_32.png", "FileOutput" },
            { "Reports/gear_run.png", "Play" },
            { "Reports/line_chart32.png", "ChartLine" },
            { "Reports/reportparm_dates.png", "CalendarRange" },
            { "Reports/user_group_icon.png", "Users" },
            { "Sales/add2.png", "Plus" },
            { "Sales/Arrow_blue_right.png", "ArrowRight" },
            { "Sales/check.png", "Check" },
            { "Sales/cp_app_2.png", "Smartphone" },
            { "Sales/Date_And_Time.png", "CalendarClock" },
            { "Sales/delete2.png", "Trash2" },
            { "Sales/event_32.png", "Calendar" },
            { "Sales/File_explorer.png", "FolderOpen" },
            { "Sales/finish_flag_32.png", "Flag" },
            { "Sales/Flag_red32.png", "Flag" },
            { "Sales/history.png", "History" },
            { "Sales/memo.png", "StickyNote" },
            { "Sales/new.png", "FilePlus" },
            { "Sales/New_message.png", "Mail" },
            { "Sales/New_message16.png", "Mail" },
            { "Sales/people.png", "Users" },
            { "Sales/sales.png", "Target" },
            { "Sales/sales32.png", "Target" },
            { "Sales/sales_delete_32.png", "Trash2" },
            { "Sales/Save.png", "Save" },
            { "Sales/Schedule.png", "CalendarClock" },
            { "Sales/SMS3.png", "MessageSquare" },
            { "Sales/SMS4.png", "MessageSquare" },
            { "Sales/stop_hand_blue32.png", "Hand" },
            { "Sales/Undo32.png", "Undo2" },
            { "SalesConfig/email_info.png", "Mail" },
            { "SalesOrders/payment_card32.png", "CreditCard" },
            { "Search/arrow_join.png", "Merge" },
            { "Search/chat32.png", "MessageCircle" },
            { "Search/Clubs32.png", "Award" },
            { "Search/Computer.ico", "Monitor" },
            { "Search/internet.ico", "Globe" },
            { "Search/man_16.png", "User" },
            { "Search/MyClubApp.png", "Smartphone" },
            { "Search/pots_small.ico", "Phone" },
            { "Search/Puzzle_32_delete.png", "Trash2" },
            { "Search/remove18.png", "Trash2" },
            { "Search/remove31.png", "Trash2" },
            { "Search/remove_event32.png", "CalendarX" },
            { "Search/remove_male_user_32.png", "UserX" },
            { "Search/sepa.png", "Landmark" },
            { "Search/SMS16-check.png", "MessageSquareText" },
            { "Search/word.png", "FileText" },
            { "Settings/checklist32.png", "ListChecks" },
            { "Settings/credit_cards_32.png", "CreditCard" },
            { "Settings/preferences.ico", "SlidersHorizontal" },
            { "Sidebar/Analysis48.png", "ChartColumn" },
            { "Sidebar/calculator.png", "Calculator" },
            { "Sidebar/calendar_resource_view.png", "Columns3" },
            { "Sidebar/cashier_new.png", "ShoppingCart" },
            { "Sidebar/chats.png", "MessagesSquare" },
            { "Sidebar/coda.png", "Landmark" },
            { "Sidebar/credit_cards_32.png", "CreditCard" },
            { "Sidebar/dashboard.png", "LayoutDashboard" },
            { "Sidebar/employee.png", "UserRound" },
            { "Sidebar/event_32.png", "Calendar" },
            { "Sidebar/event_search_32.png", "CalendarSearch" },
            { "Sidebar/gift.png", "Gift" },
            { "Sidebar/history.png", "History" },
            { "Sidebar/invoice.png", "Receipt" },
            { "Sidebar/invoice32_search.png", "FileSearch" },
            { "Sidebar/mail_forward_32.png", "Send" },
            { "Sidebar/mail_new_32.png", "Mail" },
            { "Sidebar/mail_verified_32.png", "MailCheck" },
            { "Sidebar/Mailbox32.png", "Inbox" },
            { "Sidebar/memberedit.png", "UserPen" },
            { "Sidebar/order128.png", "ShoppingBag" },
            { "Sidebar/planning.png", "CalendarRange" },
            { "Sidebar/Puzzles_48.png", "Puzzle" },
            { "Sidebar/receipt.png", "Receipt" },
            { "Sidebar/sales32.png", "Target" },
            { "Sidebar/search_32.png", "Search" },
            { "Sidebar/security_agent.png", "ShieldCheck" },
            { "Sidebar/trafficlight_on.png", "DoorOpen" },
            { "Sidebar/user_search.png", "UserSearch" },
            { "Sidebar/wallet.png", "Wallet" },
            { "SubscriptionMaintain/preferences.png", "SlidersHorizontal" },
            { "SubscriptionMaintain/recur.png", "Repeat" }
        };

        /// <summary>Icons rendered in the red "danger" color.</summary>
        private static readonly HashSet<string> Danger = new HashSet<string>(StringComparer.Ordinal)
        {
            "UserX",
            "Unlink",
            "Trash2"
        };

        /// <summary>
        /// Frozen icon sources per Lucide kind and color, shared application-wide. PackIconLucide is a
        /// Control (not thread-safe and tied to one element), so the shared artifact is the rendered
        /// ImageSource.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ImageSource> _sources = new ConcurrentDictionary<string, ImageSource>();
    }

    /// <summary>
    /// XAML markup extension resolving a legacy bitmap path (e.g. <c>{local:Icon CheckIn/man.png}</c>)
    /// to a Lucide vector icon source. Unknown paths keep the real bitmap.
    /// </summary>
    [System.Windows.Markup.MarkupExtensionReturnType(typeof(ImageSource))]
    public sealed class IconExtension : System.Windows.Markup.MarkupExtension
    {
        /// <summary>
        /// The parameterless form lets XAML set Name as a named property, as in {local:Icon
        /// Name=CheckIn/man.png}.
        /// </summary>
        public IconExtension()
        {
        }

        /// <summary>
        /// The positional form used by {local:Icon CheckIn/man.png}.
        /// </summary>
        public IconExtension(string aName)
        {
            Name = aName;
        }

        /// <summary>
        /// Ties Name to the constructor parameter so XAML writers can emit the positional form.
        /// </summary>
        [System.Windows.Markup.ConstructorArgument("aName")]
        public string Name { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The service provider is not used. A null from Source, for an unloadable bitmap,
            // leaves the target property null.
            return AppIcons.Source(Name);
        }
    }
}
