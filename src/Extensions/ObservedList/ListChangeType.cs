/*
 * Labels the kind of edit made to a list item: change, deletion or insertion.
 */
namespace Extensions.ObservedList
{
	public enum ListChangeType
	{
		Change,
		Deletion,
		Insertion
	}
}
