/*
 * Opens a modal maintenance grid for a collection of business entities and reports whether the
 * user saved, and also supplies extra combo-box columns for category grids. Show builds an
 * EntityMaintainWindow for the entity type, passing an optional callback that adds grid columns
 * and an optional save check, then blocks on ShowDialog and returns the window's Saved flag.
 * CategoryColumns adds a sort-mode column bound to SortMode and a parent-category column bound to
 * ParentId. Each list is padded with values that existing rows already hold, so a cell never
 * points at a missing entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    //starter voor EntityMaintain-schermen
    //zo moet de rest van de app niets weten van het venster
    internal static class EntityMaintain
    {
        //aValidate: optionele controle bij het bewaren; aExtraColumns: extra kolommen op het rooster
        public static bool Show<TEntity>(Window aOwner, ConnectedUser aUser, BaseEntities<TEntity> aEntities, string aTitle, Action<System.Windows.Controls.DataGrid> aExtraColumns = null, Func<string> aValidate = null)
            where TEntity : BusinessObject, IEntity
        {
            // A null collection opens no window and counts as not saved.
            if (aEntities == null) return false;
            EntityMaintainWindow<TEntity> attWin = new EntityMaintainWindow<TEntity>(aOwner, aUser, aEntities, aTitle, aExtraColumns, aValidate);
            attWin.ShowDialog();
            // Saved is read only after ShowDialog returns, once the dialog has closed.
            return attWin.Saved;
        }

        //extra kolommen voor categorieën: sortering en hoofdcategorie
        public static void CategoryColumns(System.Windows.Controls.DataGrid aGrid, PlannerCategories aCategories)
        {
            // Starts with the three known sort modes and their translated labels.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SortMode, string>> attModes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SortMode, string>>
            {
                new System.Collections.Generic.KeyValuePair<SortMode, string>(SortMode.Disabled, T.Or("lblnone", "Geen")),
                new System.Collections.Generic.KeyValuePair<SortMode, string>(SortMode.PriceAscending, T.Or("lblpriceascending", "Prijs oplopend")),
                new System.Collections.Generic.KeyValuePair<SortMode, string>(SortMode.PriceDescending, T.Or("lblpricedescending", "Prijs aflopend"))
            };
            // Any SortMode a category holds that is not among the three is added with its number
            // as label. For example, a category with mode 5 gets an entry "5", so its cell still
            // shows a value instead of going blank.
            foreach (PlannerCategory attCategory in aCategories.Items)
                if (!attModes.Any(delegate(System.Collections.Generic.KeyValuePair<SortMode, string> m) { return m.Key == attCategory.SortMode; }))
                    attModes.Add(new System.Collections.Generic.KeyValuePair<SortMode, string>(attCategory.SortMode, ((int)attCategory.SortMode).ToString()));
            aGrid.Columns.Add(new System.Windows.Controls.DataGridComboBoxColumn
            {
                Header = T.Or("lblsorting", "Sortering"),
                ItemsSource = attModes,
                SelectedValuePath = "Key",
                DisplayMemberPath = "Value",
                SelectedValueBinding = new System.Windows.Data.Binding("SortMode"),
                Width = 130
            });

            // Key 0 with empty text is the "no parent" choice, followed by the candidates that
            // ParentCandidates(0) returns.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> attParents = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> { new System.Collections.Generic.KeyValuePair<int, string>(0, string.Empty) };
            foreach (PlannerCategory attCategory in aCategories.ParentCandidates(0)) attParents.Add(new System.Collections.Generic.KeyValuePair<int, string>(attCategory.Id, attCategory.Description));
            // A ParentId above 0 that is not yet listed is added with its description from
            // FindById, or with the id itself as text when that lookup returns null.
            foreach (PlannerCategory attCategory in aCategories.Items)
                if (attCategory.ParentId > 0 && !attParents.Any(delegate(System.Collections.Generic.KeyValuePair<int, string> p) { return p.Key == attCategory.ParentId; }))
                    attParents.Add(new System.Collections.Generic.KeyValuePair<int, string>(attCategory.ParentId, aCategories.FindById(attCategory.ParentId)?.Description ?? attCategory.ParentId.ToString()));
            aGrid.Columns.Add(new System.Windows.Controls.DataGridComboBoxColumn
            {
                Header = T.Or("lblparentcategory", "Hoofdcategorie"),
                ItemsSource = attParents,
                SelectedValuePath = "Key",
                DisplayMemberPath = "Value",
                SelectedValueBinding = new System.Windows.Data.Binding("ParentId"),
                Width = 200
            });
        }
    }
}
