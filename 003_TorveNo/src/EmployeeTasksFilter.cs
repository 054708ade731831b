namespace TorveNo
{
    /// <summary>Which tasks the task list shows.</summary>
    public enum EmployeeTasksFilter
    {
        Open,
        Done,
        All
    }
}
