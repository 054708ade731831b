using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {
  //A type the new line can be started on, group is the type class, Inactive marks an inactive type.
  public class SubTypeChoice {
    public int Id { get; set; }
    public string Text { get; set; }
    public string Group { get; set; }
    /// <summary>
    /// Marks an inactive type so it can still be offered but shown apart.
    /// </summary>
    public bool Inactive { get; set; }
    public override string ToString() { return Text; }
  }

  //One option of a member subscription.
  public class SubOptionChoice : ObservableObject {
    public int OptionId { get; set; }
    public string Text { get; set; }
    public string Extra { get; set; }
    public decimal? Amount { get; set; }
    public decimal? Percentage { get; set; }
    //While ticked, every other option is cleared and disabled.
    public bool Exclusive { get; set; }
    //Shown, but stays disabled when the other options become available again.
    public bool Blocked { get; set; }

    private bool _checked;
    public bool IsChecked { get { return _checked; } set { Set(ref _checked, value); } }
    private bool _enabled = true;
    public bool IsEnabled { get { return _enabled; } set { Set(ref _enabled, value); } }
  }
}
