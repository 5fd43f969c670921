/*
 * Spawns three player objects when the scene starts and names them after the current game's
 * knight, rogue and wizard, in that order.
 */
using UnityEngine;

public class Gameplay : MonoBehaviour {
    public GameObject playerPrefab;

    // Use this for initialization
    void Start() {
        for (int i = 0; i < 3; i++) {
            // Players are spaced 2 units apart along x, so i = 2 gives position (4, 0, 0).
            GameObject player = (GameObject)Instantiate(playerPrefab, Vector3.right * i * 2.0f, Quaternion.identity);
            if (i == 0)
            {
                player.name = Game.current.knight.name;
            }
            else if (i == 1)
            {
                player.name = Game.current.rogue.name;
            }
            else if (i == 2)
            {
                player.name = Game.current.wizard.name;
            }
        }
    }
}
