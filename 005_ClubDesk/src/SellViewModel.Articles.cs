/*
 * Handles the sell screen's article and tab management, plus adding products to the cart. Article
 * create/edit calls validate the input and write a PosItem with its stock and status discounts,
 * then refresh the visible tile. Tab calls keep the Categories collection and the stored layout
 * groups in step, renumbering sequence numbers after every move or removal. Scans try a barcode
 * first, then a 13-digit voucher, then a coupon. Products are added through AddProduct, which
 * chooses between modifier handling, price entry, and merging into an existing cart line.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace Club_Desk
{
    /// <summary>
    /// ViewModel van de Verkoop-module: tabbladen/groepen (links) en de producten van het gekozen tabblad
    /// (mozaïek-knoppen in het midden), plus de winkelwagen die de openstaande rekening is.
    /// </summary>
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>Nieuw artikel aanmaken in de gekozen groep. Geeft false (foutmelding in <paramref name="error"/>) bij mislukking.</summary>
        public bool CreateArticle(NewArticleData d, out string error)
        {
            DebugLog.Method(
                "name " + d?.Name + " · group " + _currentGroup?.GroupIdInt + " · " + Currency.Fmt(d?.Price ?? 0),
                "CreateArticle");
            // Checks run in a fixed order: a missing connection or group, then an empty trimmed
            // name, then a duplicate name. The first failure sets error and returns false before
            // anything is written.
            error = null;
            var cat = _currentGroup;
            if (_connectedUser == null || cat == null) { error = T.Get("msgNoGroupSelected"); return false; }
            var name = (d?.Name ?? string.Empty).Trim();
            if (name.Length == 0) { error = T.Get("msgFillInName"); return false; }
            try
            {
                if (_connectedUser.PosItems.HasArticle(name)) { error = T.Get("msgArticleNameExists"); return false; }
                // Owner falls back to 0 when no club is selected; the same value is later passed
                // to the stock update only when stock is tracked.
                var ownerId = _connectedUser.CurrentClub?.Id ?? 0;
                var pi = new PosItem(_connectedUser)
                {
                    Description = name,
                    Cost1 = d.Price,
                    Vat1 = d.Vat,
                    GroupId = cat.GroupIdInt,
                    Revenue = true,
                    RevenueId = d.RevenueId,
                    Active = true,
                    OwnerId = ownerId,
                    Printer = d.Printer ?? string.Empty,
                    ShowPrice = d.ShowPrice,
                    AskPrice = d.AskPrice,
                    Timer = d.Timer,
                    WebVisible = d.WebVisible,
                    WebTitle = d.WebTitle ?? string.Empty,
                    WebNote = d.WebNote ?? string.Empty,
                    Shortcode = d.InvoiceCode ?? string.Empty,
                    Shortcut = d.Shortcut ?? string.Empty,
                    InvoiceDescription = d.InvoiceLines ?? string.Empty,
                    MinimumStock = d.MinStock,
                    Popup = false,
                    PictureSizeMode = PosItem.SizeMode.Zoom,
                    PrintQRCode = d.PrintQr,
                    QRCodeAccess = d.QrAccess ?? "0",
                };
                if (d.Image != null) pi.Image = d.Image;
                // A non-null StockValue is the only thing that switches stock tracking on; leaving
                // it null creates an article without stock.
                if (d.StockValue != null) pi.StockMode = PosItem.StockModeType.StockEnabled; else pi.StockMode = PosItem.StockModeType.StockDisabled;
                // The item is saved before stock and discounts are written, and pi.Id is read for
                // SaveStatusDiscounts only after this call.
                pi.Update("");
                // Stock-history failures are swallowed, so the article still counts as created
                // even if its stock record is missing.
                try { pi.UpdateStockWithHistory(_connectedUser.CurrentEmployee?.FullName ?? string.Empty, d.StockValue, d.StockValue == null ? 0 : ownerId, d.MinStock); } catch { }
                SaveStatusDiscounts(pi.Id, d);
                // Places the new item on the current layout so its tile appears without reloading
                // the grid.
                AddExistingToLayout(pi, null, null);
                return true;
            }
            catch (Exception ex) { DebugLog.Error(ex.GetType().Name + ": " + ex.Message + " · " + ex.StackTrace, "CreateArticle"); error = ex.Message; return false; }
        }

        /// <summary>Bestaand artikel bijwerken en de getoonde knop meteen aanpassen. Geeft false (foutmelding in <paramref name="error"/>) bij mislukking.</summary>
        public bool EditArticle(int itemId, NewArticleData d, out string error)
        {
            DebugLog.Method("item " + itemId + " · " + d?.Name + " · " + Currency.Fmt(d?.Price ?? 0), "EditArticle");
            error = null;
            if (_connectedUser == null) { error = T.Get("msgNoConnection"); return false; }
            var name = (d?.Name ?? string.Empty).Trim();
            if (name.Length == 0) { error = T.Get("msgFillInName"); return false; }
            try
            {
                var pi = _connectedUser.PosItems.FindById(itemId);
                if (pi == null) { error = T.Get("msgArticleNotFound"); return false; }
                // The duplicate check is skipped when the name differs only in case from the
                // current one. So renaming "cola" to "Cola" passes, but taking another article's
                // name fails.
                if (!string.Equals(name, pi.Description, StringComparison.OrdinalIgnoreCase) && _connectedUser.PosItems.HasArticle(name))
                {
                    error = T.Get("msgArticleNameExists");
                    return false;
                }
                var ownerId = _connectedUser.CurrentClub?.Id ?? 0;
                // Only these fields are overwritten; group, active flag, owner, popup and picture
                // size mode keep their stored values.
                pi.Description = name;
                pi.Cost1 = d.Price;
                pi.Vat1 = d.Vat;
                pi.RevenueId = d.RevenueId;
                pi.Printer = d.Printer ?? string.Empty;
                pi.ShowPrice = d.ShowPrice;
                pi.AskPrice = d.AskPrice;
                pi.Timer = d.Timer;
                pi.WebVisible = d.WebVisible;
                pi.WebTitle = d.WebTitle ?? string.Empty;
                pi.WebNote = d.WebNote ?? string.Empty;
                pi.Shortcode = d.InvoiceCode ?? string.Empty;
                pi.Shortcut = d.Shortcut ?? string.Empty;
                pi.InvoiceDescription = d.InvoiceLines ?? string.Empty;
                pi.MinimumStock = d.MinStock;
                pi.PrintQRCode = d.PrintQr;
                pi.QRCodeAccess = d.QrAccess ?? "0";
                if (d.Image != null) pi.Image = d.Image;
                if (d.StockValue != null) pi.StockMode = PosItem.StockModeType.StockEnabled; else pi.StockMode = PosItem.StockModeType.StockDisabled;
                pi.Update("");
                try { pi.UpdateStockWithHistory(_connectedUser.CurrentEmployee?.FullName ?? string.Empty, d.StockValue, d.StockValue == null ? 0 : ownerId, d.MinStock); } catch { }
                SaveStatusDiscounts(itemId, d);

                // The tile is looked up by string id, first in the visible grid and then in the
                // full product list, so an article outside the current tab is updated too.
                var id = itemId.ToString();
                var vm = GridItems.FirstOrDefault(x => x.Id == id) ?? _all.FirstOrDefault(x => x.Id == id);
                if (vm != null)
                {
                    vm.Name = name;
                    vm.Price = d.Price;
                    vm.ShowPrice = d.ShowPrice;
                    if (d.Image != null)
                    {
                        try
                        {
                            // The new image is re-encoded to PNG bytes and decoded with
                            // BitmapUtil.FromBytes, the same path LoadImage uses for stored
                            // images. A failure here leaves the old tile image and still returns
                            // true.
                            using (var ms = new MemoryStream())
                            {
                                d.Image.Save(ms, ImageFormat.Png);
                                vm.Image = BitmapUtil.FromBytes(ms.ToArray(), 0);
                                vm.HasImage = true;
                            }
                        }
                        catch { }
                    }
                }
                return true;
            }
            catch (Exception ex) { DebugLog.Error(ex.GetType().Name + ": " + ex.Message + " · " + ex.StackTrace, "EditArticle"); error = ex.Message; return false; }
        }

        /// <summary>Tabblad verslepen naar de plaats van een ander tabblad en de volgorde opslaan.</summary>
        public void ReorderCategory(CategoryVm src, CategoryVm dst)
        {
            DebugLog.Method("src " + src?.Id + " → dst " + dst?.Id, "ReorderCategory");
            // Nothing happens when either tab is missing or both are the same; an unknown tab
            // (index -1) also ends the call.
            if (src == null || dst == null || src == dst) return;
            var from = Categories.IndexOf(src);
            var to = Categories.IndexOf(dst);
            if (from < 0 || to < 0) return;
            // Move shifts the tabs in between: [A,B,C] moving A onto C gives [B,C,A], and
            // RenumberCategories then stores 1,2,3 in that order.
            Categories.Move(from, to);
            RenumberCategories();
        }

        /// <summary>
        /// Writes each tab's position as SequenceNo on its stored layout group, following the
        /// current order of Categories.
        /// </summary>
        private void RenumberCategories()
        {
            DebugLog.Method("tabs " + Categories.Count, "RenumberCategories");
            if (_connectedUser == null) return;
            try
            {
                var employee = _connectedUser.CurrentEmployee?.FullName ?? string.Empty;
                var seq = 1;
                foreach (var cat in Categories)
                {
                    // Tabs without a layout or layout group still consume a number, so stored
                    // numbers match screen positions. For example, with [A, B(no layout), C], A
                    // gets 1 and C gets 3.
                    if (cat.LayoutId <= 0) { seq++; continue; }
                    var lg = _connectedUser.PosLayoutGroups.FindByLayoutAndGroupId(cat.LayoutId, cat.GroupIdInt);
                    if (lg == null) { seq++; continue; }
                    lg.SequenceNo = seq++;
                    lg.Update(employee);
                }
            }
            catch (Exception ex) { Failed?.Invoke(T.Get("msgSaveOrderFailed", ex.Message)); }
        }

        /// <summary>Tabblad verwijderen — alleen als het leeg is.</summary>
        public void RemoveCategory(CategoryVm cat)
        {
            DebugLog.Method("group " + cat?.GroupIdInt + " · layout " + cat?.LayoutId + " · " + cat?.Name, "RemoveCategory");
            if (cat == null) return;
            // Only an empty tab can be removed; otherwise the user is told to empty it first and
            // nothing changes.
            if (cat.Items.Count > 0) { Failed?.Invoke(T.Get("msgEmptyTabFirst")); return; }
            if (_connectedUser != null && cat.LayoutId > 0)
            {
                try
                {
                    var lg = _connectedUser.PosLayoutGroups.FindByLayoutAndGroupId(cat.LayoutId, cat.GroupIdInt);
                    // If deleting the stored layout group throws, the method returns before
                    // touching Categories, so screen and storage stay alike.
                    if (lg != null) lg.Delete(_connectedUser.CurrentEmployee?.FullName ?? string.Empty);
                }
                catch (Exception ex) { Failed?.Invoke(T.Get("msgRemoveTabFailed", ex.Message)); return; }
            }
            // Whether the tab was selected is captured before removal, because afterwards it is no
            // longer in Categories.
            var wasCurrent = _currentGroup == cat;
            Categories.Remove(cat);
            RenumberCategories();
            Paid?.Invoke(T.Get("msgTabRemovedName", cat.Name));
            // Selects the first remaining tab, which is null when none are left.
            if (wasCurrent) SelectCategory(Categories.FirstOrDefault());
        }

        /// <summary>Tabblad hernoemen (de onderliggende groep krijgt de nieuwe naam).</summary>
        public void RenameCategory(CategoryVm cat, string newName)
        {
            DebugLog.Method("group " + cat?.GroupIdInt + " · " + cat?.Name + " → " + newName, "RenameCategory");
            newName = (newName ?? string.Empty).Trim();
            // An empty or identical name (case-sensitive comparison) is ignored.
            if (cat == null || newName.Length == 0 || newName == cat.Name) return;
            // Without a connection or a positive group id, only the tab's displayed name changes.
            if (_connectedUser != null && cat.GroupIdInt > 0)
            {
                try
                {
                    var group = _connectedUser.PosGroups?.FindById(cat.GroupIdInt);
                    if (group == null) { Failed?.Invoke(T.Get("msgGroupNotFound")); return; }
                    group.Description = newName;
                    group.Update("");
                }
                catch (Exception ex) { Failed?.Invoke(T.Get("msgRenameFailed", ex.Message)); return; }
            }
            // The local name is set only after the group was saved, or when there was nothing to
            // save.
            cat.Name = newName;
        }

        /// <summary>Groepen waarvan nog geen verkooptabblad bestaat.</summary>
        public List<PosGroup> GroupsWithoutTab()
        {
            DebugLog.Method("tabs " + Categories.Count, "GroupsWithoutTab");
            var result = new List<PosGroup>();
            if (_connectedUser == null) return result;
            try
            {
                // Groups already shown as a tab are excluded by id. An exception while iterating
                // returns whatever was collected so far.
                var used = new HashSet<int>(Categories.Select(c => c.GroupIdInt));
                foreach (PosGroup g in _connectedUser.PosGroups)
                {
                    if (g != null && !used.Contains(g.Id)) result.Add(g);
                }
            }
            catch { }
            return result;
        }

        /// <summary>Nieuwe productgroep aanmaken (PosGroup).</summary>
        public PosGroup CreatePosGroup(string name, out string error)
        {
            DebugLog.Method("name " + name, "CreatePosGroup");
            error = null;
            if (_connectedUser == null) { error = T.Get("msgNoConnection"); return null; }
            name = (name ?? string.Empty).Trim();
            if (name.Length == 0) { error = T.Get("msgFillInName"); return null; }
            try
            {
                // Group names must be unique ignoring case, so "Drinks" blocks "drinks".
                if (_connectedUser.PosGroups.List.Any(x => string.Equals(x.Description, name, StringComparison.OrdinalIgnoreCase)))
                {
                    error = T.Get("msgBarGroupNameExists");
                    return null;
                }
                // The new group is added to the collection and saved as a whole; it is then found
                // again by its description, since AddNew's result is only used to set the name.
                _connectedUser.PosGroups.AddNew().Description = name;
                _connectedUser.PosGroups.Update();
                return _connectedUser.PosGroups.List.FirstOrDefault(x => string.Equals(x.Description, name, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex) { error = ex.Message; return null; }
        }

        /// <summary>Nieuw verkooptabblad maken voor een bestaande groep: volgnummer = laatste tabblad + 1, standaard raster van 3 × 5.</summary>
        public void AddCategoryTab(PosGroup g)
        {
            DebugLog.Method("group " + (g?.Id ?? 0) + " · " + g?.Description, "AddCategoryTab");
            if (g == null || _connectedUser == null) return;
            // A group may have at most one tab.
            if (Categories.Any(c => c.GroupIdInt == g.Id)) { Failed?.Invoke(T.Get("msgGroupAlreadyHasTab")); return; }
            try
            {
                // The layout comes from the first existing tab that has one; only when no tab has
                // a layout is the sell point's own layout used.
                var withLayout = Categories.FirstOrDefault(c => c.LayoutId > 0);
                var layoutId = withLayout != null
                    ? withLayout.LayoutId
                    : (_connectedUser.PosPoints?.FindById(_posPointId)?.Layout?.Id ?? 0);
                if (layoutId <= 0) { Failed?.Invoke(T.Get("msgNoLayoutForBarPoint")); return; }

                var lg = (LayoutGroup)_connectedUser.PosLayoutGroups.AddNew();
                lg.LayoutId = layoutId;
                lg.GroupId = g.Id;
                // The new tab goes at the end: with 4 tabs it gets sequence number 5.
                lg.SequenceNo = Categories.Count + 1;
                // The stored grid size and the CategoryVm below both use 3 rows × 5 columns, so
                // the screen matches storage.
                lg.RowCount = 3;
                lg.ColumnCount = 5;
                lg.Update(_connectedUser.CurrentEmployee?.FullName ?? string.Empty);

                var cat = new CategoryVm
                {
                    Id = g.Id.ToString(),
                    Name = g.Description,
                    Glyph = "\uE540",
                    Color = GroupColor.From(g),
                    LayoutId = layoutId,
                    GroupIdInt = g.Id,
                    RowCount = 3,
                    ColumnCount = 5,
                    Count = 0,
                };
                Categories.Add(cat);
                Paid?.Invoke(T.Get("msgTabAddedName", cat.Name));
                // The new tab is selected right away, after the success message.
                SelectCategory(cat);
            }
            catch (Exception ex) { Failed?.Invoke(T.Get("msgAddTabFailed", ex.Message)); }
        }

        /// <summary>Scan: artikel met deze barcode, anders een voucher (13 cijfers) of een cadeaubon. Geeft false als er niets gevonden of toegepast werd.</summary>
        /// <param name="code">De barcode — of de QR-code — die gescand werd.</param>
        public bool ScanProduct(string code)
        {
            DebugLog.Method("code " + code, "ScanProduct");
            if (string.IsNullOrWhiteSpace(code)) return false;
            var c = code.Trim();
            // An exact barcode match (trimmed, case-insensitive) across all products wins over
            // everything else.
            var product = _all.FirstOrDefault(p => p.Item != null && !string.IsNullOrEmpty(p.Item.Barcode)
                                                   && string.Equals(p.Item.Barcode.Trim(), c, StringComparison.OrdinalIgnoreCase));
            // Without a barcode match, a search that narrowed the list to exactly one product adds
            // that product.
            if (product == null && IsSearching && VisibleProducts.Count == 1) product = VisibleProducts[0];

            // Dashes are removed before the voucher check, so "123-4567-890123" gives 13 digits
            // and is tried as a voucher number.
            var digits = c.Replace("-", "");
            long voucherNr;
            if (product == null && digits.Length == 13 && long.TryParse(digits, out voucherNr) && _connectedUser != null)
            {
                Voucher voucher = null;
                // A BLException is taken as "no such voucher" without logging; other exceptions
                // are logged as warnings. Both leave voucher null and fall through to the coupon
                // check.
                try { voucher = new Voucher(_connectedUser, voucherNr); }
                catch (BLException) { }
                catch (Exception ex) { DebugLog.Warn("voucher opzoeken mislukt: " + ex.Message, "Sell"); }
                if (voucher != null)
                {
                    // A voucher that was found but could not be redeemed ends the scan with false;
                    // the coupon lookup is not tried.
                    if (!RedeemVoucher(voucher)) return false;
                    // The search box is cleared only after a successful scan and only when it held
                    // text; ApplyFilter then switches back to the grid.
                    if (!string.IsNullOrEmpty(_search))
                    {
                        _search = "";
                        OnPropertyChanged("Search");
                        ApplyFilter();
                    }
                    return true;
                }
            }

            if (product == null && _connectedUser != null && c.Length > 0)
            {
                Coupon coupon = null;
                // Any non-empty code that matched neither a product nor a voucher is tried as a
                // coupon code as it stands, dashes included.
                try { coupon = new Coupon(_connectedUser, c); }
                catch (BLException) { }
                catch (Exception ex) { DebugLog.Warn("cadeaubon opzoeken mislukt: " + ex.Message, "Sell"); }
                if (coupon != null)
                {
                    if (!ApplyCoupon(coupon)) return false;
                    if (!string.IsNullOrEmpty(_search))
                    {
                        _search = "";
                        OnPropertyChanged("Search");
                        ApplyFilter();
                    }
                    return true;
                }
            }

            if (product == null)
            {
                // Nothing matched: the error sound plays and the code is shown in the message.
                SoundService.Play("Error.wav");
                Failed?.Invoke(T.Get("msgUnknownBarcode", c));
                return false;
            }

            AddProduct(product);
            SoundService.Play("Ding.wav");
            if (!string.IsNullOrEmpty(_search))
            {
                _search = "";
                OnPropertyChanged("Search");
                ApplyFilter();
            }
            return true;
        }

        /// <summary>
        /// HasProducts and IsEmptyCategory are computed, so they are raised by hand on both paths.
        /// </summary>
        private void ApplyFilter()
        {
            DebugLog.Method("search '" + _search + "'", "ApplyFilter");
            // An empty search only turns search mode off; VisibleProducts keeps its old contents,
            // but HasProducts then reads GridItems instead.
            if (string.IsNullOrWhiteSpace(_search))
            {
                IsSearching = false;
                OnPropertyChanged("HasProducts");
                OnPropertyChanged("IsEmptyCategory");
                return;
            }
            IsSearching = true;
            var term = _search.Trim();
            VisibleProducts.Clear();
            // Matching is a case-insensitive substring test on names across all products, not just
            // the current tab.
            foreach (var p in _all.Where(p => p.Name.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0))
                VisibleProducts.Add(p);
            OnPropertyChanged("HasProducts");
            OnPropertyChanged("IsEmptyCategory");
        }

        private void LoadImages(CategoryVm cat)
        {
            DebugLog.Method("cat " + cat?.Id + " · items " + (cat?.Items?.Count ?? 0), "LoadImages");
            // Images are loaded once per tab; ImagesLoaded stops repeat work when the tab is
            // selected again.
            if (cat == null || cat.ImagesLoaded) return;
            foreach (var p in cat.Items) LoadImage(p);
            cat.ImagesLoaded = true;
        }

        private static void LoadImage(ProductVm p)
        {
            // Skips products without an image, with one already loaded, or without an underlying
            // item.
            if (p == null || !p.HasImage || p.Image != null || p.Item == null) return;
            try
            {
                var bmp = BitmapUtil.FromBytes(p.Item.ImageRaw, 0);
                // Tiles drawn without stretching get the bitmap at screen DPI, so their size on
                // screen stays fixed.
                p.Image = p.ImageStretch == Stretch.None ? BitmapUtil.AtScreenDpi(bmp) : bmp;
            }
            catch { p.HasImage = false; }
        }

        /// <summary>
        /// In search mode the result list counts; otherwise the current tab's grid.
        /// </summary>
        public bool HasProducts => IsSearching ? VisibleProducts.Count > 0 : GridItems.Count > 0;

        public bool IsEmptyCategory => !HasProducts;

        /// <summary>
        /// Fills each tab row by row in 5 columns, where item i goes to row i/5 and column i%5.
        /// With 7 items, item 6 lands at row 1, column 1, and RowCount is (7+4)/5 = 2. An empty tab
        /// still gets one row.
        /// </summary>
        private static void BuildSampleGrid(List<CategoryVm> categories, List<ProductVm> products)
        {
            foreach (var cat in categories)
            {
                // The "fav" tab collects every favourite product instead of matching on category
                // id.
                var items = cat.Id == "fav"
                    ? products.Where(p => p.Fav).ToList()
                    : products.Where(p => p.CatId == cat.Id).ToList();
                for (var i = 0; i < items.Count; i++)
                {
                    items[i].Row0 = i / 5;
                    items[i].Col0 = i % 5;
                    items[i].RowSpan = 1;
                    items[i].ColSpan = 1;
                }
                cat.Items = items;
                cat.ColumnCount = 5;
                cat.RowCount = Math.Max(1, (items.Count + 5 - 1) / 5);
                cat.Count = items.Count;
                cat.ImagesLoaded = true;
            }
        }

        /// <summary>
        /// VAT comes from the item; without an item the rate falls back to 21.
        /// </summary>
        private static decimal VatOf(ProductVm p) => p?.Item?.Vat1 ?? 21M;

        /// <summary>Artikel toevoegen via zijn sneltoets.</summary>
        public void AddByShortcut(PosItem item)
        {
            if (item == null) return;
            // Reuses the tile from the grid or the search results so cart lines merge by the same
            // product. Otherwise it builds a one-off ProductVm that is not added to the product
            // lists.
            var p = GridItems.FirstOrDefault(x => x?.Item != null && x.Item.Id == item.Id)
                    ?? VisibleProducts.FirstOrDefault(x => x?.Item != null && x.Item.Id == item.Id)
                    ?? new ProductVm
                    {
                        Id = item.Id.ToString(),
                        Name = item.ShortDescription,
                        Price = item.TotalCost,
                        HasImage = item.HasImage,
                        Glyph = "\uE540",
                        Item = item,
                    };
            AddProduct(p);
        }

        private void AddProduct(ProductVm p)
        {
            DebugLog.Method("product " + p?.Id + " · " + p?.Name + " · " + Currency.Fmt(p?.Price ?? 0), "AddProduct");
            if (p == null) return;
            // Disabled products are refused, while out-of-stock products only warn and are still
            // added.
            if (p.Disabled) { Failed?.Invoke(T.Get("msgSoldOutBlocked", p.Name)); return; }
            if (p.IsOutOfStock) Failed?.Invoke(T.Get("msgSoldOutWarning", p.Name));
            // Items with sub-items or infos go through the modifier flow, and the cart is
            // recalculated only if that flow added something.
            if (HasModifiers(p.Item))
            {
                if (AddModifierProduct(p)) Recalc();
                return;
            }
            if (p.Item != null && p.Item.AskPrice)
            {
                // Ask-price items always get their own line with the typed unit price. A cancelled
                // or negative entry adds nothing, and these lines are never merged.
                var price = RequestNumber?.Invoke(T.Get("lblPriceOf", p.Name), NumPadMode.Amount, 0M);
                if (price == null || price.Value < 0) return;
                var priced = new CartLineVm { Product = p, Qty = 1, UnitOverride = price.Value, VatPercent = VatOf(p) };
                ApplyStatusDiscount(priced);
                Cart.Add(priced);
                Recalc();
                return;
            }
            var line = new CartLineVm { Product = p, Qty = 1, VatPercent = VatOf(p) };
            // The status discount is applied before the lookup so the new line's discounts can be
            // compared with existing lines.
            ApplyStatusDiscount(line);
            // A line is merged only when the product, the absence of a price override and both
            // discount percentages all match. Scanning the same product twice gives one line with
            // Qty 2.
            var existing = Cart.FirstOrDefault(l => l.Product != null && l.Product.Id == p.Id
                                                    && l.UnitOverride == null
                                                    && l.DiscountPercent == line.DiscountPercent
                                                    && l.StatusDiscountPercent == line.StatusDiscountPercent);
            if (existing != null) existing.Qty++;
            else Cart.Add(line);
            Recalc();
        }

        internal static bool HasModifiers(PosItem item)
        {
            if (item == null) return false;
            // An item has modifiers when it has sub-items or infos. If reading them throws, the
            // item is treated as having none.
            try { return item.SubItems.SubItems.Count > 0 || item.Infos.Infos.Count > 0; }
            catch { return false; }
        }

        private bool AddModifierProduct(ProductVm p) => AddModifierFrom(p, p.Item, 0);
    }
}
