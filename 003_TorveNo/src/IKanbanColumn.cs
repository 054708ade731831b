namespace TorveNo
{
    /// <summary>A kanban column's data; an empty column is drawn narrow by the kanban panel.</summary>
    public interface IKanbanColumn
    {
        bool IsEmpty { get; }
    }
}
