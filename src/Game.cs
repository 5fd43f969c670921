/*
 * Serializable game record whose constructor fills all three Character slots; the static current
 * field holds one shared instance.
 */
using System;

[Serializable]
public class Game
{
	public static Game current;
	public Character knight;
	public Character rogue;
	public Character wizard;

	public Game()
	{
		knight = new Character();
		rogue = new Character();
		wizard = new Character();
	}
}
