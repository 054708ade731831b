using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>Leads module: each opened lead is its own tab.</summary>
    public partial class LeadsCanvasView : UserControl
    {
        /// <summary>Forwarded from a lead view when a feature is not available.</summary>
        public event Action<string> NotAvailable;
        /// <summary>Forwarded from a lead view when its counts changed.</summary>
        public event Action CountChanged;

        private readonly ConnectedUser _user;
        private readonly Drabezo.TorveNo.Logon.ClientSettings _settings;

        public LeadsCanvasView(ConnectedUser aUser, Drabezo.TorveNo.Logon.ClientSettings aSettings)
        {
            InitializeComponent();
            _user = aUser;
            _settings = aSettings;
            // Only an employee with sales-update rights may create leads; a missing current
            // employee counts as no rights.
            canvas.CanCreate = aUser.CurrentEmployee?.AllowSalesUpdate == true;
            canvas.NewRequested += () => AddSale();
            canvas.SearchRequested += Search;
            canvas.Suggest = Suggest;
            // Only a positive int key opens a lead, so a suggestion with any other key is ignored.
            canvas.SuggestionPicked += key => { if (key is int k && k > 0) AddSale(k); };
        }

        /// <summary>Name-or-email suggestions for the toolbar box.</summary>
        private IList<RecordSuggestion> Suggest(string text)
        {
            try
            {
                var filters = new List<FilterKeyValueOperator>
                {
                    new FilterKeyValueOperator("NAMEOREMAIL", "%" + text + "%", FilterOperatorType.Like)
                };
                // Only the first 15 matching rows become suggestions; a null name part counts as
                // empty.
                return _user.SaleSaleFactory.GetDataByQuery(filters).Rows.Cast<Drabezo.TorveNo.DataLayer.DLSales.STSALERow>().Take(15).Select(r =>
                {
                    string full = ((r.IsfirstnameNull() ? "" : r.firstname) + " " + (r.IslastnameNull() ? "" : r.lastname)).Trim();
                    string email = r.Isemail_addressNull() ? "" : r.email_address.Trim();
                    // The display text falls back to the e-mail when both name parts are empty,
                    // e.g. no first or last name gives the trimmed address.
                    return new RecordSuggestion { Key = r.sale_id, Text = full.Length > 0 ? full : email, Detail = "#" + r.sale_id };
                }).ToList();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("leads zoeken: " + ex.Message, "Sales");
                // A failed query yields null rather than an empty list, so callers must
                // null-check.
                return null;
            }
        }

        /// <summary>Searches by lead id or by name/email and opens the first hit.</summary>
        private void Search(string aText)
        {
            string text = (aText ?? "").Trim();
            if (text.Length == 0) return;
            // A number opens that lead id directly.
            if (int.TryParse(text, out int number) && number > 0) { AddSale(number); return; }
            // With no suggestions or a failed query the key is null, which falls through to the
            // not-found warning.
            object key = Suggest(text)?.FirstOrDefault()?.Key;
            if (key is int id) AddSale(id);
            else MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNotFound", text));
        }

        /// <summary>Are any lead tabs open?</summary>
        public bool HasTabs { get { return canvas.HasTabs; } }

        // A lead is a tab; re-opening an open lead just switches to its tab.
        public void AddSale(int aSaleId = 0, List<int> aList = null)
        {
            // An id of 0 means a new lead, so looking it up checks for an open blank lead tab as
            // well.
            RecordTabItem existing = canvas.Find(aSaleId);
            if (existing != null)
            {
                // The navigation list is replaced only when a real lead is re-opened with a new
                // list; otherwise the tab keeps its old one.
                if (aSaleId > 0 && aList != null)
                    ((LeadView)existing.Record).Vm.SetNavigationList(aList);
                ((LeadView)existing.Record).Vm.ApplyCurrentEmployeeDefault();
                canvas.Select(existing);
                return;
            }
            LeadView lView = new LeadView(_user, _settings);
            if (aSaleId > 0)
            {
                // If the lead cannot be loaded, no tab is opened and no handlers are attached.
                if (!lView.Vm.Load(aSaleId)) return;
                lView.Vm.SetNavigationList(aList);
            }
            else lView.Vm.New();
            // Handlers are wired only for newly created views; re-selecting an existing tab adds
            // none, so events are not doubled.
            lView.Vm.CountChanged += () => CountChanged?.Invoke();
            lView.NotAvailable += text => NotAvailable?.Invoke(text);
            lView.OpenLead += (id, list) => AddSale(id, list);
            // A referral saved in one lead refreshes the referral cardboxes of all open lead tabs.
            lView.ReferralsChanged += () =>
            {
                // The saving view is skipped because it already shows its own referral.
                foreach (RecordTabItem tab in canvas.Tabs)
                    if (tab.Record is LeadView open && !ReferenceEquals(open, lView))
                        open.Vm.ReferralAdded();
            };
            // The tab is opened only after all handlers are attached, so events raised once it is
            // shown are not missed.
            canvas.Open(lView);
        }

    }
}
