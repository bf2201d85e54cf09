/*
 * Labels the kind of edit made to a dictionary entry: change, deletion or insertion.
 */
namespace Extensions.ObservedList
{
	public enum DictionaryChangeType
	{
		Change,
		Deletion,
		Insertion
	}
}
