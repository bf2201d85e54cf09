/// <summary>
/// Kinds of fight: tutorial, versus, survival or story.
/// </summary>
public enum FightType
{
	Tutorial,
	Versus,
	Survival,
	Story
}
