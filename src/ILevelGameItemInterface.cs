/// <summary>
/// A level item that shows or hides over a duration and reports its visibility and name.
/// </summary>
public interface ILevelGameItemInterface
{
	void Show(float duration);

	void Hide(float duration);

	bool GetVisibility();

	string GetGameObjectName();
}
