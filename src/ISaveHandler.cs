/// <summary>
/// Contract to ask whether saves exist and to remove them.
/// </summary>
public interface ISaveHandler
{
	bool isContainSaves();

	void RemoveSaves();
}
