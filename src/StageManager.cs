/// <summary>
/// Child of the GameManager prefab holding the five story stages (chapter i fights on stage i),
/// which versus mode picks from too.
/// </summary>
public class StageManager : StageSetManager
{
	protected override string BundleFolder { get { return "stages/"; } }

	public GameStage GetGameStage(int index)
	{
		return stageSet.Stages[index];
	}
}
