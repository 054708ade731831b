/*
 * Common entity shape: id, description, update returning ReturnModel, and delete returning bool.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public interface IEntity
	{
		int Id { get; }
		string Description { get; set; }
		ReturnModel Update(string aEmployee = "");
		bool Delete(string aEmployee = "");
	}
}
