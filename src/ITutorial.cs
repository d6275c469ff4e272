/// <summary>
/// A tutorial step controller that TutorialManager finds on its object by the tutorial id, starts
/// with Init and stops with Remove.
/// </summary>
public interface ITutorial
{
	void Init();
	void Remove();
}
