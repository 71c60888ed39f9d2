/// <summary>
/// One line of the version file: a stored table (or asset bag) and its version.
/// </summary>
public class Bag : BaseEntity
{
	public string bag_name;
	public int version;

	public Bag() : base() { }
}
