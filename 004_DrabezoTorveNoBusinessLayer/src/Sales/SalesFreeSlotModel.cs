/*
 * One free slot from Calendar.GetFreeTimeslots, an "HH:mm-HH:mm" range for EmployeeId.
 */
namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class SalesFreeSlotModel
   {
      public SalesFreeSlotModel()
      {

      }

      public string FreeSlots { get; set; }
      public int EmployeeId { get; set; }
   }
}
