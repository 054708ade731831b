using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace TorveNo
{
  /// <summary>The members whose name starts with the typed text, found in the database.</summary>
  public class MemberNameHits
  {
    public MemberNameHits(ActivityMemberPick[] aNames)
    {
      Names = aNames;
      Ids = aNames.Select(n => n.Id).Distinct().ToArray();
    }

    public ActivityMemberPick[] Names { get; }

    public int[] Ids { get; }

    /// <summary>Exactly one member answers the text.</summary>
    public bool Unique => Ids.Length == 1;
  }

  /// <summary>
  /// Searches the members by name once the typing pauses, and hands the hits to the name field's
  /// list on the field's own thread.
  /// </summary>
  public static class MemberNameSearch
  {
    private static readonly TimeSpan Pause = TimeSpan.FromMilliseconds(350);
    private static DispatcherTimer _timer;

    /// <summary>
    /// (Re)starts the pause for the box; when it ends and the box still holds the same text, the
    /// members are searched and <paramref name="aFound"/> gets the hits. No search for a text
    /// that gives no list (<paramref name="aPicks"/> null).
    /// </summary>
    public static void ScheduleTyping(Dispatcher aDispatcher, TextBox aBox, ActivityMemberPick[] aPicks, Action<MemberNameHits> aFound)
    {
      _timer?.Stop();
      if (aPicks == null || aBox == null) return;

      string lQuery = aBox.Text.Trim();
      _timer = new DispatcherTimer(Pause, DispatcherPriority.Background, async (s, e) =>
      {
        ((DispatcherTimer)s).Stop();
        if (aBox.Text.Trim() != lQuery) return;
        try
        {
          ActivityMemberPick[] lHits = await Task.Run(() => Search(lQuery));
          MemberNameSuggest.Remember(lQuery, lHits);
          // Typing went on meanwhile: these hits are for an older text.
          if (aBox.Text.Trim() != lQuery || lHits.Length == 0) return;
          aFound(new MemberNameHits(lHits));
        }
        catch (Exception lEx)
        {
          DebugLog.Warn("activiteit: zoeken op naam: " + lEx.Message, "Activity");
        }
      }, aDispatcher);
      _timer.Start();
    }

    private static ActivityMemberPick[] Search(string aQuery)
    {
      ConnectedUser lUser = (System.Windows.Application.Current as App)?.ConnectedUser;
      if (lUser == null) return new ActivityMemberPick[0];
      DLGeneral.STMEMBERQUICKPICKDataTable lTable = new DLGeneral.STMEMBERQUICKPICKDataTable();
      using (STMEMBERQUICKPICKTableAdapter lAdapter = new TableAdapters(lUser).Create<STMEMBERQUICKPICKTableAdapter>())
      {
        lAdapter.FillByFilter(lTable, aQuery + "%", lUser.CurrentClub?.Id ?? 0);
      }
      return lTable.Rows.Cast<DLGeneral.STMEMBERQUICKPICKRow>()
        .Where(r => !r.IsfullnameNull())
        .Select(r => new ActivityMemberPick(r.member_id, r.fullname))
        .OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase)
        .ToArray();
    }
  }
}
