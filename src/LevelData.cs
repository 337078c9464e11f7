/// <summary>
/// Holds a level's name, built either from a string or from an integer.
/// </summary>
public class LevelData
{
	public string Name;

	public LevelData(string i_Name)
	{
		Name = i_Name;
	}
	public LevelData(int i_Name)
	{
		Name = i_Name.ToString();
	}
}
