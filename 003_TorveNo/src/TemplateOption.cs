namespace TorveNo {

  /// <summary>
  /// One line of the learned catalog, shaped for WPF.
  /// </summary>
  public sealed class TemplateOption {
    public int Id { get; set; }
    public string Display { get; set; }
    public string Group { get; set; }
  }
}
