/*
 * Wraps one STMEMBERSCHEME row: a member's workout plan with validity dates, weekday flags, layout
 * and progression data. Typed properties read and write that row. Nullable columns map to nullable
 * values or fixed defaults, and nothing reaches the database until Update is called. The exercise
 * and day collections load lazily by Id and are cached in two fields, which are reset after rows
 * are inserted directly. Cloning, copying and day duplication build new exercise and day records
 * from existing ones and then patch per-set units by pairing exercises in order. GeneratePDF
 * renders the plan with iTextSharp as a header card followed by day sections in full or two-column
 * compact layout. GetWorkoutReport instead fetches a finished PDF from a remote report endpoint.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Business object for one member scheme. ConnectedUser supplies connections, lookups,
	/// translations and the clock. mRow holds all persisted state, apart from SequenceNo and the
	/// two cached collections.
	/// </summary>
	public class MemberScheme : BusinessObject
	{
		/// <summary>
		/// Id captured once at construction. Delete uses this value, while the Id property reads
		/// and writes the row, so assigning Id later does not change which record Delete removes.
		/// </summary>
		private readonly int mId;
		/// <summary>
		/// Backing row for every column property. Both constructors assign it, so members
		/// dereference it without null checks.
		/// </summary>
		private readonly DLFitness.STMEMBERSCHEMERow? mRow;
		/// <summary>
		/// Kept in memory only; it is not a row column, so Update does not store it.
		/// </summary>
		private int mSeqNo;
		/// <summary>
		/// Lazily built by Exercises. InsertExercisesFromScheme resets it to null so the next
		/// access reloads from the database. FromClubScheme fills it directly with in-memory rows.
		/// </summary>
		private MemberSchemeExercises? mMemberSchemeExercises;
        /// <summary>
        /// Lazily built by MemberProgramDays and reset together with the exercise cache after rows
        /// are inserted.
        /// </summary>
        private MemberSchemeDays? mMemberSchemeDay;

        /// <summary>
        /// The three values GetMemberStatus can return. Callers compare against these constants
        /// rather than literal strings.
        /// </summary>
        public const string StatusCurrent  = "current";
        public const string StatusUpcoming = "upcoming";
        public const string StatusPast     = "past";

        /// <summary>
        /// Loads the scheme by id through the table adapter. The row stays attached to the local
        /// data table, so later property changes can be written back with Update.
        /// </summary>
        public MemberScheme(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            mId = aId;
            DLFitness.STMEMBERSCHEMEDataTable lData = new DLFitness.STMEMBERSCHEMEDataTable();
            // The adapter is disposed when the block ends. The filled table and its row stay
            // reachable through mRow.
            using (Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters.STMEMBERSCHEMETableAdapter lAdapter = TableAdapters.MemberSchemeTableAdapter)
			{
                lAdapter.FillById(lData, mId);
                // Zero rows and more than one row are both rejected with the same
                // MemberSchemeNotFound code, so a caller cannot tell a missing id from a duplicate
                // one.
                if (lData.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.MemberSchemeNotFound);
                }
                // The typed table only contains STMEMBERSCHEMERow instances, so the 'as' cast
                // yields the row that FillById loaded.
                mRow = lData.Rows[0] as DLFitness.STMEMBERSCHEMERow;
            }
        }

        /// <summary>
        /// Resolved through ConnectedUser.SchemeGroups on each access from the current GroupId.
        /// Null when no group matches, and GeneratePDF checks for that before reading the
        /// description.
        /// </summary>
        public SchemeGroup? SchemeGroup { get { return ConnectedUser.SchemeGroups.FindById(GroupId); } }

        /// <summary>
        /// Wraps an existing row without any database access. mId is copied from the row, so for a
        /// row built in memory (FromClubScheme sets memberscheme_id to 0) Delete and the lazy
        /// collections work with id 0.
        /// </summary>
        public MemberScheme(ConnectedUser aConnectedUser, DLFitness.STMEMBERSCHEMERow aRow)
		{
            ConnectedUser = aConnectedUser;
            mRow = aRow;
            mId = mRow.memberscheme_id;
        }

		/// <summary>
		/// Reads and writes memberscheme_id on the row. The lazy collections are keyed by this
		/// value when first built, and mId does not follow later assignments.
		/// </summary>
		public int Id
		{
			get { return mRow.memberscheme_id; }
			set { mRow.memberscheme_id = value; }
		}

        /// <summary>
        /// A null value clears the column through Setemp_idNull instead of storing 0, so 'no
        /// employee' stays distinct from employee id 0.
        /// </summary>
        public int? EmployeeId
        {
            get { return mRow.Isemp_idNull() ? (int?)null : mRow.emp_id; }
            set { if (value.HasValue) mRow.emp_id = value.Value; else mRow.Setemp_idNull(); }
        }

        /// <summary>
        /// Looked up in ConnectedUser.Employees on every access. Null when no employee id is stored
        /// or when the lookup finds none.
        /// </summary>
        public Employee? Employee
        {
            get
            {
                if (!EmployeeId.HasValue)
                {
                    return null;
                }
                return this.ConnectedUser.Employees.FindById(EmployeeId.Value);
            }
        }

		/// <summary>
		/// Layout code stored in template_id. Prefer <see cref="SchemeLayoutType"/> in new code.
		/// </summary>
        [System.Obsolete("TemplateId is deprecated, please use SchemeLayoutType instead.")]
		public int TemplateId
		{
			get { return mRow.template_id; }
			set { mRow.template_id = value; }
		}

		/// <summary>
		/// Preferred layout flag for new builder logic (full vs compact).
		/// </summary>
		public SchemeLayoutType SchemeLayoutType
        {
			// Derives the layout from template_id. The value 2 maps to Compact. Values above 2 are
			// treated as report ids, and the layout is Compact when that report's description
			// contains "compact" in any letter case. Everything else, including 0, 1, negatives
			// and unknown report ids, maps to Full. Example: template_id 7 whose report
			// description is "Compact A4" gives Compact; template_id 1 gives Full.
			get
			{
                if (mRow.template_id == 2)
                {
                    return SchemeLayoutType.Compact;
                }

                if (mRow.template_id > 2)
                {
                    // FindByReportId may return null; the null check lets an unknown id fall
                    // through to Full.
                    var lReport = ConnectedUser.Reports.FindByReportId(mRow.template_id);
                    // ToLower makes the match case-insensitive, so "COMPACT" and "Compact" both
                    // select the compact layout.
                    if (lReport != null && lReport.Description.ToLower().Contains("compact"))
                    {
                        return SchemeLayoutType.Compact;
                    }
                }

                return SchemeLayoutType.Full;
            }
        }

		/// <summary>
		/// Plain mapping of group_id. SchemeGroup resolves the group object from it on demand.
		/// </summary>
		public int GroupId
		{
			get { return mRow.group_id; }
			set { mRow.group_id = value; }
		}

		/// <summary>
		/// A null column reads as 0. GeneratePDF prints the "min" part only when the value is above
		/// 0.
		/// </summary>
		public int DurationMinutes
        {
            get { return mRow.Isduration_minutesNull() ? 0 : mRow.duration_minutes; }
            set { mRow.duration_minutes = value; }
        }

		/// <summary>
		/// A null column reads as 0, and ProgrammeEndsOn ignores a week count of 0, so such a
		/// scheme ends only through ValidUntil.
		/// </summary>
		public int Weeks
		{
            get { return mRow.IsweeksNull() ? 0 : mRow.weeks; }
			set { mRow.weeks = value; }
		}

		/// <summary>
		/// A null column reads as an empty string, so callers need no null check.
		/// </summary>
		public string Progression
		{
            get { return mRow.IsprogressionNull() ? "" : mRow.progression; }
			set { mRow.progression = value; }
		}

		/// <summary>
		/// A null column reads as false, so only an explicit true archives the scheme.
		/// </summary>
		public bool Archived
		{
            get { return !mRow.IsarchivedNull() && mRow.archived; }
			set { mRow.archived = value; }
		}

		/// <summary>
		/// A null column reads as 1. CopyWorkout writes 1 into the new row, so copies restart the
		/// version count.
		/// </summary>
		public int Version
		{
            get { return mRow.IsversionNull() ? 1 : mRow.version; }
            set { mRow.version = value; }
        }

        /// <summary>
        /// Nullable mapping: setting null clears the column rather than storing 0.
        /// </summary>
        public int? LockEmpId
        {
            get { return mRow.Islock_emp_idNull() ? (int?)null : mRow.lock_emp_id; }
            set { if (value.HasValue) mRow.lock_emp_id = value.Value; else mRow.Setlock_emp_idNull(); }
        }

        /// <summary>
        /// Nullable mapping of the lock expiry. Null clears the stored value.
        /// </summary>
        public DateTime? LockExpiresOn
        {
            get { return mRow.Islock_expires_onNull() ? (DateTime?)null : mRow.lock_expires_on; }
            set { if (value.HasValue) mRow.lock_expires_on = value.Value; else mRow.Setlock_expires_onNull(); }
        }

        /// <summary>
        /// Set by CloneSchemeToMemberScheme before the first Update. IsArchivedForMember follows
        /// this id to the club scheme.
        /// </summary>
        public int? SourceSchemeId
        {
            get { return mRow.Issource_scheme_idNull() ? (int?)null : mRow.source_scheme_id; }
            set { if (value.HasValue) mRow.source_scheme_id = value.Value; else mRow.Setsource_scheme_idNull(); }
        }

        /// <summary>
        /// Nullable progression marker. Setting null clears the column.
        /// </summary>
        public int? ProgressionWeekApplied
        {
            get { return mRow.Isprogression_week_appliedNull() ? (int?)null : mRow.progression_week_applied; }
            set { if (value.HasValue) mRow.progression_week_applied = value.Value; else mRow.Setprogression_week_appliedNull(); }
        }

        /// <summary>
        /// Nullable timestamp paired with ProgressionWeekApplied. Null clears the column.
        /// </summary>
        public DateTime? ProgressionAppliedOn
        {
            get { return mRow.Isprogression_applied_onNull() ? (DateTime?)null : mRow.progression_applied_on; }
            set { if (value.HasValue) mRow.progression_applied_on = value.Value; else mRow.Setprogression_applied_onNull(); }
        }

        /// <summary>
        /// Nullable modification timestamp. CopyWorkout passes the current time into the new row's
        /// last insert argument.
        /// </summary>
        public DateTime? LastModifiedOn
        {
            get { return mRow.Islast_modified_onNull() ? (DateTime?)null : mRow.last_modified_on; }
            set { if (value.HasValue) mRow.last_modified_on = value.Value; else mRow.Setlast_modified_onNull(); }
        }

        /// <summary>
        /// Not backed by the row, so the value is lost when the object is reloaded.
        /// </summary>
        public int SequenceNo
		{
			get { return mSeqNo; }
            set { mSeqNo = value; }
        }

		/// <summary>
		/// Plain mapping of the level column. FromClubScheme copies it from the club scheme.
		/// </summary>
		public int Level
		{
			get { return mRow.level; }
			set { mRow.level = value; }
		}

		/// <summary>
		/// The setter truncates to 50 characters to fit the column. CopyWorkout and FromClubScheme
		/// apply the same limit to values they write.
		/// </summary>
		public string Description
		{
            get { return mRow.description; }
            set { mRow.description = Truncate(value, 50); }
        }

		/// <summary>
		/// GeneratePDF loads a Member for the header only when this is above 0; otherwise it shows
		/// club data.
		/// </summary>
		public int MemberId
		{
			get { return mRow.member_id; }
			set { mRow.member_id = value; }
		}

		/// <summary>
		/// Weekday flags map one-to-one to boolean columns. FromClubScheme clears all seven and
		/// CopyWorkout copies them unchanged.
		/// </summary>
		public bool Monday
		{
			get { return mRow.monday; }
			set { mRow.monday = value; }
		}

		public bool Tuesday
		{
			get { return mRow.tuesday; }
			set { mRow.tuesday = value; }
		}

		public bool Wednesday
		{
			get { return mRow.wednesday; }
			set { mRow.wednesday = value; }
		}

		public bool Thursday
		{
			get { return mRow.thursday; }
			set { mRow.thursday = value; }
		}

		public bool Friday
		{
			get { return mRow.friday; }
			set { mRow.friday = value; }
		}

		public bool Saturday
		{
			get { return mRow.saturday; }
			set { mRow.saturday = value; }
		}

		public bool Sunday
		{
			get { return mRow.sunday; }
			set { mRow.sunday = value; }
		}

		/// <summary>
		/// GetMemberStatus and ProgrammeEndsOn compare only its date part, so the time of day has
		/// no effect on status.
		/// </summary>
		public DateTime ValidFrom
		{
			get { return mRow.valid_from; }
			set { mRow.valid_from = value; }
		}

		/// <summary>
		/// Read this only when HasValidUntil is true. In a typed DataSet, reading a column that
		/// holds DBNull throws a StrongTypingException. ProgrammeEndsOn, GeneratePDF and
		/// CopyWorkout all check first.
		/// </summary>
		public DateTime ValidUntil
		{
			get { return mRow.valid_until; }
			set { mRow.valid_until = value; }
		}

        /// <summary>
        /// True when valid_until holds a value. SetValidUntilEmpty is the only member here that
        /// clears it.
        /// </summary>
        public bool HasValidUntil { get { return !mRow.Isvalid_untilNull(); } }

        /// <summary>True when <see cref="Archived"/> or the source scheme has been archived.</summary>
        public bool IsArchivedForMember
        {
            // True when this scheme is archived itself, or when its source club scheme is
            // archived. Contains is checked before FindById, so a source id that
            // ConnectedUser.Schemes does not know gives false rather than a failed lookup.
            get
            {
                if (Archived)
                {
                    return true;
                }
                if (!SourceSchemeId.HasValue || !this.ConnectedUser.Schemes.Contains(SourceSchemeId.Value))
                {
                    return false;
                }
                return this.ConnectedUser.Schemes.FindById(SourceSchemeId.Value)?.Archived ?? false;
            }
        }

        /// <summary>
        /// The date from which the programme is over: Valid until + 1 day, or ValidFrom + Weeks × 7 days.
        /// When both are set the earlier date is returned. Null when neither is available.
        /// </summary>
        public DateTime? ProgrammeEndsOn
        {
            // Example: ValidFrom on day D with Weeks 4 gives D+28. ValidUntil on D+19 gives D+20,
            // and the earlier value, D+20, is returned. Weeks 0 with no ValidUntil gives null, so
            // GetMemberStatus never reports such a scheme as past by date.
            get
            {
                DateTime? lEnd = null;
                if (HasValidUntil)
                {
                    // One day is added because the returned value is the first day the programme
                    // no longer applies. The valid-until day itself still counts as active in
                    // GetMemberStatus.
                    lEnd = ValidUntil.Date.AddDays(1);
                }
                if (Weeks > 0)
                {
                    // The week end counts from the date part of ValidFrom, so a start time of day
                    // does not shift the end.
                    DateTime lWeeksEnd = ValidFrom.Date.AddDays(Weeks * 7);
                    // The weeks-based end replaces the ValidUntil end only when there is none or
                    // when it comes earlier.
                    if (!lEnd.HasValue || lWeeksEnd < lEnd.Value)
                    {
                        lEnd = lWeeksEnd;
                    }
                }
                return lEnd;
            }
        }

        /// <summary>
        /// Determines the member-facing status of this workout relative to <paramref name="aNow"/>.
        /// Return value is one of <see cref="StatusCurrent"/>, <see cref="StatusUpcoming"/>, or <see cref="StatusPast"/>.
        /// </summary>
        public string GetMemberStatus(DateTime aNow)
        {
            // Time of day is dropped from aNow so every comparison is date against date. Example:
            // ValidFrom D with Weeks 1 ends on D+7. The scheme is upcoming before D, current from
            // D to D+6 and past from D+7. An archived scheme is past regardless of dates.
            DateTime lToday = aNow.Date;
            if (IsArchivedForMember)
            {
                return StatusPast;
            }
            DateTime? lEnd = ProgrammeEndsOn;
            // The end is exclusive: on the end date itself the status is already past.
            if (lEnd.HasValue && lEnd.Value <= lToday)
            {
                return StatusPast;
            }
            // A start date equal to today counts as current, not upcoming.
            return ValidFrom.Date > lToday ? StatusUpcoming : StatusCurrent;
        }

        /// <summary>
        /// Changes only the in-memory row. Update must follow for the cleared date to reach the
        /// database.
        /// </summary>
        public void SetValidUntilEmpty()
        {
            mRow.Setvalid_untilNull();
        }

		public string Note
		{
            // A null column reads as empty. Stored text is trimmed on read, so surrounding
            // whitespace never shows.
            get
            {
                if (mRow.IsnoteNull())
                {
                    return string.Empty;
                }
                return mRow.note.Trim();
            }
            // Trims before truncating to 255, so whitespace does not use up the length limit.
            // value must not be null, because Trim is called on it directly.
            set { mRow.note = Truncate(value.Trim(), 255); }
        }

		/// <summary>
		/// Deletes the record with the id captured at construction through DLMemberSchemes on a
		/// fresh connection. The in-memory row and cached collections are left as they are.
		/// </summary>
		public void Delete()
		{
            using SqlConnection lConn = ConnectedUser.GetConnection();
            DLMemberSchemes.DeleteById(lConn, mId);
        }

		/// <summary>
		/// Writes the row back through the typed adapter. The adapter chooses insert, update or
		/// delete from the row's RowState, so an unchanged row issues no command.
		/// </summary>
		public void Update()
		{
			using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters.STMEMBERSCHEMETableAdapter lAdapter = TableAdapters.MemberSchemeTableAdapter;
            lAdapter.Update(mRow);
		}

		public string CreatedBy
		{
            // A null column reads as an empty string.
            get { return mRow.Iscreated_byNull() ? string.Empty : mRow.created_by; }
            set { mRow.created_by = value; }
        }

        /// <summary>
        /// Parses "#RRGGBB" or "RRGGBB" into a colour. Example: "#F5F7FA" gives 0xF5, 0xF7, 0xFA,
        /// that is 245, 247, 250. Only the first six hex digits are read. A shorter string makes
        /// Substring throw, and non-hex characters make int.Parse throw a FormatException.
        /// </summary>
        public iTextSharp.text.BaseColor FromHex(string hex)
        {
            if (hex.StartsWith("#"))
            {
                hex = hex.Substring(1);
            }

            int r = int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            int g = int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            int b = int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new iTextSharp.text.BaseColor(r, g, b);
        }


		/// <summary>
		/// Returns a new size-by-size bitmap with the source drawn inside an inscribed circle. The
		/// caller owns and must dispose the result; GeneratePDF does so with a using block. The
		/// source is stretched to the square, so its aspect ratio is not kept.
		/// </summary>
		public System.Drawing.Image CreateSmoothRoundedAvatar(System.Drawing.Image srcImg, int size)
        {
            // Create target bitmap
            var dest = new System.Drawing.Bitmap(size, size);

            using (var g = System.Drawing.Graphics.FromImage(dest))
            {
                // Clearing to transparent leaves everything outside the circle with zero alpha.
                // GeneratePDF then saves the result as PNG, which keeps that alpha in the PDF.
                g.Clear(System.Drawing.Color.Transparent);

                using (var path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    // The ellipse fills the whole bitmap, so a square target yields a circle
                    // touching all four edges.
                    path.AddEllipse(0, 0, size, size);

                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.InterpolationMode =
                        System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                    // Drawing is clipped to the circle path set here, so the image only lands
                    // inside it.
                    g.SetClip(path);

                    // Fill the entire square so no white corners are visible
                    g.DrawImage(srcImg, 0, 0, size, size);
                }
            }

            // Only the Graphics object is disposed inside; the bitmap is handed back undisposed.
            return dest;
        }

        /// <summary>
        /// Translates a PDF label key using the per-member language when <paramref name="aMember"/> is provided,
        /// otherwise falls back to the trainer's connected user language.
        /// </summary>
        private string PdfLabel(Member? aMember, string aKey)
        {
            // Member language wins, so a trainer exporting for a member gets labels in the
            // member's language.
            return aMember == null ? Translate(aKey) : aMember.Translate(aKey);
        }

        /// <summary>
        /// The language id used for culture-specific PDF labels: the per-member language when
        /// <paramref name="aMember"/> is provided, otherwise the connected user culture.
        /// </summary>
        private string PdfLanguageId(Member? aMember)
        {
            // Used for translating group, material and programme descriptions, so those follow the
            // same language choice as PdfLabel.
            return aMember == null ? this.ConnectedUser.CultureId : aMember.LanguageId;
        }

        /// <summary>
        /// Formats an exercise load for the PDF view: the KG value plus, for percentage loads,
        /// the 1RM percentage suffix (e.g. "70% 1RM").
        /// </summary>
        private static string PdfLoadText(decimal aWeight, string aUnit)
        {
            // Whole numbers print without decimals and other values with up to two. Example: 70
            // gives "70", 62.5 gives "62.5", and 62.555 rounds to "62.56". Unit "% 1RM" gives "70%
            // 1RM"; any other unit gives "62.5Kg" with no space, unlike the " kg" strings built
            // inside the card layouts.
            var lValue = aWeight % 1 == 0 ? aWeight.ToString("0") : aWeight.ToString("0.##");
            return aUnit == "% 1RM" ? lValue + "% 1RM" : lValue + "Kg";
        }

        /// <summary>
        /// Appends the percentage suffix (e.g. "70% 1RM") for columns displayed without the KG value.
        /// </summary>
        private static string PdfPercentSuffix(string aUnit)
        {
            // Used by the metrics table, where the number is printed separately. Example: weight
            // 70 with unit "% 1RM" becomes "70% 1RM"; a kg unit adds nothing because the header
            // already says kg.
            return aUnit == "% 1RM" ? "% 1RM" : string.Empty;
        }

        /// <summary>
        /// Generates a PDF for the current member's assigned scheme, grouped by program day with exercise details and optional pictures.
        /// </summary>
        /// <returns>PDF file contents, or null if an error occurs.</returns>
         public byte[] GeneratePDF(SchemeLayoutType layoutType = SchemeLayoutType.Compact)
        {
            // The writer streams into this buffer. Any exception inside the try is logged and
            // turns the whole result into null, so a partly built document is never returned.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                try
                {
                    // A4 with margins in points: 25 left and right, 30 top, 40 bottom.
                    iTextSharp.text.Document document = new iTextSharp.text.Document(
                        iTextSharp.text.PageSize.A4, 25f, 25f, 30f, 40f);
                    // GetInstance binds the writer to the document and the stream. Everything
                    // added to the document is written into ms.
                    iTextSharp.text.pdf.PdfWriter writer =
                        iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms);

                    using Member? lPdfMember = MemberId > 0 ? new Member(this.ConnectedUser, MemberId, true, 0) : null;
                    // The club for the header and footer is the member's owning club when a member
                    // was loaded, otherwise the connected user's current club. It may be null,
                    // which the null-conditional uses below handle.
                    var lClub = lPdfMember != null ? lPdfMember.Owner : ConnectedUser.CurrentClub;
                    // The page event is set before document.Open so the first page already gets
                    // the footer with the club image, description, address and generation time.
                    writer.PageEvent = new PdfFooterEvent(
                        lClub?.Image,
                        lClub?.Description ?? string.Empty,
                        lClub?.FullAddress ?? string.Empty,
                        System.DateTime.Now);

                    // Content can only be added after Open, which is why the fonts and header are
                    // built from here on.
                    document.Open();

                    // ==== Fonts ==========================================
                    var baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(
                        "Helvetica", iTextSharp.text.pdf.BaseFont.CP1252, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);

                    // The fonts use Helvetica with CP1252 encoding, not embedded. Text outside the
                    // Windows-1252 character set will not render with them.
                    var programDescriptionFont = new iTextSharp.text.Font(baseFont, 12f, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(0, 70, 130));
                    var descFont = new iTextSharp.text.Font(baseFont, 9f, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(90, 90, 90));
                    var headerFont = new iTextSharp.text.Font(baseFont, 9f, iTextSharp.text.Font.BOLD, iTextSharp.text.BaseColor.Black);
                    var smallFont = new iTextSharp.text.Font(baseFont, 9f, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(80, 80, 80));
                    iTextSharp.text.BaseColor colorBlue = new iTextSharp.text.BaseColor(33, 37, 41);
                    iTextSharp.text.BaseColor colorGray = new iTextSharp.text.BaseColor(108, 117, 125);
                    // Scheme header (title + meta line)
                    var schemeTitleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 14f, iTextSharp.text.Font.BOLD, colorBlue);
                    var schemeMetaFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9.5f, iTextSharp.text.Font.NORMAL, colorGray);
                    var schemeMetaDotFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9.5f, iTextSharp.text.Font.NORMAL, new iTextSharp.text.BaseColor(200, 204, 210));
                    var clubTitleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 12.5f, iTextSharp.text.Font.BOLD, colorBlue);
                    var clubMetaFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 11f, iTextSharp.text.Font.NORMAL, colorBlue);

                    // ==== Header (title + description, valid from..until) ====
                    string lProgramDescription = string.Empty;
                    // Any failure while reading or translating the group description is swallowed
                    // so the header still renders without that part.
                    try
                    {
                        if (SchemeGroup != null && !string.IsNullOrWhiteSpace(SchemeGroup.Description))
                        {
                            // Translated into the member's language when a member is printed,
                            // otherwise into the connected user's culture.
                            lProgramDescription = SchemeGroup.DescriptionTranslation(PdfLanguageId(lPdfMember));
                        }
                    }
                    catch
                    {
                        // keep empty
                    }

                    // Compact programme meta (duration, description, validity) stays under
                    // the scheme title on the left.
                    var lLeftMetaParts = new List<string>();
                    // Parts are collected first and joined below. Example: duration 45,
                    // description "Strength" and no end date give "45 min   |   Strength   |
                    // <valid-from label> <date>".
                    if (DurationMinutes > 0)
                    {
                        lLeftMetaParts.Add(string.Format("{0} min", DurationMinutes));
                    }
                    if (!string.IsNullOrWhiteSpace(lProgramDescription))
                    {
                        lLeftMetaParts.Add(lProgramDescription);
                    }
                    // The valid-from and valid-until labels use Translate, the connected user's
                    // language, even when a member is printed. The month name in "dd MMMM yyyy"
                    // follows the current thread culture.
                    lLeftMetaParts.Add(Translate("LBLVALIDFROM") + " " + ValidFrom.ToString("dd MMMM yyyy"));
                    if (HasValidUntil)
                    {
                        // Guarded by HasValidUntil because reading ValidUntil on a null column
                        // throws.
                        lLeftMetaParts.Add(Translate("LBLVALIDUNTIL") + " " + ValidUntil.ToString("dd MMMM yyyy"));
                    }

                    var lLeftCell = new iTextSharp.text.pdf.PdfPCell
                    {
                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                        Padding = 0,
                        PaddingRight = 12f,
                        VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                    };
                    // The scheme description is the large title in the left header cell.
                    lLeftCell.AddElement(new iTextSharp.text.Paragraph(Description, schemeTitleFont) { Leading = 16f });

                    var lLeftMetaLine = new iTextSharp.text.Phrase();
                    // A separator chunk goes only between parts, never before the first or after
                    // the last.
                    for (int i = 0; i < lLeftMetaParts.Count; i++)
                    {
                        if (i > 0)
                        {
                            lLeftMetaLine.Add(new iTextSharp.text.Chunk("   |   ", schemeMetaDotFont));
                        }
                        lLeftMetaLine.Add(new iTextSharp.text.Chunk(lLeftMetaParts[i], schemeMetaFont));
                    }
                    lLeftCell.AddElement(new iTextSharp.text.Paragraph(lLeftMetaLine) { SpacingBefore = 2f, Leading = 12f });

                    // The right cell's left border draws the thin vertical divider between the
                    // programme meta and the member or club block.
                    var lRightCell = new iTextSharp.text.pdf.PdfPCell
                    {
                        Border = iTextSharp.text.Rectangle.LEFT_BORDER,
                        BorderColorLeft = new iTextSharp.text.BaseColor(222, 226, 230),
                        BorderWidthLeft = 0.75f,
                        Padding = 0,
                        PaddingLeft = 14f,
                        VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                    };

                    // Member block (avatar + name + member id)
                    if (lPdfMember != null)
                    {
                        // Two columns: a narrow avatar column (22 %) and the name and id column
                        // (78 %).
                        var lMemberBlock = new iTextSharp.text.pdf.PdfPTable(2) { WidthPercentage = 100f };
                        lMemberBlock.SetWidths(new float[] { 0.22f, 0.78f });

                        var lAvatarCell = new iTextSharp.text.pdf.PdfPCell
                        {
                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                            Padding = 0,
                            PaddingRight = 6f,
                            VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                        };

                        // An avatar is attempted only when raw image bytes exist. An empty array
                        // is treated the same as no image.
                        if (lPdfMember.ImageRaw != null && lPdfMember.ImageRaw.Length > 0)
                        {
                            try
                            {
                                using (var lInputMs = new System.IO.MemoryStream(lPdfMember.ImageRaw))
                                using (var lSrcImage = System.Drawing.Image.FromStream(lInputMs))
                                using (var lRoundImage = CreateSmoothRoundedAvatar(lSrcImage, 80))
                                using (var lOutMs = new System.IO.MemoryStream())
                                {
                                    lRoundImage.Save(lOutMs, System.Drawing.Imaging.ImageFormat.Png);
                                    var lLogo = iTextSharp.text.Image.GetInstance(lOutMs.ToArray());
                                    lLogo.ScaleAbsolute(28f, 28f);
                                    lAvatarCell.AddElement(lLogo);
                                }
                            }
                            catch
                            {
                                // Any decoding or rendering failure leaves a blank phrase, so the
                                // member name still appears in its column.
                                lAvatarCell.AddElement(new iTextSharp.text.Phrase(" ", clubMetaFont));
                            }
                        }
                        else
                        {
                            lAvatarCell.AddElement(new iTextSharp.text.Phrase(" ", clubMetaFont));
                        }
                        lMemberBlock.AddCell(lAvatarCell);

                        var lMemberTextCell = new iTextSharp.text.pdf.PdfPCell
                        {
                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                            Padding = 0,
                            VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                        };
                        lMemberTextCell.AddElement(new iTextSharp.text.Paragraph(lPdfMember.FullName, clubTitleFont) { Leading = 15f });
                        // The member id line pairs the translated LBLMEMBERID label with the
                        // numeric id, separated by two spaces.
                        lMemberTextCell.AddElement(new iTextSharp.text.Paragraph(
                            string.Format("{0}  {1}", PdfLabel(lPdfMember, "LBLMEMBERID"), lPdfMember.Id), schemeMetaFont)
                        { Leading = 12f, SpacingBefore = 1f });
                        lMemberBlock.AddCell(lMemberTextCell);

                        lRightCell.AddElement(lMemberBlock);
                    }
                    else
                    {
                        // Without a member, the right cell shows only the club description, or
                        // nothing when no club is known.
                        lRightCell.AddElement(new iTextSharp.text.Paragraph(lClub?.Description ?? string.Empty, clubTitleFont) { Leading = 15f });
                    }

                    var lTopTable = new iTextSharp.text.pdf.PdfPTable(2)
                    {
                        WidthPercentage = 100f
                    };
                    // The programme meta gets 70 % of the width and the member or club block 30 %.
                    lTopTable.SetWidths(new float[] { 0.7f, 0.3f });
                    lTopTable.AddCell(lLeftCell);
                    lTopTable.AddCell(lRightCell);

                    // A single-cell wrapper whose PdfCardEvent draws the header card's background
                    // and border around the top table. SpacingAfter separates it from the first
                    // day.
                    var lGreenBorderTable = new iTextSharp.text.pdf.PdfPTable(1) { WidthPercentage = 100f, SpacingAfter = 10f };
                    lGreenBorderTable.AddCell(new iTextSharp.text.pdf.PdfPCell(lTopTable)
                    {
                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                        PaddingTop = 9f,
                        PaddingBottom = 11f,
                        PaddingLeft = 16f,
                        PaddingRight = 16f,
                        CellEvent = new PdfCardEvent(new iTextSharp.text.BaseColor(245, 247, 250), new iTextSharp.text.BaseColor(226, 230, 234), 8f, 0f, 0f)
                    });
                    document.Add(lGreenBorderTable);
                    // ==== Exercises ======================================
                    ObservableCollection<MemberSchemeExercise> lExercises = new ObservableCollection<MemberSchemeExercise>();

                    // Exercises are copied into a local collection before grouping, so the
                    // rendering loops work on one snapshot.
                    foreach (MemberSchemeExercise lExercise in this.Exercises)
                    {
                        lExercises.Add(lExercise);
                    }



                    // lExercises is always constructed above, so only the count decides between
                    // the day sections and the "no exercises" message.
                    if (lExercises != null && lExercises.Count > 0)
                    {
                        // Exercises are grouped by day number. GroupBy keeps the order in which
                        // each day number first occurs in Exercises, and the groups are not sorted
                        // by day number afterwards.
                        var lGroupedByProgram = lExercises
            .GroupBy(ex => ex.Program)
            .ToDictionary(g => g.Key, g => g.ToList());

                        foreach (var group in lGroupedByProgram)
                        {
                            // === Day title from member program days ===
                            string lDayTitle = MemberProgramDays.FirstOrDefault(x => x.ProgramSequenceNo == group.Key)?.Description;
                            if (string.IsNullOrEmpty(lDayTitle))
                            {
                                lDayTitle = string.Format("{0} {1}", PdfLabel(lPdfMember, "lblDay"), group.Key);
                            }

                            // ---- Day-Header Box ----
                            PdfPTable dayHeaderTable = new PdfPTable(1)
                            {
                                WidthPercentage = 100f,
                                SpacingBefore = 6f,
                                SpacingAfter = 10f,
                                KeepTogether = true
                            };

                            // The day heading is a one-cell table with a bottom rule. KeepTogether
                            // stops the table from being split across pages.
                            PdfPCell dayHeaderCell = new PdfPCell(new Phrase(lDayTitle,
                                new iTextSharp.text.Font(baseFont, 16f, iTextSharp.text.Font.BOLD, new BaseColor(33,37,41))))
                            {
                                Border = PdfPCell.BOTTOM_BORDER,
                                BorderColorBottom = new BaseColor(222, 226, 230),
                                BorderWidthBottom = 0.75f,
                                HorizontalAlignment = Element.ALIGN_LEFT,
                                PaddingTop = 2f,
                                PaddingBottom = 7f,
                                PaddingLeft = 0f,
                                PaddingRight = 0f
                            };

                            dayHeaderTable.AddCell(dayHeaderCell);
                            document.Add(dayHeaderTable);


                            // The exercise number shown in titles, restarted at 1 for each day. A
                            // whole superset uses up a single number, however many exercises it
                            // contains.
                            int htmlCounter = 1;

                            // Superset numbers already rendered in this day. The first exercise of
                            // a superset renders the whole group, and later members are skipped.
                            HashSet<int> processedSupersets = new HashSet<int>();

                            // Full layout: each exercise or superset is added straight to the
                            // document at full width. The continue at the end of this branch skips
                            // the two-column grid used by the compact layout.
                            if (layoutType == SchemeLayoutType.Full)
                            {

                                foreach (var ex in group.Value.OrderBy(e => e.SequenceNo))
                                {
                                    // A positive superset number marks membership. 0 or a negative
                                    // value means a standalone exercise.
                                    if (ex.Superset > 0)
                                    {
                                        if (processedSupersets.Contains(ex.Superset))
                                        {
                                            continue;
                                        }

                                        processedSupersets.Add(ex.Superset);

                                        // Only exercises of this day with the same superset number
                                        // are collected, in their sequence order. The same number
                                        // on another day is a separate group.
                                        var supersetPdfExercises = group.Value
                                            .Where(e => e.Superset == ex.Superset)
                                            .OrderBy(e => e.SequenceNo)
                                            .ToList();

                                        // An empty paragraph adds vertical space before the
                                        // superset box.
                                        document.Add(new Paragraph(" "));

                                        PdfPTable supersetHeaderTable = new PdfPTable(1)
                                        {
                                            WidthPercentage = 100f,
                                            SpacingBefore = 0f,
                                            SpacingAfter = 0f
                                        };

                                        PdfPCell supersetHeaderCell = new PdfPCell(new Phrase(
                                            string.Format("{0} {1}", PdfLabel(lPdfMember, "lblSuperset"), ex.Superset),
                                            new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 13, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(70, 80, 100))))
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                            Padding = 10f,
                                            HorizontalAlignment = Element.ALIGN_CENTER,
                                            CellEvent = new RoundedBorderEvent(2f, FromHex("#F5F7FA"))
                                        };

                                        supersetHeaderTable.AddCell(supersetHeaderCell);
                                        // Exercises inside a superset are numbered 1, 2, 3 within
                                        // the box, independent of htmlCounter.
                                        int supersetExerciseCounter = 1;
                                        foreach (MemberSchemeExercise supersetPdfExercise in supersetPdfExercises)
                                        {
                                            string supersetPdfExerciseTitle = string.Format("{0}. {1}", supersetExerciseCounter, supersetPdfExercise.Exercise.Description);

                                            PdfPTable exerciseTable = new PdfPTable(2)
                                            {
                                                WidthPercentage = 100f
                                            };
                                            // Image column 25 % and text column 75 % inside each
                                            // superset entry.
                                            exerciseTable.SetWidths(new float[] { 0.25f, 0.75f });

                                            // All of the exercise's pictures, at the default 400
                                            // px width, with the club logo and an empty cell as
                                            // fallbacks.
                                            exerciseTable.AddCell(CreateExerciseImagesCell(supersetPdfExercise.Exercise, lClub, 5f));

                                            PdfPTable rightInner = new PdfPTable(1)
                                            {
                                                WidthPercentage = 100f
                                            };
                                            rightInner.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;

                                            PdfPCell titleCell = new PdfPCell(new Phrase(supersetPdfExerciseTitle,
                                                new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 15, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(32, 32, 32))))
                                            {
                                                Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                PaddingTop = 3f,
                                                PaddingBottom = 2f,
                                                PaddingLeft = 4f
                                            };
                                            rightInner.AddCell(titleCell);

                                            string supersetMaterial = " ";
                                            // When the exercise has weights, the text becomes "|
                                            // " followed by the load, or a blank when the weight
                                            // is 0. The weight is read with the day number
                                            // (Program) as the set index, the same way the card
                                            // layouts read it.
                                            if (supersetPdfExercise.HasWeights)
                                            {
                                                supersetMaterial = "|  " +
                                                    (supersetPdfExercise.HasWeights && supersetPdfExercise.get_Weight(supersetPdfExercise.Program) > 0 ? PdfLoadText(supersetPdfExercise.get_Weight(supersetPdfExercise.Program), supersetPdfExercise.get_WeightUnit(supersetPdfExercise.Program)) : " ");
                                            }

                                            string supersetMaterialTranslation = string.Empty;
                                            // Every material row for this exercise is visited
                                            // without stopping, so the last one that resolves to a
                                            // known Material sets the text. The compact superset
                                            // branch stops at the first match instead.
                                            if (supersetPdfExercise.Exercise.Materials != null)
                                            {
                                                foreach (DLFitness.STEXERCISEMATERIALRow supersetMaterialRow in supersetPdfExercise.Exercise.Materials)
                                                {
                                                    if (supersetMaterialRow == null || supersetMaterialRow.exercise_id != supersetPdfExercise.ExerciseId) continue;
                                                    {
                                                        Material? supersetMaterialObj = this.ConnectedUser.Materials.FindById(supersetMaterialRow.material_id);
                                                        if (supersetMaterialObj != null)
                                                        {
                                                            supersetMaterialTranslation = supersetMaterialObj.DescriptionTranslation(PdfLanguageId(lPdfMember));
                                                        }
                                                    }
                                                }
                                            }

                                            PdfPCell materialCell = new PdfPCell(new Phrase(supersetMaterialTranslation + "  " + supersetMaterial,
                                                new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 12, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(85, 89, 93))))
                                            {
                                                Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT,
                                                VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP,
                                                PaddingTop = 2f,
                                                PaddingBottom = 6f,
                                                PaddingLeft = 6f,
                                                PaddingRight = 2f
                                            };
                                            rightInner.AddCell(materialCell);

                                            // The position texts are trimmed before the emptiness
                                            // test, so whitespace-only texts produce no block.
                                            var descriptions = new List<(string Label, string Value)>
                                            {
                                                (PdfLabel(lPdfMember, "lblbeginposition"), supersetPdfExercise.Exercise.StartPosition.Trim()),
                                                (PdfLabel(lPdfMember, "lblmovement"), supersetPdfExercise.Exercise.Movement.Trim()),
                                                (PdfLabel(lPdfMember, "lblendposition"), supersetPdfExercise.Exercise.EndPosition.Trim())
                                            };
                                            foreach (var lDesc in descriptions)
                                            {
                                                // Each non-empty description becomes its own shaded,
                                                // rounded block inside the right column.
                                                if (!string.IsNullOrEmpty(lDesc.Value) && lDesc.Value.Length > 0)
                                                {
                                                    PdfPTable descriptionTable = new PdfPTable(1)
                                                    {
                                                        WidthPercentage = 100f
                                                    };
                                                    descriptionTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                                                    PdfPCell cell = new PdfPCell();
                                                    Phrase phrase = new Phrase();
                                                    phrase.Add(new iTextSharp.text.Chunk(lDesc.Label + "\n", new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 12, iTextSharp.text.Font.NORMAL, FromHex("#000000"))));
                                                    phrase.Add(new iTextSharp.text.Chunk(lDesc.Value, new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 10, iTextSharp.text.Font.NORMAL, FromHex("#686868"))));
                                                    cell.AddElement(phrase);
                                                    cell.CellEvent = new RoundedBorderEvent(2f, FromHex("#F5F7FA"));
                                                    cell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                                                    cell.PaddingTop = 2f;
                                                    cell.PaddingBottom = 6f;
                                                    cell.PaddingLeft = 10f;
                                                    cell.PaddingRight = 10f;
                                                    descriptionTable.AddCell(cell);

                                                    rightInner.AddCell(descriptionTable);
                                                }
                                            }

                                            // The right column is wrapped in one cell with no side
                                            // padding, so its blocks line up with the title.
                                            PdfPCell rightContainer = new PdfPCell(rightInner)
                                            {
                                                Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                PaddingLeft = 0f,
                                                PaddingRight = 0f,
                                                PaddingBottom = 5f,
                                                VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP,
                                            };
                                            exerciseTable.AddCell(rightContainer);

                                            PdfPCell outerCell = new PdfPCell(exerciseTable)
                                            {
                                                Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                Padding = 0f
                                            };
                                            // Each exercise entry occupies one row of the superset
                                            // table under the header cell.
                                            supersetHeaderTable.AddCell(outerCell);

                                            //spacer line
                                            PdfPCell spacerCell = new PdfPCell() { Border = PdfPCell.NO_BORDER, BorderColorBottom = BaseColor.Gray, FixedHeight = 0.5f, PaddingTop = 10f, PaddingBottom = 0f };
                                            supersetHeaderTable.AddCell(spacerCell);

                                            // Table for separation line
                                            PdfPCell lineCell = new PdfPCell()
                                            {
                                                Border = PdfPCell.NO_BORDER,
                                                BackgroundColor = FromHex("#E7E7E7"),
                                                FixedHeight = 1f,
                                                PaddingTop = 6f,
                                                PaddingBottom = 6f,
                                                Colspan = 1
                                            };
                                            // A 1-point grey bar follows every entry in the
                                            // superset, including the last one.
                                            supersetHeaderTable.AddCell(lineCell);

                                            supersetExerciseCounter++;
                                        }

                                        // The superset table sits inside a padded cell whose
                                        // RoundedBorderEvent draws the rounded outline, with null
                                        // passed as the fill.
                                        PdfPCell borderCell = new PdfPCell(supersetHeaderTable)
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                            BorderWidth = 1f,
                                            BorderColor = new iTextSharp.text.BaseColor(230, 230, 230),
                                            Padding = 12f
                                        };
                                        borderCell.CellEvent = new RoundedBorderEvent(2f, null);

                                        PdfPTable borderTable = new PdfPTable(1)
                                        {
                                            WidthPercentage = 100f
                                        };
                                        borderTable.AddCell(borderCell);
                                        // The bordered superset box is added directly to the
                                        // document, outside any grid.
                                        document.Add(borderTable);

                                        document.Add(new Paragraph(" "));
                                        // The superset as a whole takes one exercise number before
                                        // the loop moves on.
                                        htmlCounter++;

                                        continue; // IMPORTANT: skip individual printing
                                    }
                                    // Standalone exercise in full layout: numbered with
                                    // htmlCounter and rendered as a full-width card with a
                                    // separator line below.
                                    string fullExerciseTitle = string.Format("{0}. {1}",
                                        htmlCounter,
                                        ex.Exercise.Description
                                    );
                                    AddExerciseCardFullLayout(document, ex, fullExerciseTitle, ex.Program, htmlCounter, lPdfMember, lClub);
                                    htmlCounter++;
                                }
                                // Ends this day's full-layout processing so the compact grid code
                                // below does not run for it.
                                continue;
                            }


                            // Counts the cells added to the two-column grid, including superset
                            // boxes, so an odd count can be padded at the end.
                            int exCounter = 0;
                            // ---- Exercise cells ----

                            // 2 columns
                            PdfPTable gridTable = new PdfPTable(2)
                            {
                                WidthPercentage = 100f,
                                SpacingBefore = 0f,
                                SpacingAfter = 4f
                            };

                            foreach (var ex in group.Value.OrderBy(e => e.SequenceNo))
                            {

                                // In the compact layout a whole superset becomes one grid cell,
                                // taking one of the two columns next to a normal exercise card.
                                if (ex.Superset > 0)
                                {
                                    if (processedSupersets.Contains(ex.Superset))
                                    {
                                        continue;
                                    }

                                    processedSupersets.Add(ex.Superset);

                                    var supersetPdfExercises = group.Value
                                        .Where(e => e.Superset == ex.Superset)
                                        .OrderBy(e => e.SequenceNo)
                                        .ToList();

                                    // This spacer goes straight into the document while the grid
                                    // is still being built. The grid is added only after the loop,
                                    // so these spacers end up above the grid.
                                    document.Add(new Paragraph(" "));

                                    PdfPTable supersetHeaderTable = new PdfPTable(1)
                                    {
                                        WidthPercentage = 100f
                                    };

                                    PdfPCell supersetHeaderCell = new PdfPCell(new Phrase(
                                        string.Format("{0} {1}", PdfLabel(lPdfMember, "lblSuperset"), ex.Superset),
                                        new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 12, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(70, 80, 100))))
                                    {
                                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                                        Padding = 10f,
                                        HorizontalAlignment = Element.ALIGN_CENTER,
                                        CellEvent = new RoundedBorderEvent(2f, FromHex("#F5F7FA"))
                                    };

                                    supersetHeaderTable.AddCell(supersetHeaderCell);
                                    int supersetExerciseCounter = 1;
                                    foreach (MemberSchemeExercise supersetPdfExercise in supersetPdfExercises)
                                    {
                                        string supersetPdfExerciseTitle = string.Format("{0}. {1}", supersetExerciseCounter, supersetPdfExercise.Exercise.Description);
                                        PdfPTable exerciseTable = new PdfPTable(2)
                                        {
                                            WidthPercentage = 100f
                                        };
                                        exerciseTable.SetWidths(new float[] { 0.25f, 0.75f });

                                        // Superset entries in the compact layout use only the
                                        // first picture, rendered 90×90 with rounded corners.
                                        // Without one they use the club logo scaled to 50 points,
                                        // otherwise an empty padded cell. Any exception also
                                        // yields the empty cell.
                                        PdfPCell imageCell = new PdfPCell();
                                        try
                                        {
                                            ExercisePicture? lPicture = supersetPdfExercise.Exercise.Pictures?.GetFirstPicture;

                                            if (lPicture != null)
                                            {
                                                // The picture object is disposed when this block
                                                // ends. The Bitmap copy made from it is what gets
                                                // resized.
                                                using (lPicture)
                                                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(lPicture.Image))
                                                {
                                                    System.Drawing.Image ResizedBmp =
                                                        ClubUtilities.CreateSmoothRoundedCenteredImage(
                                                            bmp,
                                                            90,
                                                            90,
                                                            6f
                                                        );

                                                    using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream())
                                                    {
                                                        // Saved as PNG, so the transparent rounded corners
                                                        // stay transparent in the PDF.
                                                        ResizedBmp.Save(ms2, System.Drawing.Imaging.ImageFormat.Png);
                                                        byte[] imgBytes = ms2.ToArray();

                                                        iTextSharp.text.Image imagePdf = iTextSharp.text.Image.GetInstance(imgBytes);

                                                        imagePdf.Alignment = Element.ALIGN_CENTER;

                                                        imageCell = new PdfPCell(imagePdf, true)
                                                        {
                                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                            Padding = 5f,
                                                            VerticalAlignment = Element.ALIGN_TOP,
                                                            HorizontalAlignment = Element.ALIGN_LEFT
                                                        };
                                                    }

                                                    // The resized image is disposed only after its bytes
                                                    // have been copied into the PDF image.
                                                    ResizedBmp?.Dispose();
                                                }

                                            }
                                            else if (lClub?.Image != null)
                                            {
                                                // No exercise picture, use club logo
                                                using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream())
                                                {
                                                    // The logo is re-encoded in its own original format
                                                    // so iTextSharp can read it.
                                                    lClub.Image.Save(ms2, lClub.Image.RawFormat);
                                                    iTextSharp.text.Image logo = iTextSharp.text.Image.GetInstance(ms2.ToArray());
                                                    logo.ScaleToFit(50f, 50f);
                                                    imageCell = new PdfPCell(logo)
                                                    {
                                                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                        Padding = 10f,
                                                        HorizontalAlignment = Element.ALIGN_CENTER,
                                                        VerticalAlignment = Element.ALIGN_TOP
                                                    };
                                                }
                                            }
                                            else
                                            {
                                                // No picture or logo, fallback to empty cell
                                                imageCell = new PdfPCell(new Phrase(""))
                                                {
                                                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                    Padding = 24f
                                                };
                                            }
                                        }
                                        catch
                                        {
                                            // Any failure in the picture path leaves an empty
                                            // cell, so the entry still renders with its texts.
                                            imageCell = new PdfPCell(new Phrase(""))
                                            {
                                                Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                Padding = 24f
                                            };
                                        }
                                        exerciseTable.AddCell(imageCell);

                                        PdfPTable rightInner = new PdfPTable(1)
                                        {
                                            WidthPercentage = 100f
                                        };
                                        rightInner.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;

                                        PdfPCell titleCell = new PdfPCell(new Phrase(supersetPdfExerciseTitle,
                                                       new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 11.5f, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(32, 32, 32))))
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                                PaddingTop = 3f,
                                            PaddingBottom = 2f,
                                            PaddingLeft = 4f
                                        };
                                        rightInner.AddCell(titleCell);

                                        string supersetMaterial = " ";
                                        if (supersetPdfExercise.HasWeights)
                                        {
                                            supersetMaterial = "|  " +
                                                (supersetPdfExercise.HasWeights && supersetPdfExercise.get_Weight(supersetPdfExercise.Program) > 0 ? PdfLoadText(supersetPdfExercise.get_Weight(supersetPdfExercise.Program), supersetPdfExercise.get_WeightUnit(supersetPdfExercise.Program)) : " ");
                                        }

                                        string supersetMaterialTranslation = string.Empty;
                                        if (supersetPdfExercise.Exercise.Materials != null)
                                        {
                                            foreach (DLFitness.STEXERCISEMATERIALRow supersetMaterialRow in supersetPdfExercise.Exercise.Materials)
                                            {
                                                // Unlike the full-layout superset branch, the break
                                                // below makes the first matching material win.
                                                if (supersetMaterialRow == null || supersetMaterialRow.exercise_id != supersetPdfExercise.ExerciseId) continue;
                                                {
                                                    Material? supersetMaterialObj = this.ConnectedUser.Materials.FindById(supersetMaterialRow.material_id);
                                                    if (supersetMaterialObj != null)
                                                    {
                                                        supersetMaterialTranslation = supersetMaterialObj.DescriptionTranslation(PdfLanguageId(lPdfMember));
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // Smaller material font (7.5) to suit the half-width grid
                                        // column.
                                        PdfPCell materialCell = new PdfPCell(new Phrase(supersetMaterialTranslation + "  " + supersetMaterial,
                                                        new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 7.5f, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(85, 89, 93))))
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                            HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT,
                                            VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP,
                                            PaddingTop = 2f,
                                            PaddingBottom = 6f,
                                            PaddingLeft = 6f,
                                            PaddingRight = 2f
                                        };
                                        rightInner.AddCell(materialCell);

                                        var descriptions = new[]
                                        {
                                             new { Label = PdfLabel(lPdfMember, "lblbeginposition"), Value = supersetPdfExercise.Exercise.StartPosition.Trim()},
                                             new { Label = PdfLabel(lPdfMember, "lblmovement"), Value = supersetPdfExercise.Exercise.Movement.Trim()},
                                             new { Label = PdfLabel(lPdfMember, "lblendposition"), Value = supersetPdfExercise.Exercise.EndPosition.Trim()}
                                        };

                                        foreach (var lDesc in descriptions)
                                        {
                                            // Only non-empty texts get a block. The Trim above
                                            // already turned whitespace-only texts into empty
                                            // strings.
                                            if (!string.IsNullOrEmpty(lDesc.Value))
                                            {
                                                PdfPTable descriptionTable = new PdfPTable(1)
                                                {
                                                    WidthPercentage = 100f
                                                };
                                                descriptionTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                                                PdfPCell cell = new PdfPCell();
                                                Phrase phrase = new Phrase();
                                                phrase.Add(new iTextSharp.text.Chunk(lDesc.Label + "\n", new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 12, iTextSharp.text.Font.NORMAL, FromHex("#000000"))));
                                                phrase.Add(new iTextSharp.text.Chunk(lDesc.Value, new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 10, iTextSharp.text.Font.NORMAL, FromHex("#686868"))));
                                                cell.AddElement(phrase);
                                                cell.CellEvent = new RoundedBorderEvent(2f, FromHex("#F5F7FA"));
                                                cell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                                                cell.PaddingTop = 2f;
                                                cell.PaddingBottom = 6f;
                                                cell.PaddingLeft = 10f;
                                                cell.PaddingRight = 10f;
                                                descriptionTable.AddCell(cell);
                                                rightInner.AddCell(descriptionTable);
                                            }
                                        }

                                        PdfPCell rightContainer = new PdfPCell(rightInner)
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                            PaddingLeft = 0f,
                                            PaddingRight = 0f,
                                            PaddingBottom = 5f,
                                            VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP,
                                        };
                                        exerciseTable.AddCell(rightContainer);

                                        PdfPCell outerCell = new PdfPCell(exerciseTable)
                                        {
                                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                                            Padding = 0f
                                        };
                                        // Each entry becomes one row of the superset box, followed
                                        // by the grey divider row below.
                                        supersetHeaderTable.AddCell(outerCell);

                                        // Table for separation line
                                        PdfPCell lineCell = new PdfPCell()
                                        {
                                            Border = PdfPCell.NO_BORDER,
                                            BackgroundColor = FromHex("#E7E7E7"),
                                            FixedHeight = 1f,
                                            PaddingTop = 6f,
                                            PaddingBottom = 6f,
                                            Colspan = 1
                                        };
                                        supersetHeaderTable.AddCell(lineCell);

                                        supersetExerciseCounter++;
                                    }

                                    PdfPCell borderCell = new PdfPCell(supersetHeaderTable)
                                    {
                                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                                        BorderWidth = 1f,
                                        BorderColor = new iTextSharp.text.BaseColor(230, 230, 230),
                                        Padding = 12f
                                    };
                                    borderCell.CellEvent = new RoundedBorderEvent(2f, null);
                                    // The superset box enters the grid as a single cell, so it
                                    // counts once toward exCounter.
                                    gridTable.AddCell(borderCell);

                                    exCounter++;
                                    htmlCounter++;

                                    continue;
                                }

                                // A normal exercise becomes a compact card in the next free grid
                                // column.
                                string compactExerciseTitle = string.Format("{0}. {1}", htmlCounter, ex.Exercise.Description);
                                AddExerciseCardCompactLayout(gridTable, ex, compactExerciseTitle, group.Key, lPdfMember, lClub);

                                exCounter++;
                                htmlCounter++;
                            }
                            // Füge ggf. leere Zelle hinzu, falls ungerade
                            if (exCounter % 2 == 1)
                            {
                                // PdfPTable only renders complete rows, so with an odd number of
                                // cards the last row needs this empty filler. Example: 5 cards
                                // give two full rows plus a third row of one card and this filler.
                                PdfPCell emptyCell = new PdfPCell(new Phrase(""))
                                {
                                    Border = iTextSharp.text.Rectangle.NO_BORDER
                                };
                                gridTable.AddCell(emptyCell);
                            }
	                            // Spacing is set again just before the grid is added, replacing
	                            // the values from its initializer.
	                            gridTable.SpacingBefore = 2f;
	                            gridTable.SpacingAfter = 2f;
	                            gridTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER; // clean outer border

	                            // The grid is added once per day, after all its cards and superset
	                            // boxes are in place.
	                            document.Add(gridTable);
                        }
                    }
                    else
                    {
                        // With no exercises, a centred message is drawn directly on the page
                        // canvas at absolute coordinates. It is not part of the document flow, so
                        // it ignores the header card's position.
                        string noExercisesFoundText = PdfLabel(lPdfMember, "lblNoExercisesFound");
                        iTextSharp.text.pdf.ColumnText.ShowTextAligned(
                            writer.DirectContent,
                            iTextSharp.text.Element.ALIGN_CENTER,
                            new iTextSharp.text.Phrase(
                                noExercisesFoundText,
                                new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 15, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(32, 32, 32))
                            ),
                            document.PageSize.Width / 2,
                            (document.PageSize.Height / 2) + 56, //+56 because of footer space
                            0
                        );
                    }


                    // Closing the document finishes the PDF and writes it into ms. The writer is
                    // closed afterwards.
                    document.Close();
                    writer.Close();
                }
                catch (Exception ex)
                {
                    // Any failure, including image or font errors not caught earlier, is logged
                    // and returns null. Callers must handle a null result.
                    InsertLoggingError(ex, false, "MemberScheme.GeneratePDF");
                    return null;
                }

                // MemoryStream.ToArray still works after the stream has been closed, so the bytes
                // can be read even though the writer may have closed it.
                return ms.ToArray();
            }


        }

        /// <summary>
        /// Renders the pictures of an exercise (up to <paramref name="aMaxPictures"/>, in sequence order) into a single image cell.
        /// Each picture is resized to <paramref name="aWidthPx"/> pixels wide with its aspect ratio clamped, rounded and
        /// flattened onto white. Falls back to the club logo when the exercise has no pictures, then to an empty cell.
        /// </summary>
        private PdfPCell CreateExerciseImagesCell(Exercise aExercise, Club aClub, float aPadding, int aMaxPictures = int.MaxValue, int aWidthPx = 400)
        {
            // Rendered pictures are collected first so the cell shape can be chosen by count: one
            // picture, several stacked pictures, or a fallback.
            var lImages = new System.Collections.Generic.List<iTextSharp.text.Image>();
            // A null exercise or picture collection gives null here and goes straight to the logo
            // fallback.
            var lPictures = aExercise?.Pictures?.GetData();
            if (lPictures != null)
            {
                // Deleted rows are skipped, the rest are ordered by sequence_no, and at most
                // aMaxPictures are taken. The compact card passes 1, so it shows only the first
                // picture.
                foreach (DLFitness.STEXERCISEPICTURERow lPictureRow in lPictures.Cast<DLFitness.STEXERCISEPICTURERow>()
                             .Where(r => r.RowState != System.Data.DataRowState.Deleted)
                             .OrderBy(r => r.sequence_no)
                             .Take(aMaxPictures))
                {
                    try
                    {
                        using ExercisePicture lPicture = new ExercisePicture(ConnectedUser, lPictureRow);
                        System.Drawing.Image? lImage = lPicture.Image;
                        // A picture row without an image is skipped rather than failing the whole
                        // cell.
                        if (lImage == null)
                        {
                            continue;
                        }
                        using System.Drawing.Bitmap lBmp = new System.Drawing.Bitmap(lImage);
                        // Height follows the source aspect ratio, clamped to between 13/20 and
                        // 17/20 of the width. With width 400 the band is 260 to 340: a 1000×800
                        // source gives 320 and is kept, a 1000×500 source gives 200 and is raised
                        // to 260, and a square source gives 400 and is lowered to 340. The corner
                        // radius is 4.5 % of the width, 18 at 400 px.
                        int lWidthPx = aWidthPx;
                        // Keep the original aspect ratio, clamped to a sane band for odd sizes.
                        int lHeightPx = Math.Max(lWidthPx * 13 / 20, Math.Min(lWidthPx * 17 / 20,
                            (int)Math.Round(lWidthPx * (double)lBmp.Height / lBmp.Width)));
                        using System.Drawing.Image lResized = ClubUtilities.CreateSmoothRoundedCenteredImage(
                            lBmp, lWidthPx, lHeightPx, lWidthPx * 0.045f);
                        // JPEG carries no alpha, so flatten the transparent rounded corners onto white
                        // instead of letting them render black in the PDF.
                        using System.Drawing.Bitmap lFlat = new System.Drawing.Bitmap(lResized.Width, lResized.Height);
                        using (System.Drawing.Graphics lFlatGfx = System.Drawing.Graphics.FromImage(lFlat))
                        {
                            lFlatGfx.Clear(System.Drawing.Color.White);
                            lFlatGfx.DrawImage(lResized, 0, 0, lResized.Width, lResized.Height);
                        }
                        using System.IO.MemoryStream lStream = new System.IO.MemoryStream();
                        // Saved as JPEG after flattening, so each picture ends up opaque with
                        // white corners.
                        lFlat.Save(lStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        iTextSharp.text.Image lPdfImage = iTextSharp.text.Image.GetInstance(lStream.ToArray());
                        lPdfImage.Alignment = Element.ALIGN_CENTER;
                        lImages.Add(lPdfImage);
                    }
                    catch
                    {
                        // skip a single picture that cannot be rendered
                    }
                }
            }

            // A single picture fills its cell; the true argument fits the image to the cell width.
            if (lImages.Count == 1)
            {
                return new PdfPCell(lImages[0], true)
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = aPadding,
                    VerticalAlignment = Element.ALIGN_TOP,
                    HorizontalAlignment = Element.ALIGN_LEFT
                };
            }

            // Several pictures are stacked in a one-column table with 6 points between them and
            // none after the last.
            if (lImages.Count > 1)
            {
                PdfPTable lImagesTable = new PdfPTable(1) { WidthPercentage = 100f };
                for (int lIndex = 0; lIndex < lImages.Count; lIndex++)
                {
                    lImagesTable.AddCell(new PdfPCell(lImages[lIndex], true)
                    {
                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                        Padding = 0,
                        PaddingBottom = (lIndex < lImages.Count - 1) ? 6f : 0f,
                        HorizontalAlignment = Element.ALIGN_LEFT
                    });
                }
                return new PdfPCell(lImagesTable)
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = aPadding,
                    VerticalAlignment = Element.ALIGN_TOP
                };
            }

            // No exercise pictures: club logo, then empty fallback
            if (aClub?.Image != null)
            {
                // The logo is used only when no picture rendered. Any failure here falls through
                // to the empty cell.
                try
                {
                    using (System.IO.MemoryStream lLogoMs = new System.IO.MemoryStream())
                    {
                        aClub.Image.Save(lLogoMs, aClub.Image.RawFormat);
                        iTextSharp.text.Image lLogo = iTextSharp.text.Image.GetInstance(lLogoMs.ToArray());
                        // The logo is scaled to fit within 100×100 points while keeping its
                        // proportions.
                        lLogo.ScaleToFit(100f, 100f);
                        return new PdfPCell(lLogo, true)
                        {
                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                            Padding = aPadding,
                            VerticalAlignment = Element.ALIGN_TOP,
                            HorizontalAlignment = Element.ALIGN_LEFT
                        };
                    }
                }
                catch
                {
                    // fall through to the empty cell
                }
            }

            // Last fallback: an empty cell with 24 points of padding, so the image column still
            // has some height.
            return new PdfPCell(new Phrase(""))
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 24f
            };
        }

        /// <summary>
        /// Full exercise layout: image left, title + tags + description right —
        /// grouping, material, duration/level strings and picture rendering.
        /// </summary>
        private void AddExerciseCardFullLayout(iTextSharp.text.Document doc,
                                               MemberSchemeExercise ex,
                                               string exerciseTitle,
                                               int groupKey,
                                               int sequenceNo,
                                               Member? lPdfMember,
                                               Club? lClub)
        {
            // Style palette
            var colorText = new iTextSharp.text.BaseColor(33, 37, 41); // #212529
            var colorDim = new iTextSharp.text.BaseColor(65, 72, 80); // #414850
            var colorMuted = new iTextSharp.text.BaseColor(108, 117, 125); // #6C757D
            var colorSurface = new iTextSharp.text.BaseColor(245, 247, 250); // #F5F7FA
            var colorLine = new iTextSharp.text.BaseColor(226, 230, 234); // #E2E6EA

            // Fonts are built for every card. Sizes here are larger than in the compact card
            // because this card spans the whole page width.
            var titleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 14f, iTextSharp.text.Font.BOLD, colorText);
            var chipFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 10f, iTextSharp.text.Font.BOLD, colorDim);
            var tinyFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9f, iTextSharp.text.Font.NORMAL, colorMuted);
            var bodyFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9.5f, iTextSharp.text.Font.NORMAL, colorDim);
            var blockTitleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 10f, iTextSharp.text.Font.BOLD, colorText);
            var blockTextFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9.5f, iTextSharp.text.Font.NORMAL, colorDim);
            var metricLabelFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8.5f, iTextSharp.text.Font.BOLD, colorMuted);
            var metricValueFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 10.5f, iTextSharp.text.Font.BOLD, colorText);

            // Full text width of this card's column: page width minus margins minus the image column.
            float lTextWidth = (doc.PageSize.Width - doc.LeftMargin - doc.RightMargin) * 0.66f - 14f;

            // Image + content table
            PdfPTable lExerciseTable = new PdfPTable(2) { WidthPercentage = 100f, KeepTogether = true };
            // Image column 34 %, content column 66 %. The text width used for chips and info
            // blocks follows from that: on A4, 595 minus 50 points of margins is 545, times 0.66
            // gives about 359.7, minus 14 gives about 345.7 points.
            lExerciseTable.SetWidths(new float[] { 0.34f, 0.66f });

            // Left: framed image
            lExerciseTable.AddCell(CreateFramedCell(CreateExerciseImagesCell(ex.Exercise, lClub, 4f), colorLine, 8f));

            // Right: title + muscle group / material chips + meta lines + position blocks,
            // stacked as one inset column so the image keeps row height.
            PdfPTable lContentTable = new PdfPTable(1) { WidthPercentage = 100f };
            // The title string arrives already numbered from GeneratePDF, for example "3. Squat".
            lContentTable.AddCell(new PdfPCell(new Phrase(exerciseTitle, titleFont))
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                PaddingTop = 2f,
                PaddingBottom = 6f
            });

            // Muscle groups are translated and deduplicated by their translated text. Blank
            // translations and unknown group ids are dropped.
            var lGroups = new List<string>();
            if (ex.Exercise.Groups != null)
            {
                foreach (DLFitness.STEXERCISEGROUPRow lGroup in ex.Exercise.Groups)
                {
                    if (lGroup == null) continue;
                    var lGroupObj = this.ConnectedUser.ExerciseGroups.FindById(lGroup.group_id);
                    var lGroupTranslation = lGroupObj?.DescriptionTranslation(PdfLanguageId(lPdfMember));
                    if (!string.IsNullOrWhiteSpace(lGroupTranslation) && !lGroups.Contains(lGroupTranslation))
                    {
                        lGroups.Add(lGroupTranslation);
                    }
                }
            }

            string lMaterial = string.Empty;
            if (ex.Exercise.Materials != null)
            {
                // No break in this loop, so the last matching material with a known Material
                // supplies the text. The compact card stops at the first instead.
                foreach (DLFitness.STEXERCISEMATERIALRow lMaterialRow in ex.Exercise.Materials)
                {
                    if (lMaterialRow == null || lMaterialRow.exercise_id != ex.ExerciseId) continue;
                    var lMaterialObj = this.ConnectedUser.Materials.FindById(lMaterialRow.material_id);
                    if (lMaterialObj != null)
                    {
                        lMaterial = lMaterialObj.DescriptionTranslation(PdfLanguageId(lPdfMember));
                    }
                }
            }
            // Weight for this plan's progression day
            string lLoadText = string.Empty;
            // Only a positive weight for the day-indexed set produces load text. Here kg is
            // written as " kg" with a space, unlike PdfLoadText.
            if (ex.HasWeights && ex.get_Weight(ex.Program) > 0)
            {
                decimal lW = ex.get_Weight(ex.Program);
                var lNum = lW % 1 == 0 ? lW.ToString("0") : lW.ToString("0.##");
                lLoadText = ex.get_WeightUnit(ex.Program) == "% 1RM" ? lNum + "% 1RM" : lNum + " kg";
            }

            // Material and load are joined with "  ·  ", empty parts dropped. Example: "Dumbbell
            // ·  20 kg". As passed here, that text is drawn with chipFont and the group chips with
            // tinyFont.
            PdfPTable lBadgeRow = CreateExerciseChipRow(
                string.Join("  ·  ", new[] { lMaterial, lLoadText }.Where(s => !string.IsNullOrWhiteSpace(s))),
                lGroups, chipFont, tinyFont, lTextWidth, colorLine);
            // CreateExerciseChipRow returns null when there is neither material text nor any
            // group, and then no row is added.
            if (lBadgeRow != null)
            {
                lContentTable.AddCell(new PdfPCell(lBadgeRow) { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0, PaddingBottom = 8f });
            }

            // Meta line
            var lMetaParts = new List<string>();
            // Level and duration form one line, for example "<lbllevel> 2   |   <LBLDURATION>
            // <duration>"; the line is omitted when neither is present.
            if (ex.HasLevel)
            {
                lMetaParts.Add(string.Format("{0} {1}", PdfLabel(lPdfMember, "lbllevel"), ex.Level));
            }
            if (ex.HasDuration)
            {
                lMetaParts.Add(PdfLabel(lPdfMember, "LBLDURATION") + " " + ex.DurationString(PdfLanguageId(lPdfMember)));
            }
            if (lMetaParts.Count > 0)
            {
                lContentTable.AddCell(new PdfPCell(new Phrase(string.Join("   |   ", lMetaParts), bodyFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 6f
                });
            }
            // A whitespace-only note is skipped; otherwise the trimmed note is printed as its own
            // line.
            if (!string.IsNullOrWhiteSpace(ex.Note))
            {
                lContentTable.AddCell(new PdfPCell(new Phrase(ex.Note.Trim(), bodyFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 6f
                });
            }

            // Prescribed load table (Series, Weight, Sets, Repeats, Rest) — materials are not repeated here
            var lMetricsTable = CreateExerciseMetricsTable(ex, lPdfMember, metricLabelFont, metricValueFont, colorSurface, colorLine);
            // The metrics table is null when no load column exists or no set has a value, and then
            // nothing is added.
            if (lMetricsTable != null)
            {
                lContentTable.AddCell(new PdfPCell(lMetricsTable) { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0, PaddingBottom = 8f });
            }

            // Position info blocks: bordered cards with an icon column and the label + text.
            var lInfos = new List<(string Label, string Value, PdfInfoIcon Icon)>
            {
                (PdfLabel(lPdfMember, "lblbeginposition"), ex.Exercise.StartPosition, PdfInfoIcon.Start),
                (PdfLabel(lPdfMember, "lblmovement"), ex.Exercise.Movement, PdfInfoIcon.Movement),
                (PdfLabel(lPdfMember, "lblendposition"), ex.Exercise.EndPosition, PdfInfoIcon.End)
            };
            // Left column for the icons; right column keeps the position text readable.
            float lIconColWidth = 30f;
            // Blank position texts are skipped. Each remaining one becomes a card with an icon
            // column and the label above the text.
            foreach (var lInfo in lInfos)
            {
                if (string.IsNullOrWhiteSpace(lInfo.Value))
                {
                    continue;
                }
                var lInfoTable = new PdfPTable(2) { WidthPercentage = 100f };
                // The widths are relative, so only the ratio matters: about 30 to 295.7 with the
                // full-layout text width above.
                lInfoTable.SetWidths(new float[] { lIconColWidth, lTextWidth - lIconColWidth - 20f });
                // Icon cell draws its own icon (PdfInfoIconEvent)
                const float lIconCircleSize = 22f;
                // The icon cell holds only a space. PdfInfoIconEvent draws the icon, and
                // MinimumHeight keeps room for the 22-point circle.
                lInfoTable.AddCell(new PdfPCell(new Phrase(" "))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    MinimumHeight = lIconCircleSize,
                    CellEvent = new PdfInfoIconEvent(lInfo.Icon)
                });
                var lTextCell = new PdfPCell
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingTop = 1f
                };
                lTextCell.AddElement(new Paragraph(lInfo.Label, blockTitleFont) { Leading = 12f });
                lTextCell.AddElement(new Paragraph(lInfo.Value.Trim(), blockTextFont) { Leading = 13f, SpacingBefore = 1f });
                lInfoTable.AddCell(lTextCell);
                // PdfCardEvent draws the shaded rounded background and border behind each info
                // card.
                var lInfoCard = new PdfPCell(lInfoTable)
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    PaddingTop = 9f,
                    PaddingBottom = 10f,
                    PaddingLeft = 10f,
                    PaddingRight = 10f,
                    CellEvent = new PdfCardEvent(colorSurface, colorLine, 8f, 0f, 3f)
                };
                lContentTable.AddCell(lInfoCard);
            }

            // Bottom padding so the text block doesn't run into the card edge
            lContentTable.AddCell(new PdfPCell(new Phrase(string.Empty))
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                FixedHeight = 0.1f
            });

            // The content column is inset 14 points from the framed image.
            lExerciseTable.AddCell(new PdfPCell(lContentTable)
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                PaddingLeft = 14f
            });

            // No card around the layout — just the content followed by a full-width separation line below.
            doc.Add(lExerciseTable);

            // A one-cell table whose top border is the separator line between full-layout cards,
            // spaced 14 points above and 16 below.
            PdfPTable lSepTable = new PdfPTable(1) { WidthPercentage = 100f, SpacingBefore = 14f, SpacingAfter = 16f };
            lSepTable.AddCell(new PdfPCell
            {
                Border = iTextSharp.text.Rectangle.TOP_BORDER,
                BorderColorTop = colorLine,
                BorderWidthTop = 0.75f,
                FixedHeight = 1f,
                Padding = 0
            });
            doc.Add(lSepTable);
        }

        /// <summary>
        /// Wraps a cell in a single-column frame with a rounded border.
        /// </summary>
        private static PdfPCell CreateFramedCell(PdfPCell aContent, iTextSharp.text.BaseColor aLine, float aRadius)
        {
            // The content's CellEvent is replaced with a border-only card (null fill), and any
            // event already set on the cell is lost. The frame table is added with AddElement so
            // the rounded border wraps the content table, not the whole outer cell.
            aContent.CellEvent = new PdfCardEvent(null, aLine, aRadius, 0f, 0f);
            PdfPTable lCellFrame = new PdfPTable(1) { WidthPercentage = 100f };
            lCellFrame.AddCell(aContent);
            var lCell = new PdfPCell { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0, VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP };
            lCell.AddElement(lCellFrame);
            return lCell;
        }


        /// <summary>
        /// Material (icon column + text) followed by pill chips for muscle groups, all in one row.
        /// Returns null when there is nothing to show; falls back to one plain line when the content
        /// is wider than the column.
        /// </summary>
        private static PdfPTable CreateExerciseChipRow(string aMaterial,
                                                       List<string> aGroups,
                                                       iTextSharp.text.Font aMaterialFont,
                                                       iTextSharp.text.Font aChipFont,
                                                       float aAvailableWidth,
                                                       iTextSharp.text.BaseColor aLine,
                                                       float aChipHeight = 18f)
        {
            // Returns null when there is nothing to show, so callers can skip the row entirely.
            bool hasMaterial = !string.IsNullOrWhiteSpace(aMaterial);
            if (!hasMaterial && aGroups.Count == 0)
            {
                return null;
            }

            // The base fonts are needed to measure text widths in points before choosing the
            // widths.
            var lMatBase = aMaterialFont.GetCalculatedBaseFont(false);
            var lChipBase = aChipFont.GetCalculatedBaseFont(false);
            // Each chip gets its text width plus the chip height plus 4 points, leaving room for
            // the rounded ends. With the default 18 that is 22 points.
            float lChipInset = aChipHeight + 4f;

            var lWidths = new List<float>();
            if (hasMaterial)
            {
                lWidths.Add(18f); // icon column
                // The material takes an 18-point icon column plus its text width plus 14 points of
                // spacing.
                lWidths.Add(lMatBase.GetWidthPoint(aMaterial, aMaterialFont.Size) + 14f);
            }
            foreach (var lGroup in aGroups)
            {
                lWidths.Add(lChipBase.GetWidthPoint(lGroup, aChipFont.Size) + lChipInset);
            }

            float lTotal = lWidths.Sum();
            // If the measured chips do not fit, everything goes on one wrapped line with groups
            // separated by "  ·  ". Example: a 345.7-point column with widths summing to 380 takes
            // this path.
            if (lTotal > aAvailableWidth)
            {
                PdfPTable lFallbackTable = new PdfPTable(1) { WidthPercentage = 100f };
                Phrase lFallbackPhrase = new Phrase();
                if (hasMaterial)
                {
                    lFallbackPhrase.Add(new Chunk(aMaterial + "   ", aMaterialFont));
                }
                lFallbackPhrase.Add(new Chunk(string.Join("  ·  ", aGroups), aChipFont));
                lFallbackTable.AddCell(new PdfPCell(lFallbackPhrase) { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0 });
                return lFallbackTable;
            }

            // Padding cell soaks the remaining width so the chips pack to the left
            lWidths.Add(aAvailableWidth - lTotal);

            // A final filler column takes the remaining width, which is 0 when the chips fit
            // exactly. TotalWidth with LockedWidth makes the widths absolute points, so each chip
            // is exactly as wide as measured.
            PdfPTable lChipRow = new PdfPTable(lWidths.Count) { TotalWidth = aAvailableWidth, LockedWidth = true };
            lChipRow.SetWidths(lWidths.ToArray());

            if (hasMaterial)
            {
                // Material icon
                lChipRow.AddCell(new PdfPCell(new Phrase(" "))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    MinimumHeight = aChipHeight,
                    CellEvent = new PdfInfoIconEvent(PdfInfoIcon.Material)
                });
                // Material reads as small bold copy beside the chips
                lChipRow.AddCell(new PdfPCell(new Phrase(aMaterial, aMaterialFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 2f,
                    VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                });
            }

            // PdfCardEvent draws each chip as a pill, with radius half the chip height. The
            // padding of height/6 on top and height/3 below nudges the text up inside the pill.
            foreach (var lGroup in aGroups)
            {
                var lCell = new PdfPCell(new Phrase(lGroup, aChipFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER,
                    VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE,
                    Padding = 0,
                    PaddingTop = aChipHeight / 6f,
                    PaddingBottom = aChipHeight / 3f,
                    MinimumHeight = aChipHeight,
                    CellEvent = new PdfCardEvent(new iTextSharp.text.BaseColor(241, 243, 245), aLine, aChipHeight / 2f, 3f, 0f)
                };
                lChipRow.AddCell(lCell);
            }
            // Fills the last column so the row is complete. PdfPTable does not render incomplete
            // rows.
            lChipRow.AddCell(new PdfPCell(new Phrase(" ")) { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0 });
            return lChipRow;
        }

        /// <summary>
        /// Metrics load table (Series · Weight · Sets · Repeats · Rest) with a clean bordered design.
        /// Returns null when the exercise carries no load columns at all.
        /// <paramref name="aSeriesHeader"/> overrides the first column header (defaults to the
        /// "Series" label; compact layout uses "#"); <paramref name="aCellPadding"/> sets vertical padding.
        /// </summary>
        private PdfPTable CreateExerciseMetricsTable(MemberSchemeExercise ex, Member? lPdfMember,
                                                     iTextSharp.text.Font aLabelFont, iTextSharp.text.Font aValueFont,
                                                     iTextSharp.text.BaseColor aSurface, iTextSharp.text.BaseColor aLine,
                                                     string aSeriesHeader = null, float aCellPadding = 4f)
        {
            // A column is added only for features the exercise has, in the order weight, sets,
            // repeats, rest, with the series column put first later.
            var lHeaders = new List<string>();
            var lRowValues = new List<List<string>>();

            if (ex.HasWeights)
            {
                lHeaders.Add(PdfLabel(lPdfMember, "lblweight") + " (kg)");
            }
            if (ex.HasSets)
            {
                lHeaders.Add(PdfLabel(lPdfMember, "lblsets"));
            }
            if (ex.HasRepeats)
            {
                lHeaders.Add(PdfLabel(lPdfMember, "lblRepeats"));
            }
            if (ex.HasRestTime)
            {
                lHeaders.Add(PdfLabel(lPdfMember, "lblrest") + " (sec)");
            }
            // Without any load feature there is no table at all.
            if (lHeaders.Count == 0)
            {
                return null;
            }
            // The first header is the given override, "#" in the compact card, or the translated
            // series label.
            lHeaders.Insert(0, aSeriesHeader ?? PdfLabel(lPdfMember, "lblworkoutseries"));

            // Up to eight series are examined, one table row each. Every getter is wrapped in its
            // own try, so a failing set leaves an empty value instead of aborting the table.
            for (int lSerie = 1; lSerie <= 8; lSerie++)
            {
                string lWeight = string.Empty;
                string lSets = string.Empty;
                string lRepeats = string.Empty;

                // The weight uses plain decimal.ToString without PdfLoadText's rounding, plus the
                // "% 1RM" suffix where that set's unit asks for it.
                try { if (ex.get_HasWeight(lSerie)) { var lSerieWeight = ex.get_Weight(lSerie); lWeight = lSerieWeight.ToString() + PdfPercentSuffix(ex.get_WeightUnit(lSerie)); } } catch { }
                try { if (ex.get_HasSets(lSerie)) { var lSerieSets = ex.get_Sets(lSerie); lSets = lSerieSets.ToString(); } } catch { }
                try { if (ex.get_HasRepeats(lSerie)) { lRepeats = ex.get_Repeats(lSerie).ToString(); } } catch { }

                // A series with no weight, sets or repeats is skipped. The rest value alone never
                // creates a row.
                if (string.IsNullOrWhiteSpace(lWeight) &&
                    string.IsNullOrWhiteSpace(lSets) &&
                    string.IsNullOrWhiteSpace(lRepeats))
                {
                    continue;
                }

                // Each row starts with its series number. Columns are added under the same flags
                // as the headers, so the cell count per row matches the header count.
                var lRowValue = new List<string> { lSerie.ToString() };
                if (ex.HasWeights)
                {
                    lRowValue.Add(lWeight);
                }
                if (ex.HasSets)
                {
                    lRowValue.Add(lSets);
                }
                if (ex.HasRepeats)
                {
                    lRowValue.Add(lRepeats);
                }
                if (ex.HasRestTime)
                {
                    // The same exercise-level rest, in total seconds (for example 90), is repeated
                    // on every row.
                    lRowValue.Add(ex.RestTime.TotalSeconds.ToString());
                }
                lRowValues.Add(lRowValue);
            }

            // Headers without a single data row also give null.
            if (lRowValues.Count == 0)
            {
                return null;
            }

            // Example: an exercise with weights and repeats gives three columns: series, weight
            // (kg) and repeats.
            PdfPTable lMetricsTable = new PdfPTable(lHeaders.Count) { WidthPercentage = 100f };
            foreach (var lLabel in lHeaders)
            {
                // Header cells are shaded with the surface colour; value cells below have borders
                // only.
                lMetricsTable.AddCell(new PdfPCell(new Phrase(lLabel, aLabelFont))
                {
                    BackgroundColor = aSurface,
                    BorderColor = aLine,
                    BorderWidth = 0.75f,
                    HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER,
                    VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE,
                    PaddingTop = aCellPadding,
                    PaddingBottom = aCellPadding + 2f
                });
            }
            foreach (var lRow in lRowValues)
            {
                foreach (var lValue in lRow)
                {
                    lMetricsTable.AddCell(new PdfPCell(new Phrase(lValue, aValueFont))
                    {
                        BorderColor = aLine,
                        BorderWidth = 0.75f,
                        HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER,
                        VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE,
                        PaddingTop = aCellPadding,
                        PaddingBottom = aCellPadding + 2f
                    });
                }
            }
            return lMetricsTable;
        }

        /// <summary>
        /// Compact exercise block for the 2-column layout (half of the full width, so fonts and paddings are smaller):
        /// the title above, a small thumbnail next to the info and the prescribed load table.
        /// </summary>
        private void AddExerciseCardCompactLayout(PdfPTable gridTable,
                                                  MemberSchemeExercise ex,
                                                  string exerciseTitle,
                                                  int groupKey,
                                                  Member? lPdfMember,
                                                  Club? lClub)
        {
            // Style palette (shared with the full layout)
            var colorText = new iTextSharp.text.BaseColor(33, 37, 41);   // #212529
            var colorDim = new iTextSharp.text.BaseColor(65, 72, 80);    // #414850
            var colorMuted = new iTextSharp.text.BaseColor(108, 117, 125); // #6C757D
            var colorSurface = new iTextSharp.text.BaseColor(247, 248, 250); // #F7F8FA
            var colorLine = new iTextSharp.text.BaseColor(226, 230, 234); // #E2E6EA

            // Smaller fonts than the full card, because each compact card occupies half the page
            // width.
            var titleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 11.5f, iTextSharp.text.Font.BOLD, colorText);
            var chipFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8.5f, iTextSharp.text.Font.BOLD, colorDim);
            var tinyFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 7.5f, iTextSharp.text.Font.NORMAL, colorMuted);
            var bodyFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8.5f, iTextSharp.text.Font.NORMAL, colorDim);
            var blockTitleFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8.5f, iTextSharp.text.Font.BOLD, colorText);
            var blockTextFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8.5f, iTextSharp.text.Font.NORMAL, colorDim);
            var metricLabelFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 7.5f, iTextSharp.text.Font.BOLD, colorMuted);
            var metricValueFont = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 9f, iTextSharp.text.Font.BOLD, colorText);

            // Full text width of a compact column: half page width minus column gap, outer padding and image column.
            float lPageWidth = iTextSharp.text.PageSize.A4.Width - 50f;
            // On A4: 595 minus 50 is 545, halved is 272.5, minus 14 is 258.5, times 0.7 is about
            // 180.95, minus 8 gives about 172.95 points for chips.
            float lTextWidth = (lPageWidth / 2f - 14f) * 0.7f - 8f;

            // Two columns for the image and text split, with a full-width title row first.
            PdfPTable lExerciseTable = new PdfPTable(2) { WidthPercentage = 100f };
            // Image column 30%, text column 70%.
            lExerciseTable.SetWidths(new float[] { 0.3f, 0.7f });

            // Title spans the full card width above the image/text split.
            lExerciseTable.AddCell(new PdfPCell(new Phrase(exerciseTitle, titleFont))
            {
                Colspan = 2,
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                PaddingBottom = 6f
            });

            // Left column: framed image cell (first picture only).
            // Exercises without a picture fall back to the club logo, then to an empty framed cell.
            lExerciseTable.AddCell(CreateFramedCell(CreateExerciseImagesCell(ex.Exercise, lClub, 2.5f, 1, 240), colorLine, 6f));

            // Right column: chips + meta + metrics + positions stacked as one inset table
            PdfPTable lContentTable = new PdfPTable(1) { WidthPercentage = 100f };

            // Chip row: muscle group + material + the plan's progression weight for this plan's day
            var lGroups = new List<string>();
            // Groups are translated and deduplicated exactly as in the full card.
            if (ex.Exercise.Groups != null)
            {
                foreach (DLFitness.STEXERCISEGROUPRow lGroup in ex.Exercise.Groups)
                {
                    if (lGroup == null) continue;
                    var lGroupObj = this.ConnectedUser.ExerciseGroups.FindById(lGroup.group_id);
                    var lGroupTranslation = lGroupObj?.DescriptionTranslation(PdfLanguageId(lPdfMember));
                    if (!string.IsNullOrWhiteSpace(lGroupTranslation) && !lGroups.Contains(lGroupTranslation))
                    {
                        lGroups.Add(lGroupTranslation);
                    }
                }
            }
            string lMaterial = string.Empty;
            if (ex.Exercise.Materials != null)
            {
                foreach (DLFitness.STEXERCISEMATERIALRow lMaterialRow in ex.Exercise.Materials)
                {
                    // Here the break below makes the first matching material win.
                    if (lMaterialRow == null || lMaterialRow.exercise_id != ex.ExerciseId) continue;
                    var lMaterialObj = this.ConnectedUser.Materials.FindById(lMaterialRow.material_id);
                    if (lMaterialObj != null)
                    {
                        lMaterial = lMaterialObj.DescriptionTranslation(PdfLanguageId(lPdfMember));
                        break;
                    }
                }
            }
            // Weight for this plan's progression day
            string lLoadText = string.Empty;
            // Load text for the day-indexed set, written with " kg" or "% 1RM" as in the full
            // card.
            if (ex.HasWeights && ex.get_Weight(ex.Program) > 0)
            {
                decimal lW = ex.get_Weight(ex.Program);
                var lNum = lW % 1 == 0 ? lW.ToString("0") : lW.ToString("0.##");
                lLoadText = ex.get_WeightUnit(ex.Program) == "% 1RM" ? lNum + "% 1RM" : lNum + " kg";
            }

        // A 15-point chip height, smaller than the default 18, fits the narrower column.
        PdfPTable lBadgeRow = CreateExerciseChipRow(
            string.Join("  ·  ", new[] { lMaterial, lLoadText }.Where(s => !string.IsNullOrWhiteSpace(s))),
            lGroups, chipFont, tinyFont, lTextWidth, colorLine, 15f);
        if (lBadgeRow != null)
        {
            lContentTable.AddCell(new PdfPCell(lBadgeRow) { Border = iTextSharp.text.Rectangle.NO_BORDER, Padding = 0, PaddingBottom = 5f });
        }

            // Meta line
            var lMetaParts = new List<string>();
            // Same level and duration line as the full card, with tighter spacing below it.
            if (ex.HasLevel)
            {
                lMetaParts.Add(string.Format("{0} {1}", PdfLabel(lPdfMember, "lbllevel"), ex.Level));
            }
            if (ex.HasDuration)
            {
                lMetaParts.Add(PdfLabel(lPdfMember, "LBLDURATION") + " " + ex.DurationString(PdfLanguageId(lPdfMember)));
            }
            if (lMetaParts.Count > 0)
            {
                lContentTable.AddCell(new PdfPCell(new Phrase(string.Join("   |   ", lMetaParts), bodyFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 4f
                });
            }
            if (!string.IsNullOrWhiteSpace(ex.Note))
            {
                lContentTable.AddCell(new PdfPCell(new Phrase(ex.Note.Trim(), bodyFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 4f
                });
            }

            // Prescribed load table first (materials are not repeated here), then the position
            // info blocks below it.
            var lMetricsTable = CreateExerciseMetricsTable(ex, lPdfMember, metricLabelFont, metricValueFont, colorSurface, colorLine, "#", 2.5f);
            // The compact table labels the series column "#" and uses 2.5 points of vertical
            // padding.
            if (lMetricsTable != null)
            {
                lContentTable.AddCell(new PdfPCell(lMetricsTable)
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    Padding = 0,
                    PaddingBottom = 5f
                });
            }

            // Info blocks: start position, movement and end position.
            var lInfos = new List<(string Label, string Value)>
            {
                (PdfLabel(lPdfMember, "lblbeginposition"), ex.Exercise.StartPosition),
                (PdfLabel(lPdfMember, "lblmovement"), ex.Exercise.Movement),
                (PdfLabel(lPdfMember, "lblendposition"), ex.Exercise.EndPosition)
            };
            // Compact info blocks have no icon column, only label and text inside a rounded shaded
            // card.
            foreach (var lInfo in lInfos)
            {
                if (string.IsNullOrWhiteSpace(lInfo.Value))
                {
                    continue;
                }
                var lInfoCard = new PdfPCell
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    PaddingTop = 5f,
                    PaddingBottom = 7f,
                    PaddingLeft = 7f,
                    PaddingRight = 7f,
                    CellEvent = new PdfCardEvent(colorSurface, colorLine, 6f, 0f, 2f)
                };
                lInfoCard.AddElement(new Paragraph(lInfo.Label, blockTitleFont) { Leading = 11f });
                lInfoCard.AddElement(new Paragraph(lInfo.Value.Trim(), blockTextFont) { Leading = 11f });
                lContentTable.AddCell(lInfoCard);
            }

            // Bottom padding so the text block doesn't run into the card's bottom edge
            lContentTable.AddCell(new PdfPCell(new Phrase(string.Empty))
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                FixedHeight = 0.1f
            });

            // The content column is inset 8 points from the thumbnail.
            lExerciseTable.AddCell(new PdfPCell(lContentTable)
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 0,
                PaddingLeft = 8f
            });

            // Outer card: rounded thin border
            PdfPCell lCard = new PdfPCell(lExerciseTable)
            {
                Border = iTextSharp.text.Rectangle.NO_BORDER,
                Padding = 7f,
                PaddingTop = 8f,
                VerticalAlignment = iTextSharp.text.Element.ALIGN_TOP,
                CellEvent = new PdfCardEvent(null, colorLine, 8f, 2f, 2f)
            };
            // The whole card occupies one cell of the caller's two-column grid. GeneratePDF counts
            // it toward the odd-cell padding.
            gridTable.AddCell(lCard);
        }


        /// <summary>
        /// Inserts the exact exercises (sets, weight, repeats, rest, level, superset, note, types, per-set rest times)
        /// and days from the club scheme into this member scheme.
        /// </summary>
        /// <param name="aScheme">Source club scheme whose exercises should be cloned.</param>
        public void CloneSchemeToMemberScheme(Scheme aScheme)
        {
            // The order matters. The source id is stored and saved first. Days and exercises are
            // inserted next. The unit and cover copies are SQL updates that join the rows just
            // inserted, so they must follow the insert. The baseline comes last. Each step uses
            // its own adapter or connection, so a failure midway leaves the earlier steps in
            // place.
            SourceSchemeId = aScheme.Id;
            Update();
            InsertExercisesFromScheme(aScheme);
            CopySetUnitsFromScheme(aScheme.Id);
            CopyCoverAndAvoidFromScheme(aScheme.Id);
            StoreSourceBaseline(aScheme.Id);
        }

        /// <summary>
        /// Persists the source snapshot the scheme was copied from, used by the workout builder
        /// to label and diff each loaded workout.
        /// </summary>
        private void StoreSourceBaseline(int aSchemeId)
        {
            try
            {
                // Any failure is reported through SendClubError and swallowed, so cloning still
                // completes without the baseline.
                new WorkoutBuilderStore(ConnectedUser).StoreSourceBaseline(Id, MemberId, aSchemeId);
            }
            catch (Exception ex)
            {
                ConnectedUser.SendClubError($"MemberScheme {Id} source baseline from scheme {aSchemeId}: {ex.Message}");
            }
        }

        /// <summary>Carries over the cover image and the avoid-movements flags from the source scheme — ignored when the DB does not have these columns yet.</summary>
        private void CopyCoverAndAvoidFromScheme(int aSchemeId)
        {
            // COL_LENGTH returns NULL for a missing column, so the update runs only when all four
            // columns exist. Wrapping the UPDATE in sp_executesql compiles it only when it runs,
            // so a database without these columns does not fail when the batch is compiled.
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            using (SqlCommand cmd = new SqlCommand(@"
IF COL_LENGTH('Fitness.STSCHEME', 'cover_url') IS NOT NULL AND COL_LENGTH('Fitness.STMEMBERSCHEME', 'cover_url') IS NOT NULL
   AND COL_LENGTH('Fitness.STSCHEME', 'avoid_movements') IS NOT NULL AND COL_LENGTH('Fitness.STMEMBERSCHEME', 'avoid_movements') IS NOT NULL
    EXEC sp_executesql N'UPDATE m SET m.cover_url = s.cover_url, m.avoid_movements = s.avoid_movements
        FROM Fitness.STMEMBERSCHEME m JOIN Fitness.STSCHEME s ON s.scheme_id = @scheme
        WHERE m.memberscheme_id = @ms', N'@scheme int, @ms int', @scheme, @ms;", conn))
            {
                // The values bind to the outer batch and are forwarded into sp_executesql under
                // the same names.
                cmd.Parameters.AddWithValue("@scheme", aSchemeId);
                cmd.Parameters.AddWithValue("@ms", Id);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Carries over the native set unit (kg/% 1RM) for sets 2–8 from the source scheme — ignored when the unit columns do not exist yet.</summary>
        private void CopySetUnitsFromScheme(int aSchemeId)
        {
            // Builds the SET list for sets 2 to 8 (Range(2, 7)). For set 2 it reads "m.rep_unit_2
            // = ISNULL(s.rep_unit_2, m.rep_unit_2), m.weight_unit_2 = ISNULL(s.weight_unit_2,
            // m.weight_unit_2)". ISNULL keeps the member's value where the source has none. Set 1
            // units travel through the insert itself.
            string lAssignments = string.Join(", ", System.Linq.Enumerable.Range(2, 7).Select(i =>
                string.Format("m.rep_unit_{0} = ISNULL(s.rep_unit_{1}, m.rep_unit_{2}), m.weight_unit_{3} = ISNULL(s.weight_unit_{4}, m.weight_unit_{5})",
                    i, i, i, i, i, i)));
            // Only rep_unit_8 is checked as the marker for the whole unit column family. Rows are
            // matched on day number and exercise sequence number, so this depends on the inserted
            // sequence numbers equalling the source ones.
            using (SqlConnection conn = this.ConnectedUser.GetConnection())
            using (SqlCommand cmd = new SqlCommand(
                "IF COL_LENGTH('Fitness.STSCHEMEEXERCISE', 'rep_unit_8') IS NOT NULL AND COL_LENGTH('Fitness.STMEMBERSCHEMEEXERCISE', 'rep_unit_8') IS NOT NULL " +
                "EXEC sp_executesql N'UPDATE m SET " + lAssignments + " " +
                "        FROM Fitness.STMEMBERSCHEMEEXERCISE m " +
                "        JOIN Fitness.STSCHEMEEXERCISE s ON s.scheme_id = @scheme AND s.program_sequence_no = m.program_sequence_no AND s.sequence_no = m.exercise_sequence_no " +
                "        WHERE m.memberscheme_id = @ms', N'@scheme int, @ms int', @scheme, @ms;", conn))
            {
                cmd.Parameters.AddWithValue("@scheme", aSchemeId);
                cmd.Parameters.AddWithValue("@ms", Id);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces this member scheme's exercises with those of the latest source scheme (explicit update request).
        /// </summary>
        /// <param name="aScheme">Source club scheme to re-apply.</param>
        public void ApplyTemplateChanges(Scheme aScheme)
        {
            // The source days and exercises are read into lists before anything is deleted, then
            // existing exercises and days are removed and the fresh copies inserted.
            // SourceSchemeId is not changed here and Update is not called.
            var lDays = aScheme.SchemeProgramDays.ToList();
            var lExercises = aScheme.Exercises.ToList();
            Exercises?.DeleteAll();
            MemberProgramDays.DeleteAll();
            InsertExercisesFromScheme(lDays, lExercises);
            CopySetUnitsFromScheme(aScheme.Id);
            CopyCoverAndAvoidFromScheme(aScheme.Id);
            StoreSourceBaseline(aScheme.Id);
        }

        private void InsertExercisesFromScheme(Scheme aScheme)
        {
            // Convenience overload that reads the scheme's days and exercises into lists for the
            // main overload.
            InsertExercisesFromScheme(
                aScheme.SchemeProgramDays.ToList(),
                aScheme.Exercises.ToList());
        }

        private void InsertExercisesFromScheme(List<SchemeDay> aDays, List<SchemeExercise> aExercises)
        {
            using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters.STMEMBERSCHEMEDAYTableAdapter lDayAdapter = TableAdapters.MemberSchemeDayTableAdapter;
            using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters.STMEMBERSCHEMEEXERCISETableAdapter lExerciseAdapter = TableAdapters.MemberSchemeExerciseTableAdapter;

            // Day records are inserted first, one adapter call per day, written straight to the
            // database.
            foreach (var lDay in aDays)
            {
                lDayAdapter.Insert(
                    Id,
                    lDay.ProgramSequenceNo,
                    lDay.Description);
            }

            foreach (var lExercise in aExercises)
            {
                // Per-set values become null where the source set has none, so empty sets stay
                // empty in the copy instead of turning into 0.
                int? lSet1 = lExercise.get_HasSets(1) ? lExercise.get_Sets(1) : null;
                string? lRep1 = lExercise.get_HasRepeats(1) ? lExercise.get_Repeats(1) : null;
                decimal? lWeight1 = lExercise.get_HasWeight(1) ? lExercise.get_Weight(1) : null;

                int? lSet2 = lExercise.get_HasSets(2) ? lExercise.get_Sets(2) : null;
                string? lRep2 = lExercise.get_HasRepeats(2) ? lExercise.get_Repeats(2) : null;
                decimal? lWeight2 = lExercise.get_HasWeight(2) ? lExercise.get_Weight(2) : null;

                int? lSet3 = lExercise.get_HasSets(3) ? lExercise.get_Sets(3) : null;
                string? lRep3 = lExercise.get_HasRepeats(3) ? lExercise.get_Repeats(3) : null;
                decimal? lWeight3 = lExercise.get_HasWeight(3) ? lExercise.get_Weight(3) : null;

                int? lSet4 = lExercise.get_HasSets(4) ? lExercise.get_Sets(4) : null;
                string? lRep4 = lExercise.get_HasRepeats(4) ? lExercise.get_Repeats(4) : null;
                decimal? lWeight4 = lExercise.get_HasWeight(4) ? lExercise.get_Weight(4) : null;

                int? lSet5 = lExercise.get_HasSets(5) ? lExercise.get_Sets(5) : null;
                string? lRep5 = lExercise.get_HasRepeats(5) ? lExercise.get_Repeats(5) : null;
                decimal? lWeight5 = lExercise.get_HasWeight(5) ? lExercise.get_Weight(5) : null;

                int? lSet6 = lExercise.get_HasSets(6) ? lExercise.get_Sets(6) : null;
                string? lRep6 = lExercise.get_HasRepeats(6) ? lExercise.get_Repeats(6) : null;
                decimal? lWeight6 = lExercise.get_HasWeight(6) ? lExercise.get_Weight(6) : null;

                int? lSet7 = lExercise.get_HasSets(7) ? lExercise.get_Sets(7) : null;
                string? lRep7 = lExercise.get_HasRepeats(7) ? lExercise.get_Repeats(7) : null;
                decimal? lWeight7 = lExercise.get_HasWeight(7) ? lExercise.get_Weight(7) : null;

                int? lSet8 = lExercise.get_HasSets(8) ? lExercise.get_Sets(8) : null;
                string? lRep8 = lExercise.get_HasRepeats(8) ? lExercise.get_Repeats(8) : null;
                decimal? lWeight8 = lExercise.get_HasWeight(8) ? lExercise.get_Weight(8) : null;

                TimeSpan? lRest = lExercise.HasRestTime ? lExercise.RestTime : null;
                TimeSpan? lDuration = lExercise.HasDuration ? lExercise.Duration : null;
                int? lLevel = lExercise.HasLevel ? lExercise.Level : null;
                // A superset number of 0 is stored as null.
                int? lSuperset = lExercise.Superset > 0 ? lExercise.Superset : null;

                DLFitness.STSCHEMEEXERCISERow lRow = lExercise.Row;

                // Arguments are positional and must follow the adapter's Insert signature exactly.
                // Types, per-set rest times, superset rounds and rest, and the set-1 units are
                // read straight from the source row, with null where the column is null.
                lExerciseAdapter.Insert(
                    Id,
                    lExercise.ExerciseId,
                    lExercise.SequenceNo,
                    lExercise.Program,
                    lSet1,
                    lRep1,
                    lRest,
                    lDuration,
                    lLevel,
                    null,
                    lWeight1,
                    lExercise.Note,
                    lSet2,
                    lRep2,
                    lWeight2,
                    lSet3,
                    lRep3,
                    lWeight3,
                    lSet4,
                    lRep4,
                    lWeight4,
                    lSet5,
                    lRep5,
                    lWeight5,
                    lSet6,
                    lRep6,
                    lWeight6,
                    lSet7,
                    lRep7,
                    lWeight7,
                    lSet8,
                    lRep8,
                    lWeight8,
                    lSuperset,
                    lRow.IstypeNull() ? null : lRow.type,
                    lRow.Istype_2Null() ? null : lRow.type_2,
                    lRow.Istype_3Null() ? null : lRow.type_3,
                    lRow.Istype_4Null() ? null : lRow.type_4,
                    lRow.Istype_5Null() ? null : lRow.type_5,
                    lRow.Istype_6Null() ? null : lRow.type_6,
                    lRow.Istype_7Null() ? null : lRow.type_7,
                    lRow.Istype_8Null() ? null : lRow.type_8,
                    lRow.Istime_rest_2Null() ? null : (TimeSpan?)lRow.time_rest_2,
                    lRow.Istime_rest_3Null() ? null : (TimeSpan?)lRow.time_rest_3,
                    lRow.Istime_rest_4Null() ? null : (TimeSpan?)lRow.time_rest_4,
                    lRow.Istime_rest_5Null() ? null : (TimeSpan?)lRow.time_rest_5,
                    lRow.Istime_rest_6Null() ? null : (TimeSpan?)lRow.time_rest_6,
                    lRow.Istime_rest_7Null() ? null : (TimeSpan?)lRow.time_rest_7,
                    lRow.Istime_rest_8Null() ? null : (TimeSpan?)lRow.time_rest_8,
                    lRow.Issuperset_roundsNull() ? null : (int?)lRow.superset_rounds,
                    lRow.Issuperset_restNull() ? null : (TimeSpan?)lRow.superset_rest,
                    lRow.Isrep_unitNull() ? null : lRow.rep_unit,
                    lRow.Isweight_unitNull() ? null : lRow.weight_unit);

                // Per-set per-side flags are stored separately.
                var lSetFlags = lExercise.PerSideList;
                // Per-side flags go into separate storage, written only when at least one set is
                // flagged.
                if (lSetFlags.Any(f => f)) WorkoutPerSide.SaveMemberRow(ConnectedUser, Id, lExercise.Program, lExercise.SequenceNo, lSetFlags);
            }

            // Both caches are dropped so the Update(true) call below works on collections reloaded
            // with the rows just inserted.
            mMemberSchemeExercises = null;
            mMemberSchemeDay = null;
            Exercises.Update(true);
        }
		/// <summary>
		/// Creates a new scheme record from this one, with a new description, creator and optional
		/// employee, then copies days, exercises and per-set units. Returns the new scheme reloaded
		/// from the database.
		/// </summary>
		public MemberScheme CopyWorkout(string aDescription, string aCreatedBy, int? aEmpId = null)
        {
            // Truncated to the 50-character description limit before the insert.
            aDescription = Truncate(aDescription, 50);
            // A missing end date stays null in the copy rather than being read from a null column.
            DateTime? lValidUntil = HasValidUntil ? ValidUntil : null;

            using (Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters.STMEMBERSCHEMETableAdapter lAdapter = TableAdapters.MemberSchemeTableAdapter)
            {
                // The new scheme starts with version 1, not archived, with lock and progression
                // fields cleared. Its layout is stored as the SchemeLayoutType value, not the raw
                // template_id. The insert returns the new scheme's id, read in the same batch.
                int lNewId = lAdapter.Insert(
                    MemberId,
                    Monday,
                    Tuesday,
                    Wednesday,
                    Thursday,
                    Friday,
                    Saturday,
                    Sunday,
                    ValidFrom,
                    lValidUntil,
                    Note,
                    aDescription,
                    Level,
                    aCreatedBy,
                    Now,
                    (int)SchemeLayoutType,
                    DurationMinutes,
                    GroupId,
                    aEmpId,
                    mRow.IsweeksNull() ? null : (int?)mRow.weeks,
                    mRow.IsprogressionNull() ? null : mRow.progression,
                    mRow.Issource_scheme_idNull() ? null : (int?)mRow.source_scheme_id,
                    1,
                    false,
                    null,
                    null,
                    null,
                    null,
                    Now);


                // The copy is reloaded through the id constructor, which throws if the new row
                // cannot be read back.
                MemberScheme lCopiedScheme = new MemberScheme(this.ConnectedUser, lNewId);
                // Tracks day numbers that already have a day record in the copy, so exercise days
                // without one get a default name further down.
                HashSet<int> lExistingDayNumbers = new HashSet<int>();
                if (this.MemberProgramDays != null)
                {
                    foreach (var lMemberSchemeDay in this.MemberProgramDays)
                    {
                        lCopiedScheme.MemberProgramDays.Add(
                            lMemberSchemeDay.ProgramSequenceNo,
                            lMemberSchemeDay.Description);
                        lExistingDayNumbers.Add(lMemberSchemeDay.ProgramSequenceNo);
                    }
                }

                if (this.Exercises != null)
                {
                    foreach (MemberSchemeExercise lMemberSchemeExercise in this.Exercises)
                    {
                        var lWeights = new List<decimal?>();
                        var lSets = new List<int?>();
                        var lReps = new List<string?>();

                        // Eight-entry lists where position n-1 holds set n's value, or null when
                        // that set has none.
                        for (int lSerie = 1; lSerie <= 8; lSerie++)
                        {
                            if (lMemberSchemeExercise.get_HasWeight(lSerie))
                            {
                                lWeights.Add(lMemberSchemeExercise.get_Weight(lSerie));
                            }
                            else
                            {
                                lWeights.Add(null);
                            }
                        }

                        for (int lSerie = 1; lSerie <= 8; lSerie++)
                        {
                            if (lMemberSchemeExercise.get_HasSets(lSerie))
                            {
                                lSets.Add(lMemberSchemeExercise.get_Sets(lSerie));
                            }
                            else
                            {
                                lSets.Add(null);
                            }
                        }

                        for (int lSerie = 1; lSerie <= 8; lSerie++)
                        {
                            if (lMemberSchemeExercise.get_HasRepeats(lSerie))
                            {
                                lReps.Add(lMemberSchemeExercise.get_Repeats(lSerie));
                            }
                            else
                            {
                                lReps.Add(null);
                            }
                        }

                        var lRestTimes = new List<TimeSpan?>();
                        var lTypes = new List<string?>();
                        // Per-set rest times and types are copied as they are, including nulls.
                        for (int lSerie = 1; lSerie <= 8; lSerie++)
                        {
                            lRestTimes.Add(lMemberSchemeExercise.get_RestTime(lSerie));
                            lTypes.Add(lMemberSchemeExercise.get_Type(lSerie));
                        }
                        int? lLevel = null;
                        TimeSpan? lRestTime = null;
                        TimeSpan? lDuration = null;

                        if (lMemberSchemeExercise.HasLevel)
                        {
                            lLevel = lMemberSchemeExercise.Level;
                        }

                        if (lMemberSchemeExercise.HasRestTime)
                        {
                            lRestTime = lMemberSchemeExercise.RestTime;
                        }

                        if (lMemberSchemeExercise.HasDuration)
                        {
                            lDuration = lMemberSchemeExercise.Duration;
                        }

                        // Adds the exercise to the copy's collection. The eleventh argument is the
                        // slot ReplaceExercise fills with an explicit sequence number; here it is
                        // null.
                        lCopiedScheme.Exercises.AddExercise(
                            lMemberSchemeExercise.ExerciseId,
                            lMemberSchemeExercise.Program,
                            lWeights,
                            lSets,
                            lReps,
                            lLevel,
                            lDuration,
                            lRestTime,
                            lMemberSchemeExercise.Note,
                            lMemberSchemeExercise.Superset,
                            null,
                            lRestTimes,
                            lTypes,
                            lMemberSchemeExercise.RepUnit,
                            lMemberSchemeExercise.WeightUnit,
                            lMemberSchemeExercise.SupersetRounds,
                            lMemberSchemeExercise.SupersetRest,
                            lMemberSchemeExercise.PerSideList);
                        // An exercise on a day with no day record gets one named with the
                        // translated day label and number, for example "<lblday> 4".
                        if (!lExistingDayNumbers.Contains(lMemberSchemeExercise.Program))
                        {
                            lCopiedScheme.MemberProgramDays.Add(
                                lMemberSchemeExercise.Program,
                                string.Format("{0} {1}", Translate("lblday"), lMemberSchemeExercise.Program));
                            lExistingDayNumbers.Add(lMemberSchemeExercise.Program);
                        }
                    }

                    // Saves the added exercises before the unit pass, which needs the stored
                    // copies.
                    lCopiedScheme.Exercises.Update(true);

                    // Order-paired: copy the source sets' rep/weight unit (% 1RM) onto the copy's sets.
                    var lSourceList = Exercises.ToList();
                    // Source and copy are paired by index. The copy is sorted by day and then
                    // sequence number, while the source keeps its enumeration order, so the units
                    // only land on the right exercise when both orders agree. The shorter list
                    // bounds the loop.
                    var lCopyList = lCopiedScheme.Exercises.OrderBy(x => x.Program).ThenBy(x => x.SequenceNo).ToList();
                    for (int i = 0; i < lSourceList.Count && i < lCopyList.Count; i++)
                    {
                        MemberSchemeExercise oSrc = lSourceList[i];
                        MemberSchemeExercise oDst = lCopyList[i];
                        for (int lSerie = 2; lSerie <= 8; lSerie++)
                        {
                            oDst.set_RepUnit(lSerie, oSrc.get_RepUnit(lSerie));
                            oDst.set_WeightUnit(lSerie, oSrc.get_WeightUnit(lSerie));
                        }
                        // Each paired copy is saved right after its units for sets 2 to 8 are set.
                        oDst.Update();
                    }
                }

                // Saves any remaining changes on the copy's own row before returning it.
                lCopiedScheme.Update();
                return lCopiedScheme;
            }
        }

        public void DuplicateDay(int aSourceProgramSequenceNo, string aNewDayName)
        {
            // Source exercises of the chosen day. An empty list is allowed as long as the day
            // record exists.
            List<MemberSchemeExercise> lSourceExercises = this.Exercises
                ?.Where(x => x.Program == aSourceProgramSequenceNo)
                .ToList() ?? new List<MemberSchemeExercise>();

            MemberSchemeDay? lSourceDay = this.MemberProgramDays
                ?.GetMemberSchemeDayByProgramAndSchemeId(aSourceProgramSequenceNo);

            // Only a day with neither a day record nor any exercise is rejected.
            if (lSourceDay == null && lSourceExercises.Count == 0)
            {
                throw new BLException(ReturnCodes.MemberSchemeDayNotFound);
            }

            int LCurrentMaxDay = this.MemberProgramDays != null && this.MemberProgramDays.Count > 0
                ? this.MemberProgramDays.Max(d => d.ProgramSequenceNo)
                : 0;

            int LCurrentMaxExercise = this.Exercises != null && this.Exercises.Any()
                ? this.Exercises.Max(x => x.Program)
                : 0;

            // The new day number is one above the highest day number found in either day records
            // or exercises. Example: day records 1 and 2, exercises on days 1 to 3 give day 4.
            int lNewProgramNo = Math.Max(LCurrentMaxDay, LCurrentMaxExercise) + 1;

            // An explicit name wins, then the source day's description, then the English text "Day
            // N" with the source day number.
            string lDayName = !string.IsNullOrEmpty(aNewDayName)
                ? aNewDayName
                : (lSourceDay?.Description ?? string.Format("Day {0}", aSourceProgramSequenceNo));

            // The day record is added before its exercises.
            this.MemberProgramDays.Add(lNewProgramNo, lDayName);

            if (this.Exercises == null)
            {
                return;
            }

            // New superset numbers start above the highest number used anywhere in the scheme, so
            // copied supersets cannot merge with existing ones.
            int lNextSupersetNumber = 1;
            foreach (var lEx in this.Exercises)
            {
                if (lEx.Superset >= lNextSupersetNumber)
                {
                    lNextSupersetNumber = lEx.Superset + 1;
                }
            }

            var LSupersetMapping = new Dictionary<int, int>();

            foreach (var lExercise in lSourceExercises)
            {
                var lWeights = new List<decimal?>();
                var lSets = new List<int?>();
                var lReps = new List<string?>();
                var lRestTimes = new List<TimeSpan?>();
                var lTypes = new List<string?>();

                for (int lSerie = 1; lSerie <= 8; lSerie++)
                {
                    // Unlike CopyWorkout, missing weights and sets are passed as 0 here rather
                    // than null. Repeats stay null.
                    lWeights.Add(lExercise.get_HasWeight(lSerie) ? lExercise.get_Weight(lSerie) : 0);
                    lSets.Add(lExercise.get_HasSets(lSerie) ? lExercise.get_Sets(lSerie) : 0);
                    lReps.Add(lExercise.get_HasRepeats(lSerie) ? lExercise.get_Repeats(lSerie) : null);
                    lRestTimes.Add(lExercise.get_RestTime(lSerie));
                    lTypes.Add(lExercise.get_Type(lSerie));
                }

                // Absent level, rest and duration become 0 and zero TimeSpans rather than null.
                int? lLevel = lExercise.HasLevel ? lExercise.Level : 0;
                TimeSpan? lRestTime = lExercise.HasRestTime ? lExercise.RestTime : new TimeSpan();
                TimeSpan? lDuration = lExercise.HasDuration ? lExercise.Duration : new TimeSpan();

                int currentSuperset = 0;
                if (lExercise.Superset > 0)
                {
                    // Each source superset maps to one new number, shared by all its members.
                    // Example: existing numbers 1 and 2, and a source day using 2, gives 3 for all
                    // copies of that group.
                    if (!LSupersetMapping.TryGetValue(lExercise.Superset, out currentSuperset))
                    {
                        currentSuperset = lNextSupersetNumber++;
                        LSupersetMapping[lExercise.Superset] = currentSuperset;
                    }
                }

                this.Exercises.AddExercise(
                    lExercise.ExerciseId,
                    lNewProgramNo,
                    lWeights,
                    lSets,
                    lReps,
                    lLevel,
                    lDuration,
                    lRestTime,
                    lExercise.Note,
                    currentSuperset,
                    null,
                    lRestTimes,
                    lTypes,
                    lExercise.RepUnit,
                    lExercise.WeightUnit,
                    lExercise.SupersetRounds,
                    lExercise.SupersetRest,
                    lExercise.PerSideList);
            }

            // Saves the new exercises before the unit pass, which reads them back by day.
            this.Exercises.Update(true);

            // Order-paired: copy each source exercise's per-set rep/weight unit (kg vs % 1RM) onto
            // the freshly inserted exercises of the new day (sets 2..8).
            var lSourceList = lSourceExercises;
            // The new day's exercises are sorted by sequence number and paired by index with the
            // source list in its filtered order, then units for sets 2 to 8 are copied onto each
            // and saved.
            var lNewList = this.Exercises.Where(x => x.Program == lNewProgramNo).OrderBy(x => x.SequenceNo).ToList();
            for (int i = 0; i < lSourceList.Count && i < lNewList.Count; i++)
            {
                MemberSchemeExercise oSrc = lSourceList[i];
                MemberSchemeExercise oDst = lNewList[i];
                for (int lSerie = 2; lSerie <= 8; lSerie++)
                {
                    oDst.set_RepUnit(lSerie, oSrc.get_RepUnit(lSerie));
                    oDst.set_WeightUnit(lSerie, oSrc.get_WeightUnit(lSerie));
                }
                oDst.Update();
            }
        }

        public MemberSchemeExercises Exercises
        {
            // Loaded once per object by scheme Id and cached. FromClubScheme preloads it with
            // in-memory rows for id 0.
            get
            {
                if (mMemberSchemeExercises == null)
                {
                    mMemberSchemeExercises = new MemberSchemeExercises(this.ConnectedUser, Id);
                }
                return mMemberSchemeExercises;
            }
        }

        /// <summary>
        /// Builds an unsaved member scheme (with all its exercises) from a club scheme entity.
        /// The rows are only created in memory, so the caller can modify the result freely.
        /// </summary>
        /// <param name="aConnectedUser">Current connected user.</param>
        /// <param name="aScheme">Club scheme entity to clone.</param>
        /// <returns>A new member scheme populated with a copy of the scheme exercises.</returns>
        public static MemberScheme FromClubScheme(ConnectedUser aConnectedUser, Scheme aScheme, int aHeaderMemberId = 0)
        {
            // NewSTMEMBERSCHEMERow creates a detached row that is never added to its table, so the
            // result exists only in memory.
            DLFitness.STMEMBERSCHEMERow lRow = new DLFitness.STMEMBERSCHEMEDataTable().NewSTMEMBERSCHEMERow();

            lRow.memberscheme_id = 0;
            lRow.member_id = aHeaderMemberId;
            lRow.description = Truncate(aScheme.Description, 50);
            lRow.group_id = aScheme.GroupId;
            lRow.level = aScheme.Level;
            lRow.template_id = aScheme.TemplateId;
            lRow.duration_minutes = aScheme.DurationMinutes;
            // The start date is the connected user's current date with no time part.
            lRow.valid_from = aConnectedUser.Now.Date;
            lRow.note = aScheme.Note;
            // No training weekdays are preselected.
            lRow.monday = false;
            lRow.tuesday = false;
            lRow.wednesday = false;
            lRow.thursday = false;
            lRow.friday = false;
            lRow.saturday = false;
            lRow.sunday = false;

            // Wrapped with the row constructor, so no database access happens.
            MemberScheme lScheme = new MemberScheme(aConnectedUser, lRow);

            DLFitness.STMEMBERSCHEMEEXERCISEDataTable lClonedExercises = new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
            foreach (var lSchemeExercise in aScheme.Exercises)
            {
                // Only sets, weights and repeats for sets 1 to 8, plus level, rest, duration,
                // superset and note, are copied. Per-set types, units, per-set rest times and
                // per-side flags are not.
                DLFitness.STMEMBERSCHEMEEXERCISERow lRowIncline = lClonedExercises.NewSTMEMBERSCHEMEEXERCISERow();
                lRowIncline.memberscheme_id = 0;
                lRowIncline.exercise_id = lSchemeExercise.ExerciseId;
                lRowIncline.exercise_sequence_no = lSchemeExercise.SequenceNo;
                lRowIncline.program_sequence_no = lSchemeExercise.Program;

                MemberSchemeExercise lIncline = new MemberSchemeExercise(aConnectedUser, lRowIncline);

                for (int lSerie = 1; lSerie <= 8; lSerie++)
                {
                    if (lSchemeExercise.get_HasSets(lSerie))
                    {
                        lIncline.set_Sets(lSerie, lSchemeExercise.get_Sets(lSerie));
                    }
                    if (lSchemeExercise.get_HasWeight(lSerie))
                    {
                        lIncline.set_Weight(lSerie, lSchemeExercise.get_Weight(lSerie));
                    }
                    if (lSchemeExercise.get_HasRepeats(lSerie))
                    {
                        lIncline.set_Repeats(lSerie, lSchemeExercise.get_Repeats(lSerie));
                    }
                }

                if (lSchemeExercise.HasLevel)
                {
                    lIncline.Level = lSchemeExercise.Level;
                }
                if (lSchemeExercise.HasRestTime)
                {
                    lIncline.RestTime = lSchemeExercise.RestTime;
                }
                if (lSchemeExercise.HasDuration)
                {
                    lIncline.Duration = lSchemeExercise.Duration;
                }
                if (lSchemeExercise.Superset > 0)
                {
                    lIncline.Superset = lSchemeExercise.Superset;
                }

                lIncline.Note = lSchemeExercise.Note;

                // The row joins the local table only after all its values are set.
                lClonedExercises.AddSTMEMBERSCHEMEEXERCISERow(lRowIncline);
            }

            // Stored straight into the cache, so Exercises returns these in-memory rows instead of
            // loading id 0 from the database.
            lScheme.mMemberSchemeExercises = new MemberSchemeExercises(
                aConnectedUser,
                0,
                lClonedExercises);

            return lScheme;
        }

        public MemberSchemeDays MemberProgramDays
        {
            get
            {
                // Lazily loaded by scheme Id and cached like Exercises.
                if (mMemberSchemeDay == null)
                {
                    mMemberSchemeDay = new MemberSchemeDays(this.ConnectedUser, Id);
                }
                return mMemberSchemeDay;
            }
        }

        /// <summary>
        /// Returns a sorted dictionary of program day numbers with their descriptions for tabs.
        /// Day numbers come from MemberSchemeDays; also from distinct exercise Program values so new days show as tabs.
        /// </summary>
        public IDictionary<int, string> GetProgramTabDetails(string? aLanguageId = null)
        {
            // Day records supply names, and days that exist only through exercises get a null
            // name. An empty scheme still gets day 1. Example: day record {1: "Push"} and
            // exercises on days 1 and 3 give keys 1 and 3, with 3's name worked out by
            // Scheme.DayDisplayName from null.
            SortedDictionary<int, string?> lRaw = new SortedDictionary<int, string?>();

            if (MemberProgramDays != null)
            {
                foreach (MemberSchemeDay lMemberSchemeDay in MemberProgramDays)
                {
                    lRaw[lMemberSchemeDay.ProgramSequenceNo] = lMemberSchemeDay.Description;
                }
            }

            if (Exercises != null)
            {
                foreach (MemberSchemeExercise lMemberSchemeExercise in Exercises)
                {
                    if (!lRaw.ContainsKey(lMemberSchemeExercise.Program))
                    {
                        lRaw[lMemberSchemeExercise.Program] = null;
                    }
                }
            }

            if (lRaw.Count == 0)
            {
                lRaw[1] = null;
            }

            IDictionary<int, string> lSortedProgramTabDetails = new SortedDictionary<int, string>();
            foreach (KeyValuePair<int, string?> lPair in lRaw)
            {
                // Centralized so every tab/list/dialog shows the same day name.
                lSortedProgramTabDetails[lPair.Key] = Scheme.DayDisplayName(this, lPair.Key, lPair.Value, aLanguageId);
            }

            return lSortedProgramTabDetails;
        }

        /// <summary>
        /// Returns the exercise count for each program day, keyed by program day number.
        /// </summary>
        public IDictionary<int, int> GetDayExerciseCounts()
        {
            // Counts exercises per day number. Example: three exercises on day 1 and one on day 2
            // give {1: 3, 2: 1}. Days without exercises do not appear.
            var lCounts = new Dictionary<int, int>();
            if (Exercises != null)
            {
                foreach (MemberSchemeExercise lEx in Exercises)
                {
                    lCounts.TryGetValue(lEx.Program, out int lExistingCount);
                    lCounts[lEx.Program] = lExistingCount + 1;
                }
            }
            return lCounts;
        }


        public void ReplaceExercise(int aSequenceNo, int aNewExerciseId, int aProgramSeqNo)
        {
            // Returns silently when no exercise collection exists.
            if (this.Exercises == null)
            {
                return;
            }

            // Only swap the exercise in the targeted slot (matching both sequence and day).
            MemberSchemeExercise? lInPlace = this.Exercises.FirstOrDefault(e =>
                e.SequenceNo == aSequenceNo && e.Program == aProgramSeqNo);
            if (lInPlace != null)
            {
                lInPlace.ExerciseId = aNewExerciseId;
                this.Exercises.Update(true);
                return;
            }

            // When no exercise occupies that slot, the collection's ReplaceExercise runs for the
            // slot and a new exercise is added there with only its id, day and sequence number
            // set.
            this.Exercises.ReplaceExercise(aSequenceNo, aProgramSeqNo);
            this.Exercises.AddExercise(
                aNewExerciseId,
                aProgramSeqNo,
                null, null, null, null, null, null, null,
                null,
                aSequenceNo,
                null, null, null, null, null, null, null);
            this.Exercises.Update(true);
        }



        /// <summary>
        /// Counts member schemes for the current member whose description matches the value.
        /// </summary>
        /// <param name="aDescription">Workout description to check.</param>
        /// <returns>Number of matching member schemes.</returns>
        public int CheckMemberWorkOutDescription(string aDescription)
        {
            using (SqlConnection lConn = this.ConnectedUser.GetConnection())
            {
                // A null count from the data layer is returned as 0.
                int? lCount = (int?)DLMemberSchemes.CountByDescription(lConn, aDescription, MemberId);
                return lCount ?? 0;
            }
        }


        /// <summary>
        /// Assigns or removes a superset for a single member scheme exercise row.
        /// </summary>
        /// <param name="aSequenceNo">Stable exercise sequence number.</param>
        /// <param name="aProgramSeqNo">Day number.</param>
        /// <param name="aSuperset">New superset value, or 0 to remove.</param>
        public void UseSuperset(int aSequenceNo, int aProgramSeqNo, int aSuperset)
        {
            // The collection applies the change, and the whole collection is saved right away.
            if (this.Exercises != null)
            {
                this.Exercises.UseSuperset(aSequenceNo, aProgramSeqNo, aSuperset);
                this.Exercises.Update(true);
            }
        }

        /// <summary>
        /// Updates round count and optional rest time for every exercise in the same member scheme superset group.
        /// </summary>
        /// <param name="aSequenceNo">Stable exercise sequence number.</param>
        /// <param name="aProgramSeqNo">Day number.</param>
        /// <param name="aRounds">Round count; null clears the stored value.</param>
        /// <param name="aRestSeconds">Optional superset-level rest in seconds.</param>
        public void UpdateSupersetSettings(int aSequenceNo, int aProgramSeqNo, int? aRounds, int? aRestSeconds)
        {
            if (this.Exercises != null)
            {
                // The rounds and rest values are passed through unchanged to the collection, then
                // everything is saved.
                this.Exercises.UpdateSupersetSettings(aSequenceNo, aProgramSeqNo, aRounds, aRestSeconds);
                this.Exercises.Update(true);
            }
        }

        /// <summary>
        /// Swaps the display/program order of two member scheme day groups and their descriptions.
        /// </summary>
        /// <param name="aProgramA">First day number.</param>
        /// <param name="aProgramB">Second day number.</param>
        public void SwapDayOrder(int aProgramA, int aProgramB)
        {
            // Exercises swap day numbers and are saved with Update(false). Day names are then
            // swapped, and a missing day record is created with the other day's name. Example: day
            // 1 "Legs" and no record for day 2 gives day 1 renamed "Day 2" and a new day 2 named
            // "Legs".
            if (this.Exercises != null)
            {
                this.Exercises.SwapDayOrder(aProgramA, aProgramB);
                this.Exercises.Update(false);
            }
            MemberSchemeDay? lDayA = this.MemberProgramDays.GetMemberSchemeDayByProgramAndSchemeId(aProgramA);
            MemberSchemeDay? lDayB = this.MemberProgramDays.GetMemberSchemeDayByProgramAndSchemeId(aProgramB);
            string lNameA = lDayA?.Description ?? string.Format("Day {0}", aProgramA);
            string lNameB = lDayB?.Description ?? string.Format("Day {0}", aProgramB);

            if (lDayA != null)
            {
                lDayA.Description = lNameB;
                lDayA.Update();
            }
            else
            {
                this.MemberProgramDays.Add(aProgramA, lNameB);
            }

            if (lDayB != null)
            {
                lDayB.Description = lNameA;
                lDayB.Update();
            }
            else
            {
                this.MemberProgramDays.Add(aProgramB, lNameA);
            }
        }

        /// <summary>
        /// Moves an exercise within a member scheme program day to a new row position.
        /// </summary>
        /// <param name="aSequenceNo">Stable member scheme exercise sequence number.</param>
        /// <param name="aProgramSeqNo">Day number.</param>
        /// <param name="aNewSequenceNo">Target 0-based ordinal within the day.</param>
        /// <returns>True when the exercise order changed.</returns>
        public bool MoveExercise(int aSequenceNo, int aProgramSeqNo, int aNewSequenceNo)
        {
            if (this.Exercises != null)
            {
                // The result comes straight from the collection. Unlike the other edit methods, no
                // Update is called here.
                bool lUpdated = this.Exercises.MoveExercise(aSequenceNo, aProgramSeqNo, aNewSequenceNo);
                if (lUpdated)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Generates a workout report for this member scheme by calling the ReportAPI endpoint.
        /// Saves a ReportsToken and returns the generated PDF file bytes with filename and MIME type.
        /// </summary>
        /// <param name="lParams">Report parameters (SchemeId, ClubId, MemberId, LanguageId, etc.).</param>
        /// <returns>A ReportResponse containing the file bytes, filename, file type, and status code.</returns>
        public async Task<General.Models.ReportResponse> GetWorkoutReport(ReportParameters lParams)
        {
            // The result always comes back as a ReportResponse. Failures set StatusCode Error and
            // Message instead of throwing.
            General.Models.ReportResponse lResponse = new General.Models.ReportResponse();
            try
            {
                // The club id always comes from the connected user, replacing any value the caller
                // set.
                lParams.ClubId = this.ConnectedUser.CurrentClub.Id;
                if (string.IsNullOrEmpty(lParams.LanguageId))
                {
                    // An empty language falls back to the connected user's culture.
                    lParams.LanguageId = this.ConnectedUser.CultureId;
                }

                // The parameters are stored with a report token. Only the token number travels in
                // the request, as x-request-id, and no parameters go in the GET itself.
                Token lToken = this.ConnectedUser.TokenFactory.AddReport(-1, lParams.FullName, lParams);
                string lPath = "/api/report/GetWorkoutReport";

                Dictionary<string, string> lHeaderValues = new Dictionary<string, string>();
                // A new HttpClient is created for each call, pointed at the connected user's API
                // base URL.
                HttpClientHelper lClient = new HttpClientHelper(new HttpClient(), this.ConnectedUser.GetGenapiUrl());
                lClient.AddApplicationJsonHeader();
                lHeaderValues.Add("x-request-id", lToken.TokenNo.ToString());
                // The header value is the Base64 of the UTF-8 bytes of the database name.
                string lEncryptedCloudDbKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.ConnectedUser.DatabaseName));
                lHeaderValues.Add("x-encrypted-token", lEncryptedCloudDbKey);
                // The secure-context header is sent only when the connected user has a value for
                // it.
                string? lSecureContext = this.ConnectedUser.SecureContextHeaderValue;
                if (lSecureContext != null)
                {
                    lHeaderValues.Add("x-secure-context", lSecureContext);
                }
				lHeaderValues.Add("x_auth_token", "YOUR_X_AUTH_TOKEN");
                lClient.AddHeader(lHeaderValues);
                // A GET to the fixed report path, with the headers collected above.
                HttpResponseMessage httpResponse = await lClient.Get(lPath);
                if (httpResponse.IsSuccessStatusCode)
                {
                    try
                    {
                        byte[] lFileBytes = await httpResponse.Content.ReadAsByteArrayAsync();
                        // A fallback file name from the current local time, for example
                        // "ddMMyyyyHHmmss.pdf" filled with digits.
                        string lFileName = string.Format("{0:ddMMyyyyHHmmss}.pdf", DateTime.Now);
                        if (httpResponse.Content.Headers.ContentDisposition != null)
                        {
                            // A Content-Disposition header replaces the fallback name, with
                            // surrounding quotes trimmed. When that header has no file name the
                            // result is null.
                            lFileName = httpResponse.Content.Headers.ContentDisposition.FileName?.Trim('"');
                        }

                        lResponse.FileBytes = lFileBytes;
                        lResponse.FileName = lFileName;
                        lResponse.StatusCode = ReturnCodes.Success;
                        lResponse.FileType = "application/pdf";
                        return lResponse;
                    }
                    catch (Exception ex)
                    {
                        // Errors while reading the body are logged and returned as an Error
                        // status; the bytes are discarded.
                        this.InsertLoggingError(
                            "[FILE READ ERROR] " + ex.Message + " | Inner: " + ex.InnerException?.Message, "GetWorkoutReport");

                        lResponse.StatusCode = ReturnCodes.Error;
                        lResponse.Message = "Something went wrong: " + ex.Message;
                    }
                }
                else
                {
                    // For a non-success status the response body is read as text, logged and
                    // placed in Message.
                    string lResult = await httpResponse.Content.ReadAsStringAsync();
                    this.InsertLoggingError("Something went wrong: httpResponse.Result " + lResult, "GetWorkoutReport");
                    lResponse.StatusCode = ReturnCodes.Error;
                    lResponse.Message = "Something went wrong: httpResponse.Result " + lResult;
                }
            }
            catch (Exception ex)
            {
                // Every exception reaching this handler is logged with the "[SSL ERROR]" prefix,
                // whatever its type, and returned as an Error status with the inner message.
                this.InsertLoggingError(
                    "[SSL ERROR] " + ex.Message + " | Inner: " + ex.InnerException?.Message, "GetWorkoutReport");

                lResponse.StatusCode = ReturnCodes.Error;
                lResponse.Message = "Error: " + ex.Message + " | Inner: " + ex.InnerException?.Message;
            }

            return lResponse;
        }

    }
}
