#nullable disable

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
	/// <summary>
	/// De popuptekst (D47687) of het belscript (D47701) van een stap, met hetzelfde uiterlijk als de instellingenschermen:
	/// een commandbalk met <c>Opslaan en sluiten</c>, <c>Annuleren</c>, <c>Links</c> en een vertaalknop.
	/// Slaat niet zelf op — houdt de tekst vast in <see cref="ScriptText"/>;
	/// <see cref="Saved"/> is waar na <c>Opslaan en sluiten</c>. Via <c>Links</c> kan een plaatshouder in de tekst
	/// worden ingevoegd. De vertaalknop opent het vertaalvenster voor de stap.
	/// </summary>
	internal sealed class SalesCallScriptWindow : ConfigWindow
	{
		/// <summary>
		/// These tokens are inserted exactly as shown; the code that replaces them in the text
		/// matches these spellings.
		/// </summary>
		private static readonly string[] Placeholders = { "[GREETING]", "[SALUTATION]", "[SALEFIRSTNAME]", "[SALELASTNAME]", "[EMPLOYEENAME]", "[CLUBNAME]", "[PROSPECTSOURCE]" };

		private readonly TextBox _text = new();
		private readonly BusinessObject _step;
		private readonly ConnectedUser _user;
		private readonly string _type;
		private Button _links;

		public bool Saved { get; private set; }
		public string ScriptText => _text.Text;

		/// <summary>
		/// <paramref name="aStep"/> en <paramref name="aType"/> bepalen welke vertaling de vertaalknop opent; zonder stap is vertalen niet mogelijk.
		/// </summary>
		public SalesCallScriptWindow(Window aOwner, ConnectedUser aUser, string aText, string aTitle, BusinessObject aStep, string aType)
		{
			_step = aStep;
			_user = aUser;
			// A null type becomes empty, so it matches neither text kind in Translations_Click and
			// the translation button does nothing.
			_type = aType ?? string.Empty;
			Title = aTitle ?? string.Empty;
			Width = 760;
			Height = 560;
			MinWidth = 560;
			MinHeight = 400;
			Owner = aOwner;
			if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
			try { Icon = AppIcons.Source("MultiActivities/Language2.png"); } catch { /* icoon niet gevonden */ }

			ContentScrolls = false; // de tekstruimte scrollt zelf (D45567)
			_text.Text = aText ?? string.Empty;
			CommandBar = BuildCommandBar();
			Content = Build();

			// Any text change, including an inserted placeholder, marks the record dirty for the
			// close handling.
			_text.TextChanged += (_, _) => RecordState = ConfigRecordState.Dirty;
			// Caret at the end, e.g. text of 120 characters gives index 120, so typing continues
			// after the existing text.
			Loaded += (_, _) => { _text.Focus(); _text.CaretIndex = _text.Text.Length; };
			SaveRequested += SaveAndClose;
			SaveBeforeClose = SaveAndClose;
			PreviewKeyDown += (_, e) => { if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); } };
		}

		// Opslaan en sluiten (altijd actief); Annuleren; Links; Vertalingen (gedempt zonder stap).
		private UIElement BuildCommandBar()
		{
			var lBar = new StackPanel { Orientation = Orientation.Horizontal };
			Button lSave = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
			// Unlike the list screen this save is always enabled, because nothing is written here;
			// the caller reads ScriptText when Saved is true.
			lSave.IsEnabled = true;
			lSave.Click += (_, _) => SaveAndClose();
			lBar.Children.Add(lSave);
			Button lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
			lCancel.Click += (_, _) => Close();
			lBar.Children.Add(lCancel);
			lBar.Children.Add(ConfigCode.Sep());
			// gewone knop met een dropdownteken rechts (D46196)
			var lLinkLbl = new StackPanel { Orientation = Orientation.Horizontal };
			lLinkLbl.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Link2, Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center });
			lLinkLbl.Children.Add(new TextBlock { Text = T.Or("btnLinks", "Links"), VerticalAlignment = VerticalAlignment.Center });
			lLinkLbl.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide { Kind = MahApps.Metro.IconPacks.PackIconLucideKind.ChevronDown, Width = 12, Height = 12, Margin = new Thickness(6, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });
			_links = ConfigCode.TextButton(null);
			_links.Content = lLinkLbl;
			_links.Click += Links_Click;
			lBar.Children.Add(_links);
			Button lTrans = ConfigCode.IconButton(MahApps.Metro.IconPacks.PackIconLucideKind.Languages, T.Or("lbltranslations", "Vertalingen"));
			// Without a step there is no id to attach a translation to.
			lTrans.IsEnabled = _step != null; // gedempt zonder stap
			lTrans.Click += (_, _) => Translations_Click();
			lBar.Children.Add(lTrans);
			return lBar;
		}

		// Een grote tekstruimte over de hele breedte en hoogte (D45567).
		private UIElement Build()
		{
			_text.SetResourceReference(FrameworkElement.StyleProperty, "ConfigArea");
			_text.AcceptsReturn = true;
			_text.AcceptsTab = false;
			_text.TextWrapping = TextWrapping.Wrap;
			_text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			_text.VerticalAlignment = VerticalAlignment.Stretch; // tot onderaan (D46204)
			_text.Padding = new Thickness(8, 6, 8, 6);
			return _text;
		}

		private void SaveAndClose()
		{
			Saved = true;
			CloseSaved();
		}

		// Opent het vertaalvenster van de stap; het vertaaltype volgt uit het soort stap en het soort tekst.
		private void Translations_Click()
		{
			TranslationType lType;
			// Only three combinations have a translation: Step with CALLSCRIPT, Step with
			// POPUPTEXT and StepResult with POPUPTEXT.
			if (_step is Step && _type == "CALLSCRIPT") lType = TranslationType.SaleCallScript;
			else if (_step is Step && _type == "POPUPTEXT") lType = TranslationType.SalePopupText;
			else if (_step is StepResult && _type == "POPUPTEXT") lType = TranslationType.SaleResultPopupText;
			else return; // andere combinaties hebben geen vertaling
			// The step is cast to IEntity for its Id, and the current, possibly unsaved text is
			// passed along.
			TranslationWindow.ShowFor(this, _user, ((IEntity)_step).Id, lType, _text.Text);
		}

		// Toont de plaatshouders in een menu onder de knop.
		private void Links_Click(object sender, RoutedEventArgs e)
		{
			var lMenu = new ContextMenu { PlacementTarget = _links, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
			foreach (string lPlaceholder in Placeholders)
			{
				var lItem = new MenuItem { Header = lPlaceholder };
				lItem.Click += (_, _) => InsertPlaceholder(lPlaceholder);
				lMenu.Items.Add(lItem);
			}
			lMenu.IsOpen = true;
		}

		// Plaatst de plaatshouder waar de cursor staat en zet de focus terug op de tekstruimte.
		private void InsertPlaceholder(string aPlaceholder)
		{
			int lCaret = _text.CaretIndex;
			// The token goes in at the caret, not over a selection; e.g. caret 5 in "Hallo wereld"
			// with "[CLUBNAME]" gives "Hallo[CLUBNAME] wereld".
			_text.Text = _text.Text.Substring(0, lCaret) + aPlaceholder + _text.Text.Substring(lCaret);
			// The caret moves past the inserted token, so 5 plus a length of 10 gives 15.
			_text.CaretIndex = lCaret + aPlaceholder.Length;
			_text.Focus();
		}
	}
}
