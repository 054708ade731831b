/*
 * Holds an id and description for a suspension type; the constructor sets both through properties
 * that simply read and write private fields.
 */
namespace Drabezo.TorveNo.BusinessLayer;

public class SuspensionTypeClass
{
    private int _id;
    private string _description;

    public SuspensionTypeClass(int aId, string aDescription)
    {
        Id = aId;
        Description = aDescription;
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }
}
