namespace Drabezo.TorveNo.DataLayer {

    public partial class DLEmployee {

        /// <summary>
        /// Values of STEMPTASK.task_status, as EmployeeTask.TaskStatusType stores them.
        /// </summary>
        public static class TaskStatusType {
            public const int Open = 0;
            public const int Finished = 1;
        }

        /// <summary>
        /// Values of STEMPTASK.task_type, as EmployeeTask.TaskTypeType stores them.
        /// </summary>
        public static class TaskType {
            public const int Regular = 1;
        }
    }
}
