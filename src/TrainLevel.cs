/// <summary>
/// Three training intensity levels: low, medium or high.
/// </summary>
public enum TrainLevel
{
	Low,
	Medium,
	High
}
