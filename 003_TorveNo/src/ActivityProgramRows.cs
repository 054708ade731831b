using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Een keuze-item voor een combo (id + weergave via ToString).</summary>
    public sealed class ActivityProgramOption
    {
        public int Id { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// ToString returns Text, so a control without DisplayMemberPath still shows the
        /// description.
        /// </summary>
        public override string ToString() => Text;
    }

    /// <summary>
    /// Een keuze-item voor een combo, met de groep erbij.
    /// </summary>
    public sealed class ActivityProgramTemplateOption
    {
        public int Id { get; set; }
        public string Display { get; set; }
        public string Group { get; set; }
        public override string ToString() => Display;
    }

    /// <summary>
    /// Een item in een keuzelijst. Filter-items hebben een Id kleiner dan -1;
    /// FilterOn is dan de gekozen vlag.
    /// </summary>
    public sealed class ActivityProgramPickerItem
    {
        public int Id { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// The values -1 and above are normal items; only ids below -1 count as filter items.
        /// </summary>
        public bool IsFilter => Id < -1;
        public bool FilterOn { get; set; }
        public bool Inactive { get; set; }
        public string Group { get; set; }
        /// <summary>Kleur als ARGB-waarde.</summary>
        public int ColorArgb { get; set; }
        /// <summary>Duur in minuten.</summary>
        public int DurationMinutes { get; set; }
        /// <summary>
        /// LastFilter gives the same result as IsFilter.
        /// </summary>
        public bool LastFilter => IsFilter;
        public override string ToString() => Text;
    }

    /// <summary>Regel in de lijst van gekoppelde gebruikers.</summary>
    public sealed class ActivityProgramLinkRow : ObservableObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Inactive => !Active;
        public bool AllowSales { get; set; }
        private bool _include;
        public bool Include { get => _include; set => Set(ref _include, value); }
        public bool Active { get; set; } = true;
    }

    /// <summary>Een regel in de lijst van statussen.</summary>
    public sealed class ActivityProgramStatusRow : ObservableObject
    {
        private int _statusId;
        private string _perc = string.Empty;
        private string _amount = string.Empty;

        public int StatusId { get => _statusId; set => Set(ref _statusId, value); }
        /// <summary>
        /// A null assigned to a text field is stored as an empty string, so bindings and parsing
        /// never get null.
        /// </summary>
        public string Perc { get => _perc; set => Set(ref _perc, value ?? string.Empty); }
        public string Amount { get => _amount; set => Set(ref _amount, value ?? string.Empty); }
    }

    /// <summary>
    /// Een regel in de prijzenlijst.
    /// </summary>
    public sealed class ActivityProgramPriceRow : ObservableObject
    {
        private string _description = string.Empty;
        /// <summary>
        /// Cost and order start at "0", so a new price row has a parsable number before the user
        /// types anything.
        /// </summary>
        private string _cost = "0";
        private string _seqNo = "0";
        private bool _active = true;

        public int Id { get; set; }
        public string Description { get => _description; set => Set(ref _description, value ?? string.Empty); }
        public string Cost { get => _cost; set => Set(ref _cost, value ?? string.Empty); }
        public string SeqNo { get => _seqNo; set => Set(ref _seqNo, value ?? string.Empty); }
        public bool Active { get => _active; set => Set(ref _active, value); }
    }
}
