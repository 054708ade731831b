using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo;

/// <summary>An invoice on a canvas: the existing <see cref="InvoiceView"/> inside a
/// <see cref="RecordCanvas"/> — many can be open at once. An invoice already on the canvas
/// is re-selected, not opened twice.</summary>
public partial class InvoicesCanvasView : UserControl
{
    readonly ConnectedUser _user;
    readonly ClientSettings _settings;
    bool _firstShown;

    /// <summary>Relayed from a record view: the requested item is not available yet.</summary>
    public event Action<string> NotAvailable;

    public InvoicesCanvasView(ConnectedUser aUser, ClientSettings aSettings)
    {
        InitializeComponent();
        _user = aUser;
        _settings = aSettings;

        // '+' (and the '+' button) asks for a new invoice — gated by permission; the
        // context menu has one entry per dossier.
        canvas.CanCreate = aUser.CurrentEmployee?.AllowInvoiceUpdate ?? false;
        canvas.NewMenu = BuildDossierMenu();
        // find by invoice number: a valid number opens that invoice (a tab already open is
        // re-selected); anything else is ignored.
        canvas.SearchRequested += text =>
        {
            if (int.TryParse(text, out int number) && number > 0)
                AddInvoice(aInvoiceId: number);
        };
        // open one tab when first shown, if none is open and the user may create one
        Loaded += (s, e) =>
        {
            // Loaded fires again each time the control re-enters the visual tree (e.g. a tab
            // switch back); the flag limits the automatic new invoice to the first showing only.
            if (_firstShown)
                return;

            _firstShown = true;

            // Tabs opened before the first Loaded (an invoice number passed in early) suppress the
            // blank invoice.
            if (canvas.HasTabs || !canvas.CanCreate)
                return;

            AddInvoice();
        };
    }

    /// <summary>Whether at least one invoice is open on the canvas.</summary>
    public bool HasTabs
        => canvas.HasTabs;

    /// <summary>Rebuild the '+' dossier menu from the current user's relations (after a
    /// dossier save or a user switch).</summary>
    public void RefreshDossiers()
        => canvas.NewMenu = BuildDossierMenu();

    /// <summary>One menu entry per active dossier the user has access to — a new invoice
    /// created for the chosen one.</summary>
    ContextMenu BuildDossierMenu()
    {
        ContextMenu lMenu = new();
        try
        {
            System.Windows.Media.ImageSource lIcon = AppIcons.Source("Invoices/invoice32.png");

            foreach (InvoiceRelation lRelation in _user.InvoiceRelations)
            {
                if (!lRelation.Active)
                    continue;
                // A missing current club is passed as id 0.
                if (!lRelation.HasClubAccess(_user.CurrentClub?.Id ?? 0, _user.CurrentEmployee))
                    continue;

                // The copy gives each Click handler its own dossier reference instead of sharing
                // the loop variable.
                InvoiceRelation lDossier = lRelation;
                MenuItem lItem = new()
                {
                    Header = lRelation.Description,
                    Icon = new System.Windows.Controls.Image
                    {
                        Source = lIcon,
                        Width = 16,
                        Height = 16
                    }
                };
                lItem.Click += (s, e) => AddInvoice(aRelation: lDossier);
                lMenu.Items.Add(lItem);
            }
        }
        catch
        {
            // on failure the menu keeps the entries added so far
        }
        return lMenu;
    }

    /// <param name="aInvoiceId">The invoice to open (an already-open invoice is re-selected).</param>
    public void AddInvoice(int aInvoiceId = 0,
                           List<int> aList = null,
                           InvoiceRelation aRelation = null)
    {
        // Only ids above zero can already be open; 0 always means a new invoice, so the lookup is
        // skipped.
        if (aInvoiceId > 0)
        {
            RecordTabItem lExisting = canvas.Find(aInvoiceId);
            if (lExisting != null)
            {
                // A null list leaves the open tab's navigation list as it was, while a fresh view
                // always receives the list passed, even null.
                if (aList != null)
                    ((InvoiceView)lExisting.Record).Vm.SetNavigationList(aList);
                canvas.Select(lExisting);
                return;
            }
        }

        InvoiceView lView = new(_user, _settings);
        if (aInvoiceId > 0)
        {
            // When the load fails, the view is dropped before any handler is attached or a tab
            // opened, so nothing is shown.
            if (!lView.Vm.Load(aInvoiceId))
                return;

            lView.Vm.SetNavigationList(aList);
        }
        else
        {
            // no invoice id: a new invoice for the relation
            lView.Vm.New(aRelation);
        }

        lView.NotAvailable += text => NotAvailable?.Invoke(text);
        // '+' on this invoice = new invoice with its dossier pre-selected
        lView.NewDocument += aDossier => AddInvoice(aRelation: aDossier);
        lView.Deleted += () =>
        {
            // The id is read when the event fires, not when the view is created, so a new invoice
            // saved and then deleted is found under its assigned id.
            RecordTabItem lTab = canvas.Find(lView.Vm.InvoiceId);
            if (lTab != null)
                canvas.Close(lTab);
        };
        canvas.Open(lView);
    }
}
