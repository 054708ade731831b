namespace TorveNo
{
  /// <summary>One line of the activity window's member name list: a member's full name and id.</summary>
  public class ActivityMemberPick
  {
    public ActivityMemberPick(int aId, string aName)
    {
      Id = aId;
      Name = aName ?? string.Empty;
    }

    public int Id { get; }

    public string Name { get; }

    /// <summary>The list shows the name.</summary>
    public override string ToString() => Name;
  }
}
