namespace TorveNo
{
    /// <summary>What the client display content window edits: the panels, the items of a panel or the help items.</summary>
    public enum ClientDisplayContentKind
    {
        Panels,
        PanelItems,
        HelpItems
    }
}
