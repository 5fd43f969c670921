using UnityEngine;

/// <summary>
/// One tournament's court: its name, the court surface, the props around it and the skin.
/// </summary>
public class Level
{
	public string name;
	private int number;

	public Level(int a_number, string a_name)
	{
		number = a_number;
		name = a_name;
	}

	public PhysicMaterial loadMaterial()
	{
		return Resources.Load<PhysicMaterial>("Materials/nivel" + number);
	}

	public GameObject loadProps()
	{
		return Resources.Load<GameObject>("Props/nivel" + number);
	}

	public Texture loadSkin()
	{
		return Resources.Load<Texture>("nivel" + number);
	}
}
