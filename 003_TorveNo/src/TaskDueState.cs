namespace TorveNo
{
    // Where a task stands against its due date.
    public enum TaskDueState { None, Late, Today, Later }
}
