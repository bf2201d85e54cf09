/// <summary>
/// Child of the GameManager prefab holding the three training stages: 0 strength, 1 endurance,
/// 2 speed.
/// </summary>
public class TrainingStageManager : StageSetManager
{
	protected override string BundleFolder { get { return "training/"; } }
}
