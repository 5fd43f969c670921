using UnityEngine;

public class Opponent : MonoBehaviour
{
	public void incoming(bool a_isIncoming) { }
	public void readyServePlayer(bool a_serveRightSide) { }
	public void serve(bool a_serveRightSide) { }
	public void win() { }
	public void lose() { }
}
