/*
 * Shows a modal dialog that lists the fixed rosters of the employees in the current roster view,
 * with the templates below them. Run builds and shows the dialog. Fill loads every pattern through
 * the user's pattern factory and rebuilds the card list. It runs when the window is loaded, after
 * the editor reports a save, and after a template deletion. PatternCard and TemplateCard each
 * build one card. Edit, delete and new controls appear only when the view's CanEdit is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
namespace TorveNo
{
    /// <summary>
    /// Fixed rosters: per employee a 1-8 week rota that repeats indefinitely. The schedule is
    /// generated over 26 weeks ahead; a day touched by hand inside the generated range becomes
    /// an exception and stays in force there.
    /// </summary>
    internal sealed class RosterPatternsWindow : RosterDialog
    {
        /// <summary>
        /// Gives access to the current user and the people list, resolves names, and decides
        /// whether editing is allowed.
        /// </summary>
        private readonly EmployeeRosterView _view;
        /// <summary>
        /// Stays null when the view cannot edit, because the button is only created in that case.
        /// </summary>
        private readonly Button _new;
        /// <summary>
        /// Holds the cards; Fill clears it and fills it again on each call.
        /// </summary>
        private readonly StackPanel _list = new StackPanel();

        private RosterPatternsWindow(Window aOwner, EmployeeRosterView aView)
            : base(aOwner, T.Or("lblrosterpatterns", "Vaste roosters"), 640, 700)
        {
            _view = aView;
            if (aView.CanEdit == true) _new = AddPrimary("+ " + T.Or("lblnewrosterpattern", "Nieuw vast rooster"), (s, e) => New());
            AddCancel(T.Or("btnClose", "Sluiten"));
            AddRow(RosterUi.Muted(T.Or("lblrosterpatternsintro", "Per medewerker een rooster van 1 tot 8 weken dat zich automatisch herhaalt."), 12.5), 10);
            TextBlock info = RosterUi.Muted(T.Or("lblrosterpatternsinfo", "Het rooster maakt de shifts 26 weken vooruit aan. Een dag die je in het rooster met de hand wijzigt, wordt een uitzondering; het vaste rooster blijft zoals het is."), 12);
            info.TextWrapping = TextWrapping.Wrap;
            AddRow(RosterUi.Notice(info, "CardGridHeader"), 14);
            AddRow(_list);
            // Loading is deferred to Loaded, so a load failure is reported through Fail once the
            // window exists rather than from the constructor.
            Loaded += (s, e) => Fill();
        }

        public static void Run(Window aOwner, EmployeeRosterView aView)
        {
            // ShowDialog blocks until the dialog is closed.
            new RosterPatternsWindow(aOwner, aView).ShowDialog();
        }

        private void Fill()
        {
            // Clearing first makes each reload replace the cards instead of appending duplicates.
            _list.Children.Clear();
            List<RosterPatternModel> lAll;
            // On failure the error is reported and the method returns, leaving the list empty.
            try { lAll = _view.User.RosterPatternFactory.GetPatterns(0, true, true); }
            catch (Exception ex) { Fail(ex, "vaste roosters"); return; }
            // Patterns for employees outside the view's people are dropped by the filter below.
            HashSet<int> lIds = new HashSet<int>(_view.People.Select(p => p.Id));
            // Sorting by employee name and then start date keeps one employee's successive
            // patterns next to each other.
            List<RosterPatternModel> lPatterns = lAll.Where(p => p.IsTemplate == false && lIds.Contains(p.EmployeeId)).
              OrderBy(p => _view.RosterData_Name(p.EmployeeId)).ThenBy(p => p.StartDate).ToList();
            // Templates are not filtered by employee; all of them are listed by name.
            List<RosterPatternModel> lTemplates = lAll.Where(p => p.IsTemplate == true).OrderBy(p => p.Name).ToList();
            // The empty message covers only employee patterns; templates still get their own
            // section below it.
            if (lPatterns.Count == 0)
            {
                TextBlock none = RosterUi.Muted(T.Or("lblnorosterpatterns", "Nog geen vaste roosters."), 12.5);
                none.Margin = new Thickness(0, 0, 0, 12);
                _list.Children.Add(none);
            }
            foreach (RosterPatternModel lPattern in lPatterns) _list.Children.Add(PatternCard(lPattern));
            // The template section, heading included, is left out when there are no templates.
            if (lTemplates.Count > 0)
            {
                TextBlock header = RosterUi.Label(T.Or("lblrostertemplates", "Sjablonen").ToUpperInvariant(), 11.5, true, "CardGridHeaderText");
                header.Margin = new Thickness(0, 10, 0, 8);
                _list.Children.Add(header);
                foreach (RosterPatternModel lTemplate in lTemplates) _list.Children.Add(TemplateCard(lTemplate));
            }
        }

        internal static string CycleText(RosterPatternModel aPattern)
        {
            // Integer division truncates the average; for example, 4500 cycle minutes over 2 weeks
            // gives 2250 per week. A zero cycle length yields 0 instead of dividing by zero.
            int lAverage = aPattern.CycleWeeks > 0 ? aPattern.CycleMinutes() / aPattern.CycleWeeks : 0;
            // ResolvePlural chooses the text form by week count before the count is put into {0}.
            return ClubUtilities.ResolvePlural(T.Or("lblnweekcycle", "{0}-wekencyclus"), aPattern.CycleWeeks).Replace("{0}", aPattern.CycleWeeks.ToString()) + " · " + T.Or("lblavgperweek", "gem. {0}/week").Replace("{0}", RosterFormat.Hours(lAverage));
        }

        private UIElement PatternCard(RosterPatternModel aPattern)
        {
            // When the employee is not in People, a RosterPerson is built from the id and the
            // view's name lookup, so the avatar and name still render.
            RosterPerson lPerson = _view.People.FirstOrDefault(p => p.Id == aPattern.EmployeeId) ?? new RosterPerson { Id = aPattern.EmployeeId, Name = _view.RosterData_Name(aPattern.EmployeeId) };
            DockPanel lGrid = new DockPanel();
            FrameworkElement lAvatar = RosterUi.Avatar(lPerson, 34);
            lAvatar.Margin = new Thickness(0, 0, 12, 0);
            // The docked children are added before the text stack, because a DockPanel lets its
            // last child fill the remaining space.
            DockPanel.SetDock(lAvatar, Dock.Left);
            lGrid.Children.Add(lAvatar);
            if (_view.CanEdit == true)
            {
                Button lEdit = RosterUi.Tool(T.Or("lblEditCaption", "Bewerken"), (s, e) =>
                {
                    // The list reloads only when the editor returns true; the existing pattern id
                    // is passed so that pattern is edited.
                    if (RosterPatternEditWindow.Run(this, _view, aPattern.EmployeeId, aPattern.Id) == true) Fill();
                });
                lEdit.Margin = new Thickness(8, 0, 0, 0);
                lEdit.VerticalAlignment = VerticalAlignment.Center;
                DockPanel.SetDock(lEdit, Dock.Right);
                lGrid.Children.Add(lEdit);
            }
            StackPanel lStack = new StackPanel();
            TextBlock lName = new TextBlock { FontSize = 13, TextTrimming = TextTrimming.CharacterEllipsis };
            lName.Inlines.Add(new Run(lPerson.Name) { FontWeight = FontWeights.SemiBold });
            lName.Inlines.Add(new Run(" · " + aPattern.Name));
            lStack.Children.Add(lName);
            // A pattern with no end date shows "from" its start date; otherwise it shows a date
            // range. Both use dd/MM/yyyy.
            string lPeriod = aPattern.EndDate.HasValue ? aPattern.StartDate.ToString("dd/MM/yyyy") + " – " + aPattern.EndDate.Value.ToString("dd/MM/yyyy") : T.Or("lblfromx", "vanaf {0}").Replace("{0}", aPattern.StartDate.ToString("dd/MM/yyyy"));
            lStack.Children.Add(RosterUi.Muted(CycleText(aPattern) + " · " + lPeriod, 12));
            TextBlock lStatus = new TextBlock { FontSize = 12 };
            // A null GeneratedUntil means no shifts have been created from this pattern yet.
            Run lGenerated = new Run(aPattern.GeneratedUntil.HasValue ? T.Or("lblplanneduntil", "gepland t.e.m. {0}").Replace("{0}", aPattern.GeneratedUntil.Value.ToString("dd/MM/yyyy")) : T.Or("lblnotgeneratedyet", "nog niet aangemaakt"));
            lGenerated.SetResourceReference(TextElement.ForegroundProperty, "CardGridMuted");
            lStatus.Inlines.Add(lGenerated);
            // The hand-changed day count is shown only when positive, in the leave text colour.
            if (aPattern.ExceptionCount > 0)
            {
                Run lMore = new Run(" · " + ClubUtilities.ResolvePlural(T.Or("lblndayshandchanged", "{0} dagen met de hand gewijzigd"), aPattern.ExceptionCount).Replace("{0}", aPattern.ExceptionCount.ToString()));
                lMore.SetResourceReference(TextElement.ForegroundProperty, "RosterLeaveText");
                lStatus.Inlines.Add(lMore);
            }
            lStack.Children.Add(lStatus);
            lGrid.Children.Add(lStack);
            Border lCard = RosterUi.Card(lGrid);
            lCard.Margin = new Thickness(0, 0, 0, 10);
            return lCard;
        }

        private UIElement TemplateCard(RosterPatternModel aTemplate)
        {
            DockPanel lGrid = new DockPanel();
            FrameworkElement lIcon = RecordMenu.Icon("Copy");
            lIcon.Margin = new Thickness(0, 0, 12, 0);
            lIcon.VerticalAlignment = VerticalAlignment.Center;
            DockPanel.SetDock(lIcon, Dock.Left);
            lGrid.Children.Add(lIcon);
            if (_view.CanEdit == true)
            {
                Button lDelete = RosterUi.Trash((s, e) =>
                {
                    // The confirmation defaults to No; answering No returns without deleting or
                    // reloading.
                    if (MessageDialog.AskDefaultNo(this, T.Or("msgdeletetemplate", "Sjabloon \"{0}\" verwijderen?").Replace("{0}", aTemplate.Name)) == false) return;
                    // A failed delete is reported, but Fill still runs afterwards, so the list
                    // reflects the factory's current state.
                    try { _view.User.RosterPatternFactory.Delete(aTemplate.Id, DateTime.Today); }
                    catch (Exception ex) { Fail(ex, "sjabloon verwijderen"); }
                    Fill();
                });
                DockPanel.SetDock(lDelete, Dock.Right);
                lGrid.Children.Add(lDelete);
            }
            StackPanel lStack = new StackPanel();
            lStack.Children.Add(RosterUi.Label(aTemplate.Name, 13, true, "CardGridText"));
            lStack.Children.Add(RosterUi.Muted(CycleText(aTemplate), 12));
            lGrid.Children.Add(lStack);
            Border lCard = RosterUi.Card(lGrid);
            // The card's own border is removed and replaced by a dashed, rounded rectangle drawn
            // over it.
            lCard.BorderThickness = new Thickness(0);
            // IsHitTestVisible false lets clicks pass through the overlay to the delete button
            // underneath.
            System.Windows.Shapes.Rectangle lBorder = new System.Windows.Shapes.Rectangle { RadiusX = 8, RadiusY = 8, StrokeDashArray = new DoubleCollection { 4, 3 }, StrokeThickness = 1, IsHitTestVisible = false };
            lBorder.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, "CardToolBorder");
            // Both children share the Grid's single cell, so the rectangle takes the card's size
            // and is drawn on top of it.
            return new Grid { Margin = new Thickness(0, 0, 0, 10), Children = { lCard, lBorder } };
        }

        /// <summary>
        /// Pick the employee first, then the editor opens blank.
        /// </summary>
        private void New()
        {
            // The employee menu opens directly below the new button.
            ContextMenu lMenu = new ContextMenu { PlacementTarget = _new, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            foreach (RosterPerson lPerson in _view.People)
            {
                MenuItem lItem = new MenuItem { Header = lPerson.Name };
                int lId = lPerson.Id;
                lItem.Click += (s, e) =>
                {
                    // Pattern id 0 is passed together with the chosen employee, and the list
                    // reloads only if the editor returns true.
                    if (RosterPatternEditWindow.Run(this, _view, lId, 0) == true) Fill();
                };
                lMenu.Items.Add(lItem);
            }
            // With no people in the view, the menu is never opened and the click does nothing.
            lMenu.IsOpen = lMenu.Items.Count > 0;
        }
    }
}
