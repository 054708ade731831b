namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// How a new general task repeats (GeneralTaskSaveModel.Recurrence). Plain int constants, as the model
    /// carries an int: Daily, Weekdays and Weekly repeat for RecurrenceWeeks weeks, Interval every
    /// RecurrenceEvery RecurrenceUnit until RecurrenceUntil.
    /// </summary>
    public static class RecurrenceType
    {
        public const int None = 0;
        public const int Daily = 1;
        public const int Weekdays = 2;
        public const int Weekly = 3;
        public const int Interval = 4;
    }
}
