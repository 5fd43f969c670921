/*
 * Steers the match camera: normally it eases toward a look point between the target and the net.
 * lookOpponent swaps to a zoomed orbit around the opponent for a set time, after which resetCamera
 * restores the view saved in startGame. startGame also tells the Referee the intro is ready and
 * enables touches, so it must run before the reset fires.
 */
using UnityEngine;

public class CameraEvents : MonoBehaviour
{

    public static bool isGameStarted = false;

    public Referee referee;

    public Transform target;
    public Transform reference;
    public float damping;

    private bool isAudiencePosition;
    private Vector3 basePosition;
    private Quaternion baseRotation;
    private float baseFieldOfView;
    private float _lookOpponentA;
    private float _lookOpponentASpeed = 0.015f;

    void Awake()
    {

        if (reference == null)
        {
            reference = GameObject.Find("Net").transform;
        }
    }

    void Update()
    {
        if (isAudiencePosition)
        {
            setLookOpponentCam();
        }
        else
        {
            Quaternion newRotation = getDesiredLook();
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * damping);
        }
    }

    public Quaternion getDesiredLook()
    {
        Vector3 position;
        // More than 5 units from the net, the camera aims midway between target and net, 2 units
        // further in z. Closer in, it aims 1 unit above the target.
        if (Vector3.Distance(reference.position, transform.position) > 5f)
        {
            position = Vector3.Lerp(target.position, reference.position, 0.5f);
            position.z = Mathf.Lerp(target.position.z, reference.position.z, 0.5f) + 2;
        }
        else
        {
            position = target.position;
            position.y += 1f;
        }
        return Quaternion.LookRotation(position - transform.position);
    }

    /// <summary>
    /// The orbit starts a quarter turn around the opponent, offset by 0.2 rad, and the sign of the
    /// opponent's x sets its direction at 0.015 rad per frame.
    /// </summary>
    public void lookOpponent(float a_time)
    {
        GetComponent<Camera>().fieldOfView = 20f;
        isAudiencePosition = true;
        _lookOpponentA = Mathf.PI / 2;
        if (GameObject.Find("Opponent").transform.position.x > 0)
        {
            _lookOpponentASpeed = Mathf.Abs(_lookOpponentASpeed);
            _lookOpponentA -= 0.2f;
        }
        else
        {
            _lookOpponentASpeed = -Mathf.Abs(_lookOpponentASpeed);
            _lookOpponentA += 0.2f;
        }
        setLookOpponentCam();
        Invoke("resetCamera", a_time);

    }

    private void setLookOpponentCam()
    {
        GameObject opponent = GameObject.Find("Opponent");
        Vector3 desiredPos = new Vector3();
        // The orbit has radius 6 in x and z, and the height of 2 ± 0.2 wobbles five times per
        // turn; the angle steps once per Update.
        desiredPos.x = opponent.transform.position.x + (Mathf.Cos(_lookOpponentA) * (6f));
        desiredPos.z = opponent.transform.position.z + (Mathf.Sin(_lookOpponentA) * (6f));
        desiredPos.y = 2f + (Mathf.Cos(_lookOpponentA * 5f) * 0.2f);
        transform.position = desiredPos;
        transform.LookAt(opponent.transform.position);
        _lookOpponentA += _lookOpponentASpeed;
    }

    void startGame()
    {
        basePosition = transform.position;
        baseRotation = transform.rotation;
        baseFieldOfView = GetComponent<Camera>().fieldOfView;
        referee.introReady();
        print("CAMERA -> STARTGAME");
        CameraEvents.isGameStarted = true;
        GameGUI.enableTouches();
    }

    void resetCamera()
    {
        isAudiencePosition = false;
        transform.position = basePosition;
        transform.rotation = Quaternion.Slerp(baseRotation, getDesiredLook(), 0.5f);
        GetComponent<Camera>().fieldOfView = baseFieldOfView;

        // For a player1 serve, the camera then slides over one second from a point 1 lower, 1 back
        // in z and 0.5 aside in x (toward -x on the right side).
        if (referee.servePlayer == Global.player1)
        {
            Vector3 vector = basePosition;
            vector.x += referee.serveRightSide ? -0.5f : 0.5f;
            vector.y--;
            vector.z--;
            iTween.MoveFrom(gameObject, iTween.Hash("position", vector, "time", 1f, "easetype", iTween.EaseType.easeInOutSine));
        }
    }
}
