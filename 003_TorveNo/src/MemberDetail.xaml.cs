/*
 * Backs a command-palette style search popup. Filter matches typed text against screens from
 * ScreenSource and against a member quick-pick list that is loaded once in the background. With no
 * text it lists recently opened members from RecentMembers instead. When nothing matches locally,
 * a debounce timer starts a server search, and its result is dropped if _generation has moved on
 * in the meantime. Present rebuilds every row in a fixed order (screens, then members, then the
 * "search members" action row), and mouse, arrow keys and Enter all go through Select and Activate
 * to raise one of the three events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
	/// <summary>
	/// De overkoepelende zoekbalk - Command Palette stijl. Zoekt schermen en de leden-snelkeuze,
	/// vindt daar niets dan zoekt het leden op de server, en biedt een rij "Leden zoeken" voor de
	/// uitgebreide zoekopdracht.
	/// </summary>
	internal sealed class GlobalSearchPanel : Border
	{
		// ===== Resultaat =====================================================

		private const int MaxResults = 50;
		/// <summary>
		/// A query needs at least this many characters before a server search is scheduled; shorter
		/// queries with no local hits simply show no member rows.
		/// </summary>
		private const int RemoteMinLength = 3;

		private readonly ConnectedUser _user;
		private readonly StackPanel _rows = new StackPanel();
		private readonly ScrollViewer _scroll;
		/// <summary>
		/// Every selectable row in display order: screens take the first _screens.Count indexes,
		/// then one row per entry in _hits, then the action row if there is one. _selected, the
		/// closures made in AddPickable, and HitIndexOf all rely on this order.
		/// </summary>
		private readonly List<Border> _pickable = new List<Border>();
		private List<(int Id, string Text)> _members; // snelkeuze - null tot ze geladen is.
		private List<NavNodeVm> _screens = new List<NavNodeVm>();
		/// <summary>
		/// Debounce: each Filter call stops the timer and may restart it, so the server search runs
		/// only 350 ms after the last keystroke that left no local hits.
		/// </summary>
		private readonly DispatcherTimer _remoteTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(350) };
		private bool _loadingMembers;
		private bool _showingRecents;
		private bool _hasAdvancedRow;
		/// <summary>
		/// Bumped by every Filter call. RemoteTimer_Tick reads it before awaiting and discards its
		/// server result if the value has changed since.
		/// </summary>
		private int _generation;
		private string _query = string.Empty;
		/// <summary>
		/// Index into _pickable, or -1 when there is nothing to select.
		/// </summary>
		private int _selected = -1;

		/// <summary>
		/// The member rows currently shown, coming from local matches, recent members or the
		/// server; Detail is the smaller second line of the row.
		/// </summary>
		private readonly List<(int Id, string Name, string Detail)> _hits = new List<(int Id, string Name, string Detail)>();

		/// <summary>Lid geselecteerd.</summary>
		public event Action<int> MemberPicked;

		/// <summary>"Leden zoeken" geselecteerd: de uitgebreide zoekopdracht met de huidige tekst
		/// als startpunt.</summary>
		public event Action<string> AdvancedSearch;

		/// <summary>Een scherm werd gekozen uit de overkoepelende zoekbalk.</summary>
		public event Action<NavNodeVm> ScreenPicked;

		/// <summary>De screen-zoekactie; null betekent geen schermenrij.</summary>
		public System.Func<string, List<NavNodeVm>> ScreenSource { get; set; }

		/// <summary>
		/// The panel is a rounded Border whose only child is a scroll viewer around _rows. Brushes
		/// are set as resource references so they follow the application's theme resources.
		/// </summary>
		public GlobalSearchPanel(ConnectedUser aUser)
		{
			_user = aUser;

			Width = 460;
			CornerRadius = new CornerRadius(12);
			BorderThickness = new Thickness(1);
			Padding = new Thickness(6, 4, 6, 8);
			Margin = new Thickness(12, 0, 12, 14);
			SetResourceReference(BackgroundProperty, "Surface");
			SetResourceReference(BorderBrushProperty, "Border");
			Effect = new System.Windows.Media.Effects.DropShadowEffect
			{
				BlurRadius = 18, ShadowDepth = 3, Opacity = 0.18, Color = Colors.Black
			};

			_scroll = new ScrollViewer
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
				MaxHeight = 480,
				Content = _rows,
				Focusable = false
			};

			Child = _scroll;
			_remoteTimer.Tick += RemoteTimer_Tick;
		}

		/// <summary>Laadt de leden-snelkeuze eenmalig op de achtergrond.</summary>
		private async void EnsureMembers()
		{
			// Prevents a second load while one is still awaiting. After Reset sets the list back
			// to null, the next Filter loads it again.
			if (_members != null || _loadingMembers) { return; }

			_loadingMembers = true;
			// Without a current club the id falls back to 0.
			int lClub = _user.CurrentClub ?.Id ?? 0;
			try
			{
				// The query runs on the thread pool. Because this async void method starts on the
				// UI thread, the assignment after the await runs back on that thread. Rows without
				// a full name are skipped.
				_members = await System.Threading.Tasks.Task.Run(() =>
					new CheckInDesk(_user)
						.MemberQuickPick(lClub)
						.Rows
						.Cast<STMEMBERQUICKPICKRow>()
						.Where(r => !r.IsfullnameNull())
						.Select(r => (r.member_id, r.fullname))
						.ToList());
			}
			catch (Exception lEx)
			{
				// Best-effort: zonder snelkeuze blijft het zoeken werken - geen blokkerende fout, wel loggen.
				DebugLog.Warn("zoeken: snelkeuze leden: " + lEx.Message, "Search");
				// An empty list rather than null, so the load is not retried on every keystroke;
				// only Reset allows a new attempt.
				_members = new List<(int, string)>();
			}
			finally { _loadingMembers = false; }

			// A Filter that ran before the list arrived matched against nothing, so it is rerun
			// with the current text. The rerun also bumps _generation, which cancels any server
			// search planned in the meantime.
			if (_query.Length > 0) { Filter(_query); }
		}

		public void Filter(string aQuery)
		{
			// EnsureMembers returns at its first await, so the first Filter finds _members still
			// null and matches against an empty list until the load completes.
			EnsureMembers();

			// Trimming turns a query of only spaces into an empty one, which shows the recent
			// members.
			_query = (aQuery ?? string.Empty).Trim();
			// Geen tekst: niet leeg, maar de laatst gekozen ledenprofielen.
			_showingRecents = _query.Length == 0;
			// Een reeds geplande zoekactie is vanaf nu achterhaald
			_generation++;
			_remoteTimer.Stop();

			_hits.Clear();
			// Screens are searched only when there is text and a ScreenSource; a null result is
			// treated as no screens.
			_screens = _query.Length > 0 && ScreenSource != null
				? ScreenSource(_query) ?? new List<NavNodeVm>()
				: new List<NavNodeVm>();
			// An all-digit query such as "12" matches member IDs that start with it (12, 120,
			// 1234) instead of names; it also suppresses the action row in Present.
			bool lNumeric = _query.Length > 0 && _query.All(char.IsDigit);

			if (_query.Length > 0)
			{
				CompareInfo lCompare = CultureInfo.InvariantCulture.CompareInfo;
				// Name matching ignores case and accents, so "jose" finds "José" and "ANNA" finds
				// "anna".
				foreach ((int id, string name) in _members ?? new List<(int, string)>())
				{
					// Cijfers: begin van het ID; anders de naam, zonder op hoofdletters of accenten te letten.
					bool lHit = lNumeric
						? id.ToString(CultureInfo.InvariantCulture).StartsWith(_query, StringComparison.Ordinal)
						: lCompare.IndexOf(name ?? string.Empty, _query, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0;
					if (lHit)
					{
						_hits.Add((id, name, $"ID {id}"));
						// Stops at 50 hits, kept in the order of the quick-pick list.
						if (_hits.Count >= MaxResults) { break; }
					}
				}
			}
			else
			{
				// Recent members are not capped here; RecentMembers itself keeps at most ten.
				foreach ((int id, string name) in RecentMembers.All())
				{
					_hits.Add((id, name, $"ID {id}"));
				}
			}

			Present(lNumeric);

			// Lokaal niets gevonden: na een korte pauze op de server zoeken.
			if (_hits.Count == 0 && _query.Length >= RemoteMinLength)
			{
				// For example, "ab" never reaches the server, while "smit" or "123" with no local
				// hit does after the debounce delay.
				_remoteTimer.Start();
			}
		}

		/// <summary>Zoekt leden op de server; is er intussen verder getypt, dan telt het resultaat niet.</summary>
		private async void RemoteTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first so each scheduled search fires only once.
			_remoteTimer.Stop();
			// Query and generation are copied before the await, because further typing changes the
			// fields while the server call runs.
			string lQuery = _query;
			int lGeneration = _generation;

			List<(int Id, string Name, string Detail)> lFound;
			try
			{
				// The server is asked for MaxResults / 2 = 25 members. A blank name falls back to
				// "ID n", and the detail line adds the e-mail after a middle dot when there is
				// one.
				lFound = await System.Threading.Tasks.Task.Run(() => _user.MemberFactory
					.Search(lQuery, 0, MaxResults / 2, false)
					.Select(m => (m.Id, string.IsNullOrWhiteSpace(m.FullName) ? $"ID {m.Id}" : m.FullName,
						$"ID {m.Id}" + (string.IsNullOrWhiteSpace(m.Email) ? string.Empty : " · " + m.Email)))
					.ToList());
			}
			catch (Exception lEx)
			{
				// Best-effort: de rij "Leden zoeken" (ActionRow) blijft het vangnet.
				DebugLog.Warn("zoeken: leden: " + lEx.Message, "Search");
				// On failure the rows already shown stay as they are, including the action row.
				return;
			}

			if (lGeneration != _generation) { return; } // intussen is er meer getypt

			_hits.Clear();
			// Only the member rows are replaced; the screens found by the last Filter are kept and
			// shown above them.
			_hits.AddRange(lFound.Take(MaxResults));
			// The numeric flag is recomputed from the captured query so the action-row rule
			// matches the one used by Filter.
			Present(lQuery.All(char.IsDigit));
		}

		private void Present(bool aNumeric)
		{
			// A full rebuild: the old rows, and the click handlers holding their old indexes, are
			// discarded together.
			_rows.Children.Clear();
			_pickable.Clear();

			if (_screens.Count > 0)
			{
				_rows.Children.Add(Section(T.Or("lblScreens", "Schermen")));
				foreach (NavNodeVm lNode in _screens)
				{
					AddPickable(ScreenRow(lNode));
				}
			}

			if (_hits.Count > 0)
			{
				_rows.Children.Add(Section(_showingRecents
					? T.Or("lblRecent", "Recent")
					: T.Or("LBLMEMBERS", "Leden")));
			}

			for (int i = 0; i < _hits.Count; i++)
			{
				AddPickable(HitRow(i));
			}

			// For example, "smit" gets a "search members" row but "123" does not.
			_hasAdvancedRow = _query.Length > 0 && !aNumeric;
			if (_hasAdvancedRow)
			{
				AddPickable(ActionRow());
			}

			// The panel collapses when nothing is selectable, for example an empty query with no
			// recent members. Otherwise the first row is selected so Enter picks it.
			Visibility = _pickable.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
			Select(_pickable.Count > 0 ? 0 : -1);
		}

		private TextBlock Section(string aText)
		{
			TextBlock lBlock = new TextBlock
			{
				Text = aText.ToUpperInvariant(),
				FontSize = 11,
				FontWeight = FontWeights.Bold,
				Margin = new Thickness(12, 8, 12, 4)
			};
			lBlock.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
			return lBlock;
		}

		private void AddPickable(Border aRow)
		{
			// The index is captured when the row is added, which equals its position in _pickable
			// because rows are added in display order.
			int lIndex = _pickable.Count;
			aRow.MouseEnter += (_, __) => Select(lIndex);
			aRow.MouseLeftButtonUp += (_, e) =>
			{
				// Marks the click handled before the row is activated.
				e.Handled = true;
				Activate(lIndex);
			};
			_pickable.Add(aRow);
			_rows.Children.Add(aRow);
		}

		/// <summary>Rijindex -> index in _hits; -1 als dat geen lidrij is (scherm of "Leden zoeken").</summary>
		private int HitIndexOf(int aPickable)
		{
			// Example with 2 screens and 3 hits: pickable 0–1 give negative values, so -1; 2–4 map
			// to hits 0–2; 5 is the action row, where 3 ≥ Count gives -1.
			int lIndex = aPickable - _screens.Count;
			return lIndex < 0 || lIndex >= _hits.Count ? -1 : lIndex;
		}

		private static Border RowShell(UIElement aContent)
		{
			return new Border
			{
				CornerRadius = new CornerRadius(8),
				Padding = new Thickness(8, 6, 8, 6),
				Margin = new Thickness(0, 1, 0, 1),
				Cursor = Cursors.Hand,
				Child = aContent,
				Background = Brushes.Transparent
			};
		}

		// Een scherm: de glyph in een vierkant, met titel en pad.
		private static Border ScreenRow(NavNodeVm aNode)
		{
			// The 46-pixel first column holds the 34-pixel glyph box and leaves a gap before the
			// text.
			Grid lGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(46) },
					new ColumnDefinition()
				}
			};

			Border lBox = new Border
			{
				Width = 34,
				Height = 34,
				CornerRadius = new CornerRadius(8),
				HorizontalAlignment = HorizontalAlignment.Left
			};
			lBox.SetResourceReference(Border.BackgroundProperty, "Surface2");
			PackIconLucide lIcon = new PackIconLucide
			{
				Kind = aNode.Glyph,
				Width = 16,
				Height = 16,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			lIcon.SetResourceReference(Control.ForegroundProperty, "Text2");
			lBox.Child = lIcon;
			lGrid.Children.Add(lBox);

			StackPanel lStack = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
			TextBlock lTitle = new TextBlock
			{
				Text = aNode.Text,
				FontSize = 13,
				FontWeight = FontWeights.SemiBold,
				TextTrimming = TextTrimming.CharacterEllipsis
			};
			lTitle.SetResourceReference(TextBlock.ForegroundProperty, "Text");
			lStack.Children.Add(lTitle);

			// The path line is added only when the node has a path.
			if (!string.IsNullOrEmpty(aNode.Path))
			{
				TextBlock lPath = new TextBlock
				{
					Text = aNode.Path,
					FontSize = 11.5,
					TextTrimming = TextTrimming.CharacterEllipsis,
					Margin = new Thickness(0, 1, 0, 0)
				};
				lPath.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
				lStack.Children.Add(lPath);
			}

			Grid.SetColumn(lStack, 1);
			lGrid.Children.Add(lStack);
			return RowShell(lGrid);
		}

		private Border HitRow(int aIndex)
		{
			(int id, string name, string detail) = _hits[aIndex];
			Grid lGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(46) },
					new ColumnDefinition(),
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};

			Grid lAvatar = new Grid { Width = 34, Height = 34, HorizontalAlignment = HorizontalAlignment.Left };
			Ellipse lEllipse = new Ellipse { StrokeThickness = 1 };
			lEllipse.SetResourceReference(Shape.FillProperty, "Surface2");
			lEllipse.SetResourceReference(Shape.StrokeProperty, "Border");
			lAvatar.Children.Add(lEllipse);
			TextBlock lInit = new TextBlock
			{
				Text = Initials(name),
				FontSize = 12,
				FontWeight = FontWeights.Bold,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			lInit.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
			lAvatar.Children.Add(lInit);
			lGrid.Children.Add(lAvatar);
			StackPanel lText = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
			TextBlock lTitle = new TextBlock
			{
				Text = name,
				FontSize = 13,
				FontWeight = FontWeights.SemiBold,
				TextTrimming = TextTrimming.CharacterEllipsis
			};
			lTitle.SetResourceReference(TextBlock.ForegroundProperty, "Text");
			lText.Children.Add(lTitle);

			TextBlock lDetail = new TextBlock
			{
				Text = detail,
				FontSize = 11.5,
				TextTrimming = TextTrimming.CharacterEllipsis,
				Margin = new Thickness(0, 1, 0, 0)
			};
			lDetail.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
			lText.Children.Add(lDetail);

			Grid.SetColumn(lText, 1);
			lGrid.Children.Add(lText);

			StackPanel lRight = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
			// This arrow, tagged "open", starts hidden; Select finds it by the tag and shows it
			// only on the selected row. Hidden, unlike Collapsed, keeps its space so the row
			// layout does not shift.
			PackIconLucide lEnter = new PackIconLucide
			{
				Kind = PackIconLucideKind.ArrowRight,
				Width = 14,
				Height = 14,
				Margin = new Thickness(6, 0, 4, 0),
				VerticalAlignment = VerticalAlignment.Center,
				Visibility = Visibility.Hidden,
				Tag = "open"
			};
			lEnter.SetResourceReference(Control.ForegroundProperty, "Text3");
			lRight.Children.Add(lEnter);

			// Only recent-member rows get a remove button; aIndex here is the index into _hits.
			if (_showingRecents)
			{
				Button lRemove = new Button
				{
					Margin = new Thickness(2, 0, 0, 0),
					ToolTip = T.Or("btnRemove", "Verwijderen")
				};
				lRemove.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldIconButton");
				PackIconLucide lRemoveIcon = new PackIconLucide { Kind = PackIconLucideKind.X, Width = 12, Height = 12 };
				lRemoveIcon.SetResourceReference(Control.ForegroundProperty, "Text3");
				lRemove.Content = lRemoveIcon;
				lRemove.Click += (_, e) =>
				{
					e.Handled = true;
					RemoveRecentAt(aIndex);
				};
				lRight.Children.Add(lRemove);
			}

			Grid.SetColumn(lRight, 2);
			lGrid.Children.Add(lRight);
			return RowShell(lGrid);
		}

		private Border ActionRow()
		{
			StackPanel lStack = new StackPanel { Orientation = Orientation.Horizontal, Height = 34 };
			PackIconLucide lIcon = new PackIconLucide
			{
				Kind = PackIconLucideKind.Search,
				Width = 15,
				Height = 15,
				Margin = new Thickness(10, 0, 20, 0),
				VerticalAlignment = VerticalAlignment.Center
			};
			lIcon.SetResourceReference(Control.ForegroundProperty, "Accent");
			TextBlock lText = new TextBlock
			{
				Text = T.Or("LBLSEARCHMEMBERS", "Leden zoeken") + ": \"" + _query + "\"",
				FontSize = 13,
				FontWeight = FontWeights.SemiBold,
				VerticalAlignment = VerticalAlignment.Center,
				TextTrimming = TextTrimming.CharacterEllipsis
			};
			lText.SetResourceReference(TextBlock.ForegroundProperty, "Accent");
			lStack.Children.Add(lIcon);
			lStack.Children.Add(lText);
			return RowShell(lStack);
		}

		private static string Initials(string aName)
		{
			// Examples: "Anna de Vries" gives "AV", "Anna" gives "A", and a blank name gives "?".
			// Names are split on spaces only.
			if (string.IsNullOrWhiteSpace(aName)) { return "?"; }
			string[] lParts = aName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return lParts.Length == 1
				? char.ToUpperInvariant(lParts[0][0]).ToString()
				: char.ToUpperInvariant(lParts[0][0]) + char.ToUpperInvariant(lParts[lParts.Length - 1][0]).ToString();
		}

		// ===== Toetsenbord ==================================================

		private void Select(int aIndex)
		{
			// An index of -1 clears every highlight.
			_selected = aIndex;
			for (int i = 0; i < _pickable.Count; i++)
			{
				Border lRow = _pickable[i];
				if (i == aIndex)
				{
					lRow.SetResourceReference(Border.BackgroundProperty, "AccentSoft");
				}
				else
				{
					lRow.Background = Brushes.Transparent;
				}

				// Screen rows and member rows have a Grid child; the action row holds a StackPanel
				// and is skipped.
				if (lRow.Child is Grid lGrid)
				{
					foreach (PackIconLucide lArrow in lGrid.Children.OfType<StackPanel>().SelectMany(x => x.Children.OfType<PackIconLucide>()).Where(x => "open".Equals(x.Tag)))
					{
						lArrow.Visibility = i == aIndex ? Visibility.Visible : Visibility.Hidden;
					}
				}
				if (i == aIndex)
				{
					// Scrolls the surrounding ScrollViewer so the row selected by the keyboard
					// stays visible.
					lRow.BringIntoView();
				}
			}
		}

		/// <summary>Pijltjes, Enter en Delete; true als de toets verwerkt is.</summary>
		public bool HandleKey(Key aKey)
		{
			int lCount = _pickable.Count;
			switch (aKey)
			{
				case Key.Down:
					// Down stops at the last row; with nothing selected (-1) it goes to row 0. Up
					// stops at row 0, and from -1 also lands on 0.
					if (lCount > 0) { Select(Math.Min(lCount - 1, _selected + 1)); }
					return true;
				case Key.Up:
					if (lCount > 0) { Select(Math.Max(0, _selected - 1)); }
					return true;
				case Key.Return:
					// Enter with nothing selected activates the first row. It returns false when
					// the list is empty, so the caller can handle the key itself.
					if (lCount > 0) { Activate(_selected >= 0 ? _selected : 0); }
					return lCount > 0;
				// Delete: alleen bij de recente leden.
				case Key.Delete:
					// Delete is handled only on a recent-member row; on any other row it returns
					// false so the key is left to the caller.
					int lRemoveAt = HitIndexOf(_selected);
					if (!_showingRecents || lRemoveAt < 0) { return false; }
					RemoveRecentAt(lRemoveAt);
					return true;
				default:
					return false;
			}
		}

		private void Activate(int aIndex)
		{
			// Ignores indexes outside the current rows.
			if (aIndex < 0 || aIndex >= _pickable.Count) { return; }

			// Screens come first, so the row index is the screen index.
			if (aIndex < _screens.Count)
			{
				ScreenPicked?.Invoke(_screens[aIndex]);
				return;
			}

			int lHit = HitIndexOf(aIndex);
			if (lHit >= 0)
			{
				MemberPicked?.Invoke(_hits[lHit].Id);
			}
			else if (_hasAdvancedRow)
			{
				// The only row left that is neither a screen nor a member is the action row.
				AdvancedSearch?.Invoke(_query);
			}
		}

		// ===== Recente leden ================================================

		private void RemoveRecentAt(int aIndex)
		{
			// Only acts while recent members are shown and the index points into _hits.
			if (!_showingRecents || aIndex < 0 || aIndex >= _hits.Count) { return; }
			RecentMembers.Remove(_hits[aIndex].Id);
			// Rebuilds the recent list. With an empty query there are no screens and no action
			// row, so a hit index equals a row index, and the selection stays at the same
			// position, clamped to the new last row.
			Filter(string.Empty);
			if (_pickable.Count > 0) { Select(Math.Min(aIndex, _pickable.Count - 1)); }
		}

		// ===== Beheer =======================================================

		public void Reset()
		{
			// Drops the cached quick-pick list; the next Filter call loads it again.
			_members = null;
		}
	}

	/// <summary>
	/// De laatst geopende leden, per database bewaard in ClientSettings als "id|pasfoto-hash|naam".
	/// </summary>
	internal static class RecentMembers
	{
		/// <summary>
		/// The maximum number of entries and the number of setting slots read and written.
		/// </summary>
		private const int Count = 10;

		/// <summary>
		/// Null when the running application is not App; then Read returns an empty list and Write
		/// does nothing.
		/// </summary>
		private static ClientSettings Settings => (Application.Current as App) ?.ClientSettings;

		/// <remarks>Item3 is de pasfoto-hash.</remarks>
		private static List<(int Id, string Name, string Hash)> Read()
		{
			List<(int Id, string Name, string Hash)> lResult = new List<(int Id, string Name, string Hash)>();
			ClientSettings lSettings = Settings;
			if (lSettings == null) { return lResult; }

			try
			{
				// Bewaard voor een andere database: niet gebruiken.
				if (lSettings.RecentMembersDbOwner != lSettings.DbOwner) { return lResult; }

				// Slot 0 holds the most recent member.
				for (int i = 0; i < Count; i++)
				{
					string lRecord = lSettings.GetRecentMember(i) ?? string.Empty;
					if (String.IsNullOrWhiteSpace(lRecord))
					{
						continue;
					}

					// De naam staat als laatste en mag zelf dus niet gesplitst worden.
					string[] lParts = lRecord.Split(new[] { '|' }, 3);
					// Split with a limit of 3, so "42|abc|Jan de Vries" gives "42", "abc" and "Jan
					// de Vries". Records with fewer than three parts are skipped.
					if (lParts.Length < 3) { continue; }

					int lId;
					// The ID must parse and be positive; for a duplicate ID only the first, most
					// recent, slot is kept.
					if (int.TryParse(lParts[0], out lId) && lId > 0
						&& !lResult.Any(r => r.Id == lId))
					{
						// The stored order is id, hash, name, while the tuple order is Id, Name,
						// Hash.
						lResult.Add((lId, lParts[2], lParts[1]));
					}
				}
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("recente leden lezen: " + lEx.Message, "Search");
				return lResult;
			}

			return lResult;
		}

		/// <remarks>Een '|' in de naam wordt een spatie; overige plekken worden leeggemaakt.</remarks>
		private static void Write(List<(int Id, string Name, string Hash)> aList)
		{
			ClientSettings lSettings = Settings;
			if (lSettings == null) { return; }

			try
			{
				for (int i = 0; i < Count; i++)
				{
					if (i < aList.Count)
					{
						// Writes the list in order, so the member at index 0 goes to slot 0.
						lSettings.SetRecentMember(i, $"{aList[i].Id}|{aList[i].Hash}|{(aList[i].Name ?? string.Empty).Replace("|", " ")}");
					}
					else
					{
						// Slots past the end of the list are cleared so entries that were removed
						// do not reappear.
						lSettings.SetRecentMember(i, string.Empty);
					}

				}
				// Stamps the current database, so Read accepts these slots only while the same
				// database is in use.
				lSettings.RecentMembersDbOwner = lSettings.DbOwner;
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("recente leden bewaren: " + lEx.Message, "Search");
				return;
			}

		}

		public static List<(int Id, string Name)> All()
		{
			// Leaves out the photo hash, which the search panel does not use.
			return Read().Select(r => (r.Id, r.Name)).ToList();
		}

		/// <summary>Zet een lid vooraan in de lijst.</summary>
		public static void Add(Member aMember)
		{
			if (aMember == null || aMember.Id <= 0) { return; }

			try
			{
				// For another database Read returns an empty list, so the member starts a new list
				// and Write stamps the new database.
				List<(int Id, string Name, string Hash)> lList = Read();

				// Staat al vooraan met dezelfde naam: niets te doen.
				if (lList.Count > 0 && lList[0].Id == aMember.Id
					&& lList[0].Name == aMember.FullName) { return; }

				// Example: a member already at position 5 moves to the front; a new member added
				// to a full list of ten pushes the oldest entry off the end.
				lList.RemoveAll(r => r.Id == aMember.Id);
				lList.Insert(0, (aMember.Id, aMember.FullName, aMember.ImageHash ?? string.Empty));
				if (lList.Count > Count) { lList.RemoveRange(Count, lList.Count - Count); }
				Write(lList);
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("recent lid: " + lEx.Message, "Search");
				return;
			}

		}

		public static void Remove(int aMemberId)
		{
			List<(int Id, string Name, string Hash)> lList = Read();
			// Writes only when an entry was actually removed; Read and Write catch and log their
			// own failures.
			if (lList.RemoveAll(r => r.Id == aMemberId) > 0) { Write(lList); }
		}
	}
}
