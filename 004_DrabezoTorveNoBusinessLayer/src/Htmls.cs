/*
 * Keeps an in-memory table of every stored HTML form row, filled by the table adapter, and serves
 * lookups, lists, additions and deletions against it. Edits change only that table until Update
 * runs. Update writes the pending rows, stamps change tracking for added or modified rows, reloads
 * from the database and stores itself back on the connected user. GetHtml and the language
 * overload of GetHtmls both fall back from a specific language to the language-neutral row that
 * has an empty lang_id.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Htmls : BusinessObject, IScreenInfo
    {
        public int Count => _data?.Rows.Count ?? 0;
        public string ScreenTitle(string aLanguageId = null)
        {
            // The translated label has every '&' removed, and a missing translation yields an
            // empty string.
            return (aLanguageId == null ? Translate("lblOtherForms") : Translate("lblOtherForms", aLanguageId))?.Replace("&", string.Empty) ?? string.Empty;
        }
        public string ScreenSubtitle(string aLanguageId = null)
        {
            return (aLanguageId == null ? Translate("lblAddEditHtmls") : Translate("lblAddEditHtmls", aLanguageId))?.Replace("&", string.Empty) ?? string.Empty;
        }
        private STHTMLDataTable _data;

        public Htmls(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            Refresh();
        }

        public void Refresh()
        {
            using var vTa = TableAdapters.HtmlTableAdapter;
            _data = new STHTMLDataTable();
            vTa.Fill(_data);
        }

        /// <summary>
        /// Lookup order is the exact (id, language, owner) match first, then (id, empty language,
        /// owner). For an owner above zero it next tries owner 0 with the language, then owner 0
        /// with the empty language, and returns null if both miss. For owner 0 or below it instead
        /// returns the first row with the same id in any language or owner, or null. For example,
        /// GetHtml("x","NL",5) with only ("x","",0) stored returns that row.
        /// </summary>
        public Html GetHtml(string aId, string aLanguageId, int aOwnerId = 0)
        {
            if (_data.FindByhtml_idlang_idowner_id(aId, aLanguageId, aOwnerId) == null)
                if (_data.FindByhtml_idlang_idowner_id(aId, "", aOwnerId) == null)
                    if (aOwnerId > 0)
                    {
                        if (_data.FindByhtml_idlang_idowner_id(aId, aLanguageId, 0) == null)
                            if (_data.FindByhtml_idlang_idowner_id(aId, "", 0) == null)
                                return null;
                            else
                                return new Html(ConnectedUser, _data.FindByhtml_idlang_idowner_id(aId, String.Empty, 0));
                        else
                            return new Html(ConnectedUser, _data.FindByhtml_idlang_idowner_id(aId, aLanguageId, 0));

                    }
                    else
                    {
                        // This is a linear scan in table order, so the fill order decides which
                        // language's row is returned.
                        foreach(STHTMLRow row in _data.Rows)
                        {
                            if ((row.html_id??"") == (aId??""))
                                return new Html(ConnectedUser, row);
                        }
                    }     
                else
                    return new Html(ConnectedUser, _data.FindByhtml_idlang_idowner_id(aId, String.Empty, aOwnerId));
            else
                return new Html(ConnectedUser, _data.FindByhtml_idlang_idowner_id(aId, aLanguageId, aOwnerId));
                
            return null;
        }

        /// <summary>
        /// Matches the exact key only, with none of GetHtml's language or owner fallback.
        /// </summary>
        public bool ExistId(string aId, string aLanguageId, int aOwnerId)
        {
            if (_data.FindByhtml_idlang_idowner_id(aId, aLanguageId, aOwnerId) != null)
                return true;

            return false;
        }


        public DataTable GetData()
        {
            return _data;
        }
        public List<Html> GetHtmls()
        {
            var vResult = new List<Html>();
            Html vTemp;

            foreach (STHTMLRow vRow in _data.Rows)
            {
                vTemp = new Html(ConnectedUser, vRow);
                vResult.Add(vTemp);
            }
            return vResult;
        }
        /// <summary>
        /// Works in two passes. The first takes every row whose language equals aLanguageId, with
        /// null treated as empty. The second adds each language-neutral row whose id is not already
        /// present. Given rows (a,NL), (a,'') and (b,''), asking for "NL" returns a from NL and b
        /// from the neutral row. Rows of every owner are included.
        /// </summary>
        public List<Html> GetHtmls(string aLanguageId)
        {
            var vResult = new List<Html>();
            Html vTemp;

            foreach (STHTMLRow vRow in _data.Rows)
            {
                if ((vRow.lang_id ?? "") == (aLanguageId ?? ""))
                {
                    vTemp = new Html(ConnectedUser, vRow);
                    vResult.Add(vTemp);
                }
            }

            foreach (STHTMLRow vRow in _data.Rows)
            {
                if (String.IsNullOrEmpty(vRow.lang_id))
                {
                    var vFound = false;
                    foreach (Html vItem in vResult)
                    {
                        if ((vItem.HtmlId ?? "") == (vRow.html_id ?? ""))
                        {
                            vFound = true;
                            break;
                        }
                    }

                    if (!vFound)
                    {
                        vTemp = new Html(ConnectedUser, vRow);
                        vResult.Add(vTemp);
                    }
                }
            }

            return vResult;
        }
        /// <summary>
        /// The id, language and description start empty, so the row is useful only once the
        /// returned Html sets them. It reaches the database on Update.
        /// </summary>
        public IEntity AddNew()
        {
            var vRow = _data.NewSTHTMLRow();

            vRow.description = String.Empty;
            vRow.html_id = String.Empty;
            vRow.lang_id = String.Empty;

            _data.Rows.Add(vRow);

            return new Html(ConnectedUser, vRow);
        }

        /// <summary>
        /// Only marks the row deleted in the table; the DELETE reaches the database on Update. The
        /// lookup result is not checked, so an unknown key throws a NullReferenceException. The
        /// method returns true in every other case.
        /// </summary>
        public bool Delete(String htmlid, String langId, int ownerId)
        {
            _data.FindByhtml_idlang_idowner_id(htmlid, langId, ownerId).Delete();

            return true;
        }

        public void Update(string aEmployee = "")
        {
            // Capture identities of rows that will actually be written,
            // so we can stamp the change tracking only on real changes.
            var vTouchedKeys = _data.Rows
                .Cast<STHTMLRow>()
                .Where(r => r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified)
                .Select(r => (r.html_id, r.lang_id, r.owner_id))
                .ToList();
            // The keys must be captured before this call, because after the adapter update the row
            // states are accepted and no longer show Added or Modified.
            using var vTa = TableAdapters.HtmlTableAdapter;
            vTa.Update(_data);

            foreach (var vKey in vTouchedKeys)
            {
                var vHtmlId    = vKey.Item1;
                var vLangId    = vKey.Item2;
                var vOwnerId   = vKey.Item3;
                // Each touched row opens its own connection and is stamped with aEmployee. A
                // failing stamp is only logged and does not stop the loop.
                HtmlChanges.Stamp(ConnectedUser, vHtmlId, vLangId, vOwnerId, aEmployee);
            }

            // Reloads so the table holds the database values, then publishes this instance as the
            // user's cached Htmls.
            Refresh();

            ConnectedUser.Htmls = this;
        }
    }
}
