// Stand-in for Unity's Game Center social platform (only the type DGScores declares a field of).
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform { }
}
