/*
 * Holds one shift row whose check-in and check-out are edited as free text and parsed again on
 * every read. Load writes the backing fields directly, so no notification fires and Changed ends
 * false. Every later effective change through a setter goes through Touch, which marks the row
 * changed, re-announces Duration and IsInvalid, and raises Edited.
 */
using System;
using System.Globalization;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

//----------------------------------------------------------------------------------------
/// <summary>Eén dienst-rij in de dienstrooster-tabel: de in/uit als tekstvelden; een foute waarde maakt de rij ongeldig</summary>
public class EmployeeTimeVm : ObservableObject
{
	/// <summary>
	/// Load writes times in this format and Parse tries it first, so loaded text parses back
	/// exactly.
	/// </summary>
	public const string Format = "dd/MM/yyyy HH:mm";

	private string _in = "";
	private string _out = "";
	private string _message = "";
	private int _ownerId;

	public EmployeePresence Presence { get; set; }

	public bool IsNew => Presence == null;

	public int Id => Presence?.Id ?? 0;

	public string Location { get; set; }

	public bool Changed { get; set; }

	public event Action Edited;

	public string CheckInText
	{
		get { return _in; }
		set { if (Set(ref _in, value ?? "")) Touch(); }
	}

	public string CheckOutText
	{
		get { return _out; }
		set { if (Set(ref _out, value ?? "")) Touch(); }
	}

	public string Message
	{
		get { return _message; }
		set { if (Set(ref _message, value ?? "")) Touch(); }
	}

	public int OwnerId
	{
		get { return _ownerId; }
		set { if (Set(ref _ownerId, value)) Touch(); }
	}

	public DateTime? CheckIn => Parse(_in);

	public DateTime? CheckOut => Parse(_out);

	/// <summary>
	/// Check-in must parse, and check-out may be blank, but a non-blank check-out that fails to
	/// parse makes the row invalid.
	/// </summary>
	public bool IsValid => CheckIn != null && (_out.Trim().Length == 0 || CheckOut != null);

	public bool IsInvalid => !IsValid;

	public string Duration
	{
		get
		{
			if (CheckIn == null || CheckOut == null || CheckOut < CheckIn)
			{
				return string.Empty;
			}
			TimeSpan lSpan = CheckOut.Value - CheckIn.Value;
			// Hours come from truncated TotalHours, so long spans keep counting: 26 h 5 min gives
			// "26:05", and 08:30 to 17:15 gives "08:45".
			return ((int)lSpan.TotalHours).ToString("00") + ":" + lSpan.Minutes.ToString("00");
		}
	}

	/// <summary>Bestaande tijden inladen, zonder de rij als gewijzigd te markeren</summary>
	public void Load(DateTime aIn, DateTime? aOut, string aMessage, int aOwnerId)
	{
		// Writing fields instead of properties skips Touch, so loading never marks the row edited.
		_in = aIn.ToString(Format);
		_out = aOut?.ToString(Format) ?? string.Empty;
		_message = aMessage ?? string.Empty;
		_ownerId = aOwnerId;
		Changed = false;
	}

	private void Touch()
	{
		Changed = true;
		OnPropertyChanged(nameof(Duration));
		OnPropertyChanged(nameof(IsInvalid));
		Edited?.Invoke();
	}

	private static DateTime? Parse(string aText)
	{
		string lText = (aText ?? string.Empty).Trim();
		if (lText.Length == 0)
		{
			return null;
		}
		// The patterns also accept one-digit day, month or hour, times with seconds, or a date
		// alone, which gives midnight.
		if (DateTime.TryParseExact(lText, new[] { Format, "d/M/yyyy H:mm", "d/M/yyyy HH:mm:ss", "d/M/yyyy" },
			CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate))
		{
			return lDate;
		}
		//Anders volgens de huidige cultuur
		if (DateTime.TryParse(lText, CultureInfo.CurrentCulture, DateTimeStyles.None, out lDate))
		{
			return lDate;
		}
		return null;
	}
}
//----------------------------------------------------------------------------------------
