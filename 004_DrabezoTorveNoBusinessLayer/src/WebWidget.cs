using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Data.SqlClient;

using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer {
	/// <summary>
	/// A web widget, a record in web_widgets. The Kind decides what it does: a webshop, a schedule of a
	/// calendar group, or a trial booking (<see cref="WebWidgetTrial"/>).
	/// </summary>
	public sealed class WebWidget {
		#region Fields
		private readonly ConnectedUser mUser;
		#endregion

		#region Properties
		/// <summary>The database identity, 0 when the widget is new and not saved yet.</summary>
		public int Id { get; private set; }
		/// <summary>The group whose schedule the widget shows, null when the widget has none of its own.</summary>
		public int? CalendarGroupId { get; set; }
		/// <summary>What the widget does.</summary>
		public WebWidgetKind Kind { get; set; } = WebWidgetKind.Schedule;
		/// <summary>The settings, stored as json.</summary>
		public WebWidgetSettings Settings { get; set; } = new WebWidgetSettings();
		/// <summary>Date and time of the creation.</summary>
		public DateTime CreatedOn { get; private set; }
		/// <summary>When the widget was last changed, null when not.</summary>
		public DateTime? LastModifiedOn { get; private set; }
		/// <summary>Whether the widget is not saved yet.</summary>
		public bool IsNew => Id <= 0;
		/// <summary>The name used in the list of the widgets.</summary>
		public string Description { get; set; } = string.Empty;
		/// <summary>
		/// The group whose schedule the widget shows, null when none or when the group is gone. For a widget
		/// of kind <see cref="WebWidgetKind.Webshop"/> that is always null, it draws on no group.
		/// </summary>
		public CalendarGroup CalendarGroup => Kind != WebWidgetKind.Webshop && CalendarGroupId != null ?
			mUser.CalendarGroups.FindById((int)CalendarGroupId) :
			null;
		/// <summary>
		/// The number of days the widget shows, from today on. The smallest of the number in the widget and the
		/// setting of the group, so the group may limit a widget with it's own setting.
		/// </summary>
		public int DaysAhead {
			// Example: group 14, setting 30 gives 14; group 14, setting 0 gives 14; group 0,
			// setting 10 gives 10; both 0 or less gives 7.
			get {
				var groupDays = CalendarGroup?.DaysUpfront ?? 0;
				var settingDays = Settings.DaysAhead ?? 0;
				// A group with no limit of its own leaves the widget's setting in force, with 7
				// days when that is unset too.
				if (groupDays <= 0) {
					return settingDays <= 0 ? 7 : settingDays;
				}
				return settingDays <= 0 ? groupDays : Math.Min(settingDays, groupDays);
			}
		}
		#endregion

		#region Construction/Destruction
		/// <summary>Creates a new, empty widget.</summary>
		public WebWidget(ConnectedUser aUser) {
			this.mUser = aUser;
		}

		/// <summary>Instantiate from a record of the database.</summary>
		private WebWidget(ConnectedUser aUser, WebWidgetRecord aRecord) : this(aUser) {
			this.Id = aRecord.web_widget_id;
			this.Description = aRecord.description ?? string.Empty;
			// A kind byte with no matching enum value falls back to Schedule, so Kind never holds
			// an undefined value.
			this.Kind = Enum.IsDefined(typeof(WebWidgetKind), aRecord.kind) ? (WebWidgetKind)aRecord.kind : WebWidgetKind.Schedule;
			this.CalendarGroupId = aRecord.calendar_group_id;
			this.Settings = WebWidgetSettings.Parse(aRecord.settings);
			this.CreatedOn = aRecord.created_on;
			this.LastModifiedOn = aRecord.last_modified_on;
		}

		/// <summary>Loads all widgets of the club, empty when the database can't be read.</summary>
		internal static List<WebWidget> LoadAll(ConnectedUser aUser) {
			try {
				using (var connection = aUser.GetConnection()) {
					return DLWebWidgets.SelectAll(connection).Select(r => new WebWidget(aUser, r)).ToList();
				}
			} catch (SqlException) {
				return new List<WebWidget>();
			}
		}

		/// <summary>Find a widget of the club by it's database id, null when not a widget of the club.</summary>
		public static WebWidget Find(ConnectedUser aUser, int aId) {
			// Saved ids are always positive, so zero or less returns null without searching.
			return aId <= 0 ? null : aUser.WebWidgets.FirstOrDefault(w => w.Id == aId);
		}
		#endregion

		#region Methods (public)
		/// <summary>
		/// Saves the widget, as new or as a changed one. The settings are normalized first.
		/// </summary>
		public ReturnModel Save(string aBy) {
			if (string.IsNullOrWhiteSpace(Description)) {
				return new ReturnModel("Name is required", ReturnCodes.Error);
			}
			if (Kind == WebWidgetKind.Webshop) {
				//A webshop widget draws on no calendar group.
				CalendarGroupId = null;
			}
			// A caller may have set Settings to null; it is replaced before normalizing, so ToJson
			// always has an object.
			Settings = (Settings ?? new WebWidgetSettings()).Normalize();
			var record = new WebWidgetRecord {
				web_widget_id = Id,
				description = Description.Trim(),
				kind = (byte)Kind,
				calendar_group_id = CalendarGroupId,
				settings = Settings.ToJson(),
				created_by = aBy,
				last_modified_by = aBy,
			};
			using (var connection = mUser.GetConnection()) {
				if (IsNew) {
					// Id is set only after the insert returns, so an insert that throws leaves the
					// widget new and a later Save inserts again.
					Id = DLWebWidgets.Insert(connection, record);
				} else {
					DLWebWidgets.Update(connection, record);
				}
			}
			// Drops the widget list held by the user so the next read reflects this save rather
			// than the list from before it.
			mUser.WebWidgets = null;
			return new ReturnModel();
		}

		/// <summary>Deletes the widget.</summary>
		public void Delete() {
			using (var connection = mUser.GetConnection()) {
				DLWebWidgets.Delete(connection, Id);
			}
			// Drops the held list for the same reason as in Save, so Find no longer returns the
			// deleted widget.
			mUser.WebWidgets = null;
		}

		/// <summary>
		/// Copies the widget as a new one, under another name.
		/// </summary>
		public WebWidget Duplicate(string aName, string aBy) {
			var copy = new WebWidget(mUser) {
				Description = aName,
				Kind = this.Kind,
				CalendarGroupId = this.CalendarGroupId,
				Settings = this.Settings.Clone(),
			};
			copy.Save(aBy);
			return copy;
		}

		/// <summary>Counts one view of the widget. A failure is logged and counts nothing.</summary>
		public static void CountView(ConnectedUser aUser, int aId) {
			try {
				using (var connection = aUser.GetConnection()) {
					DLWebWidgets.AddView(connection, aId);
				}
			} catch (Exception exception) {
				// Counting a view must never break the page showing the widget, so every exception
				// is logged and swallowed.
				aUser.InsertLoggingError(exception, false);
			}
		}

		/// <summary>The views of the widgets this month, per widget. Empty when it can't be looked up.</summary>
		public static Dictionary<int, int> ViewsThisMonth(ConnectedUser aUser) {
			try {
				var now = aUser.Now;
				using (var connection = aUser.GetConnection()) {
					// The month starts from the user's Now rather than the server clock: 17 March
					// 14:05 counts views since 1 March 00:00.
					return DLWebWidgets.ViewsSince(connection, new DateTime(now.Year, now.Month, 1));
				}
			} catch (SqlException) {
				return new Dictionary<int, int>();
			}
		}
		#endregion
	}
}
