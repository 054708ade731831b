using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo;

/// <summary>
/// Leden-scherm
/// </summary>	
public partial class MembersCanvasView : UserControl
{
	private readonly ConnectedUser _user;
	private readonly ClientSettings _settings;
	private bool _firstShown;
	private List<(int Id, string FullName)> _names;

	public MembersCanvasView(ConnectedUser aUser, ClientSettings aSettings)
	{
		InitializeComponent();
		_user = aUser;
		_settings = aSettings;
		canvas.CanCreate = aUser.CurrentEmployee?.AllowMemberNew ?? false;
		canvas.NewRequested += () => AddMember();
		canvas.SearchRequested += Search;
		canvas.Suggest = Suggest;
		canvas.SuggestionPicked += key =>
		{
			// Only non-negative int keys open a member; any other key type is ignored.
			if (key is int lMemberId and >= 0)
			{
				AddMember(lMemberId);
			}
		};
		Loaded += (_, _) =>
		{
			// Loaded fires again every time the control returns to the visual tree, so later loads
			// only refresh the names and never open an extra new-member tab.
			if (_firstShown)
			{
				//Weer naar voren gekomen: de ledenlijst eventjes verversen (nieuw opgemaakt lid, geschrapt...)
				LoadNames();
				return;
			}
			_firstShown = true;
			LoadNames();
			//Nog geen tab open: meteen een editor voor een nieuw lid
			if (!canvas.HasTabs && canvas.CanCreate)
			{
				AddMember();
			}
		};
	}

	/// <summary>Houdt de namenlijst bij als een lid bewaard wordt: de oude naam eruit, de nieuwe erbij</summary>
	private void RememberName(int aId, string aFullName)
	{
		// Before the first load finishes there is no list to update; ids of zero or less are
		// skipped, so unsaved members never appear in suggestions.
		if (_names == null || aId <= 0)
		{
			return;
		}
		// The list is rebuilt and swapped instead of changed in place, so a Suggest call already
		// enumerating the old list is not disturbed.
		List<(int Id, string FullName)> lNames = new List<(int, string)>(_names.Where(n => n.Id != aId));
		if (!string.IsNullOrWhiteSpace(aFullName))
		{
			lNames.Add((aId, aFullName.Trim()));
		}
		_names = lNames;
	}

	private async void LoadNames()
	{
		// The club id is read on the UI thread before Task.Run; a missing club gives 0.
		int lClub = _user.CurrentClub?.Id ?? 0;
		try
		{
			//Naast de schermopbouw ophalen
			_names = await Task.Run(() =>
				new CheckInDesk(_user).MemberQuickPick(lClub).Rows
					.Cast<Drabezo.TorveNo.DataLayer.DLGeneral.STMEMBERQUICKPICKRow>()
					.Where(r => !r.IsfullnameNull() && r.fullname.Trim().Length > 0)
					.Select(r => (r.member_id, r.fullname.Trim()))
					.ToList());
		}
		catch (Exception lException)
		{
			DebugLog.Warn("ledennamen laden: " + lException.Message, "Members");
		}
	}

	/// <summary>Suggestiebakje: de leden waarvan de naam de getypte tekst bevat.
	///	Namen die ermee beginnen gaan voor, binnen elke groep alfabetisch</summary>
	private IList<RecordSuggestion> Suggest(string aText)
	{
		// Null means there is no suggestion list yet, which is different from an empty result.
		if (_names == null)
		{
			return null;
		}
		System.Globalization.CompareInfo lCompare = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
		const System.Globalization.CompareOptions lOptions =
			System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreNonSpace;
		// IgnoreNonSpace lets "Jose" match "José". Example: with "an", "Anna" (At 0) comes before
		// "Bram Jansen" (At 6); at most 15 results.
		return _names
			.Select(n => (n.Id, n.FullName, At: lCompare.IndexOf(n.FullName, aText, lOptions)))
			.Where(n => n.At >= 0)
			.OrderBy(n => n.At == 0 ? 0 : 1)
			.ThenBy(n => n.FullName, StringComparer.CurrentCultureIgnoreCase)
			.Take(15)
			.Select(n => new RecordSuggestion { Key = n.Id, Text = n.FullName, Detail = "#" + n.Id })
			.ToList();
	}

	/// <summary>True als er minstens een tab-editor op het scherm staat; het zoekvak zit dan al boven de tabrij</summary>
	public bool HasTabs => canvas.HasTabs;

	/// <summary>Een zoektekst uit het zoekvak: een bestaand nummer, anders een pasnummer, een e-mailadres of een naam</summary>
	private void Search(string aText)
	{
		string lText = (aText ?? string.Empty).Trim();
		if (lText.Length == 0)
		{
			return;
		}
		// A number that is not a member id falls through to the barcode check, so numeric card
		// codes still resolve.
		if (int.TryParse(lText, out int lId) && lId >= 0 && Exists(lId))
		{
			AddMember(lId);
			return;
		}
		CheckInDesk lDesk = new CheckInDesk(_user);
		//Pasnummer
		int? lByBarcode = null;
		try
		{
			lByBarcode = lDesk.FindMemberIdByBarcode(lText);
		}
		catch { }
		// An id of 0 or null from the barcode lookup means no match.
		if ((lByBarcode ?? 0) > 0)
		{
			AddMember(lByBarcode.Value);
			return;
		}
		//E-mailadres
		if (lText.Contains("@"))
		{
			int? lByMail = null;
			try
			{
				lByMail = _user.MemberFactory.GetMemberIdByEmailId(lText);
			}
			catch (Exception lException)
			{
				DebugLog.Warn("leden zoeken op e-mail: " + lException.Message, "Members");
			}
			// Unlike the barcode and name checks, an id of 0 counts as a hit here.
			if ((lByMail ?? -1) >= 0)
			{
				AddMember(lByMail.Value);
				return;
			}
		}
		//Op naam: eerst een naam die precies gelijk is, dan een naam waar de tekst in staat
		if (lText.Any(c => !char.IsDigit(c)))
		{
			int lBestId = 0;
			try
			{
				// The rows are fetched fresh and not taken from _names, so a search works even
				// before the suggestion list has loaded.
				List<Drabezo.TorveNo.DataLayer.DLGeneral.STMEMBERQUICKPICKRow> lNames = lDesk.MemberQuickPick(_user.CurrentClub?.Id ?? 0).Rows
					.Cast<Drabezo.TorveNo.DataLayer.DLGeneral.STMEMBERQUICKPICKRow>()
					.Where(r => !r.IsfullnameNull())
					.ToList();
				// Unlike Suggest, this compare does not ignore accents, and on several matches the
				// row order of the data decides.
				var lBest = lNames.FirstOrDefault(r => string.Equals(r.fullname, lText, StringComparison.CurrentCultureIgnoreCase))
					?? lNames.FirstOrDefault(r => r.fullname.IndexOf(lText, StringComparison.CurrentCultureIgnoreCase) >= 0);
				lBestId = lBest?.member_id ?? 0;
			}
			catch (Exception lException)
			{
				DebugLog.Warn("leden zoeken op naam: " + lException.Message, "Members");
			}
			if (lBestId > 0)
			{
				AddMember(lBestId);
				return;
			}
		}
		MessageDialog.Warn(Window.GetWindow(this), T.Get("msgMemberNotFound", lText));
	}

	private bool Exists(int aId)
	{
		try
		{
			// Any error counts as not found, so the search moves on to the other lookups.
			return _user.MemberFactory.ExistsId(aId);
		}
		catch
		{
			return false;
		}
	}

	public void AddMember(int? aMemberId = null, List<int> aList = null)
	{
		//Staat het lid al open: gewoon erheen
		RecordTabItem lExisting = canvas.Find(aMemberId);
		if (lExisting != null)
		{
			//Een meegegeven lijst vervangt de navigatielijst van de open editor
			if (aMemberId.HasValue && aList != null)
			{
				((MemberView)lExisting.Record).Vm.SetNavigationList(aList);
			}
			canvas.Select(lExisting);
			return;
		}
		MemberView lView = new MemberView(_user, _settings);
		if (aMemberId.HasValue)
		{
			// A failed Load leaves the view unopened with no message to the user; the handlers
			// below are never attached.
			if (!lView.Vm.Load(aMemberId.Value))
			{
				return; //nummer bestaat niet
			}
			lView.Vm.SetNavigationList(aList);
		}
		else
		{
			lView.Vm.New();
		}
		lView.NotAvailable += text => NotAvailable?.Invoke(text);
		lView.Vm.NameSaved += RememberName;
		//Verwijderd lid: de tab van de editor sluiten
		lView.Deleted += () =>
		{
			// The tab is looked up when the event fires, because the tab that holds the view is
			// not known yet at this point.
			RecordTabItem lTab = canvas.Tabs.FirstOrDefault(t => ReferenceEquals(t.Record, lView));
			if (lTab != null)
			{
				canvas.Close(lTab);
			}
		};
		canvas.Open(lView);
	}

	/// <summary>Doorgegeven van de open ledeneditors</summary>
	public event Action<string> NotAvailable;
}
