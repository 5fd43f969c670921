/*
 * Animates one spectator: it faces the ball, or the main camera when ball is missing. While
 * applauding it hops from its spawn height with an upward speed that decays each frame.
 */
using UnityEngine;

public class AudienceFinger : MonoBehaviour
{
    private float groundY;
    private float _speedY;
    private float jumpForce = 10f;
    private float chance;

    public Audience audience;

    void Start()
    {
        groundY = gameObject.transform.position.y;
    }

    public void Applause(bool a_doApplaude)
    {
        if (a_doApplaude)
        {
            chance = 0.2f;
        }
        else
        {
            chance = 0f;
        }
    }

    void Update()
    {
        Vector3 lookTarget = audience.ball != null ? audience.ball.transform.position : Camera.main.transform.position;
        transform.LookAt(lookTarget);
        // A hop can start only at exactly ground height, with chance 0.2 per frame while
        // applauding. Falling below ground snaps the spectator back to groundY.
        if (transform.position.y == groundY)
        {
            if (Random.value < chance)
            {
                _speedY = jumpForce * Time.deltaTime;
            }
            else
            {
                return;
            }
        }
        Vector3 desiredPos = new Vector3(transform.position.x, transform.position.y + _speedY, transform.position.z);
        if (transform.position.y < groundY)
        {
            desiredPos = new Vector3(transform.position.x, groundY, transform.position.z);
        }
        _speedY -= 1f * Time.deltaTime;
        transform.position = desiredPos;
    }


}
