namespace TorveNo
{
    /// <summary>A widget of the start page's catalog that can still be added: its definition and title.</summary>
    public class StartCatalogItem
    {
        public StartWidgetDef Def { get; set; }
        public string Title => Def?.Name ?? string.Empty;
    }
}
