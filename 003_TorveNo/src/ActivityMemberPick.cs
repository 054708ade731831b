using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TorveNo
{
    /// <summary>
    /// One member offered by the activity window's name suggestion: the name shown and the member it stands for.
    /// </summary>
    public sealed class ActivityMemberPick
    {
        public ActivityMemberPick(int aId, string aName)
        {
            Id = aId;
            Name = aName ?? string.Empty;
        }

        public int Id { get; }
        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Matches typed text against the club's quick-pick names (name to member id). Null when the names are not loaded.
    /// </summary>
    internal sealed class ActivityNameSuggest
    {
        private const int MaxPicks = 12;
        private readonly Dictionary<string, int> _names;

        public ActivityNameSuggest(Dictionary<string, int> aNames)
        {
            _names = aNames;
        }

        public ActivityMemberPick[] Matches(string aText)
        {
            if (_names == null)
                return null;
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
                return new ActivityMemberPick[0];
            // Names that start with the text come first, then names that hold it elsewhere.
            return _names.Where(p => p.Key.IndexOf(lText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .OrderBy(p => p.Key.StartsWith(lText, StringComparison.CurrentCultureIgnoreCase) ? 0 : 1)
                .ThenBy(p => p.Key, StringComparer.CurrentCultureIgnoreCase)
                .Take(MaxPicks)
                .Select(p => new ActivityMemberPick(p.Value, p.Key))
                .ToArray();
        }
    }

    /// <summary>
    /// The members a finished bit of typing points to: Unique when one member is meant.
    /// </summary>
    internal sealed class MemberNameHits
    {
        public MemberNameHits(ActivityMemberPick[] aNames, bool aUnique)
        {
            Names = aNames ?? new ActivityMemberPick[0];
            Ids = Names.Select(n => n.Id).ToArray();
            Unique = aUnique && Ids.Length > 0;
        }

        public bool Unique { get; }
        public int[] Ids { get; }
        public ActivityMemberPick[] Names { get; }
    }

    /// <summary>
    /// Waits until typing in a name field pauses, then reports which of the suggested members the text names.
    /// </summary>
    internal static class MemberNameSearch
    {
        private static readonly TimeSpan Pause = TimeSpan.FromMilliseconds(450);
        private static readonly Dictionary<TextBox, DispatcherTimer> Timers = new Dictionary<TextBox, DispatcherTimer>();

        public static void ScheduleTyping(Dispatcher aDispatcher, TextBox aBox, ActivityMemberPick[] aPicks, Action<MemberNameHits> aDone)
        {
            // A new keystroke restarts the wait of its own field.
            if (Timers.TryGetValue(aBox, out DispatcherTimer lOld))
                lOld.Stop();
            DispatcherTimer lTimer = new DispatcherTimer(DispatcherPriority.Background, aDispatcher) { Interval = Pause };
            Timers[aBox] = lTimer;
            string lTyped = aBox.Text ?? string.Empty;
            lTimer.Tick += (s, e) =>
            {
                lTimer.Stop();
                Timers.Remove(aBox);
                // Text changed since: its own search is on the way.
                if ((aBox.Text ?? string.Empty) != lTyped || aPicks == null || aPicks.Length == 0)
                    return;
                ActivityMemberPick[] lExact = aPicks.Where(p => string.Equals(p.Name, lTyped.Trim(), StringComparison.CurrentCultureIgnoreCase)).ToArray();
                if (lExact.Length == 1)
                    aDone(new MemberNameHits(lExact, true));
                else
                    aDone(new MemberNameHits(aPicks, aPicks.Length == 1));
            };
            lTimer.Start();
        }
    }
}
