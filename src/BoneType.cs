/// <summary>
/// Nine named bone targets; their values follow declaration order from zero, so reordering them
/// changes the stored numbers.
/// </summary>
public enum BoneType
{
	Head,
	RightHand,
	LeftHand,
	FootStep,
	Root,
	RightFoot,
	LeftFoot,
	Weapon,
	Manual
}
