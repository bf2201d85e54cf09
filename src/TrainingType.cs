/// <summary>
/// What a training session improves: Strenght, Endurance or Speed.
/// </summary>
public enum TrainingType
{
	Strenght,
	Endurance,
	Speed
}
