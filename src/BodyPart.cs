/// <summary>
/// Names five body regions: left hand, right hand, head, torso and abdomen.
/// </summary>
public enum BodyPart
{
	HandLeft,
	HandRight,
	Head,
	Torso,
	Abdomen
}
