/*
 * One entry returned by Calendar.GetCalendarItems, covering both calendar items and planned sale
 * steps.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class SalesCalendarItemModel
   {
      public SalesCalendarItemModel()
      {

      }

      public int? StepId { get; set; }
      /// <summary>
      /// Set only for calendar items. StepId and SaleStepId are set only for sale steps.
      /// </summary>
      public int? CalItemId { get; set; }
      public int? SaleStepId { get; set; }
      public DateTime StartTime { get; set; }
      public DateTime StopTime { get; set; }
      public int EmployeeId { get; set; }
      public int? SaleId { get; set; }
      public string Description { get; set; } = "";
   }
}
