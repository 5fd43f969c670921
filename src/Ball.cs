/*
 * Runs the match ball: it hovers kinematically at a serve spot until struck, then switches to
 * physics when the player or opponent hits it. It reports net, court and out contacts to a
 * BallState, which calls Let, Fault, Out or In through the Referee. serve sets the spot and hands
 * control to the server. playerHit with endPlayerHit, or opponentHit, records each stroke and
 * flips which side expects the ball. Court zones come from downward ray casts onto named court
 * pieces.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{

    public static readonly float netZ = 0;

    public Player player;
    public Opponent opponent;
    public Referee referee;

    public Camera cam;
    public GameObject FingerTouchArea;
    public ParticleSystem Trail;
    /// <summary>
    /// When true, playerHit and OnCollisionEnter do nothing; serve and opponentHit clear it.
    /// </summary>
    public bool _locked;

    private Vector3 startpos;
    private Vector3 servepos;
    public LineRenderer predictionLine;
    /// <summary>
    /// Set by endPlayerHit and cleared by opponentHit and serve; while it is set, playerHit ignores
    /// touches.
    /// </summary>
    [HideInInspector]
    public bool isMovingTowardsOpponent;
    [HideInInspector]
    public Vector3 landingPoint;
    private float _hoverA;
    private BallState ballstate;
    public bool isInSpikeArea;

    void OnEnable()
    {
        startpos = transform.position;
        ballstate = new BallState(referee);
        gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    void FixedUpdate()
    {

        FingerTouchArea.transform.position = transform.position;
        FingerTouchArea.transform.LookAt(cam.transform.position);

        // Hover: deltaY = sin(2.2t)/2, and both branches add |deltaY|*0.8. The ball therefore
        // rises from servepos up to 0.4 and back, making two bumps per sine period of about 2.86
        // s.
        if (GetComponent<Rigidbody>().isKinematic)
        {
            _hoverA += Time.deltaTime;
            float deltaY = Mathf.Sin(_hoverA * 2.2f);
            deltaY /= 2;
            Vector3 newPos = servepos;
            if (deltaY > 0)
            {
                newPos.y += deltaY * 0.8f;
            }
            else
            {
                newPos.y += deltaY * -0.8f;
            }
            transform.position = newPos;
        }

        float magnitude = GetComponent<Rigidbody>().velocity.magnitude;
        // Trail density follows speed; for example, speed 9 emits (int)4.5 = 4 particles per step.
        if (magnitude > 1f)
        {
            Trail.Emit((int)(magnitude / 2));
        }
    }

    /// <summary>
    /// The opponent's stroke sets the velocity directly and makes player2 responsible, so the next
    /// bounces are judged against the opponent.
    /// </summary>
    public void opponentHit(Vector3 a_velocity)
    {
        GetComponent<Rigidbody>().isKinematic = false;
        _locked = false;
        GetComponent<Rigidbody>().velocity = a_velocity;
        isMovingTowardsOpponent = false;
        opponent.incoming(false);
        player.incoming(true);
        ballstate.hit(Global.player2);

    }

    /// <summary>
    /// Until endPlayerHit, each call replaces the velocity with a_normal and re-aims the landing
    /// marker. A locked ball, or one already heading to the opponent, ignores the call.
    /// </summary>
    public void playerHit(Vector3 a_normal)
    {
        if (_locked)
        {
            return;
        }
        if (!isMovingTowardsOpponent)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().velocity = a_normal;
            setLandingPointMarker(a_normal);
        }
    }

    public void endPlayerHit()
    {
        // Responsibility passes to player1 only here, once the stroke is finished.
        ballstate.hit(Global.player1);
        isMovingTowardsOpponent = true;
        opponent.incoming(true);
        player.incoming(false);
    }

    /// <summary>
    /// Predicts where the ball, moving at vel from its current position, reaches the court-surface
    /// height 0.1342958, and stores that spot in landingPoint.
    /// </summary>
    public void setLandingPointMarker(Vector3 vel)
    {
        landingPoint = GetTrajectoryPoint(transform.position, vel, GetTrajectoryTime(transform.position, vel, Physics.gravity), Physics.gravity);
        landingPoint.y = 0.1342958f;
        getGameAreaBelowPoint(landingPoint);

    }

    /// <summary>
    /// timestep counts physics steps, not seconds: after n steps the position is start + n*dt*v +
    /// (n*n + n)*dt*dt*g/2.
    /// </summary>
    Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, Vector3 gravity)
    {
        float physicsTimestep = Time.fixedDeltaTime;
        Vector3 stepVelocity = physicsTimestep * initialVelocity;
        Vector3 stepGravity = physicsTimestep * physicsTimestep * gravity;
        return startingPosition + timestep * stepVelocity + ((timestep * timestep + timestep) * stepGravity) / 2.0f;
    }


    /// <summary>
    /// Solves the height part of the step model, without its n term, for the positive step count at
    /// which y falls to 0.1342958. For example, with dt 0.02, vy 5, g -9.81 and y 1.1:
    /// sqrt(2*0.003924*0.9657 + 0.01) ≈ 0.1326, and (0.1326 + 0.1)/0.003924 ≈ 59 steps.
    /// </summary>
    float GetTrajectoryTime(Vector3 startingPosition, Vector3 initialVelocity, Vector3 gravity)
    {
        float physicsTimestep = Time.fixedDeltaTime;
        float stepVelocity = physicsTimestep * initialVelocity.y;
        float stepGravity = -physicsTimestep * physicsTimestep * gravity.y;
        float distance = startingPosition.y - (0.1342958f);
        float time = (Mathf.Sqrt(2 * stepGravity * distance + stepVelocity * stepVelocity) + stepVelocity) / stepGravity;
        return time;
    }

    /// <summary>
    /// servepos starts from startpos. A player1 serve keeps it on the right side and mirrors x for
    /// the left. A player2 serve mirrors z to the far end and also mirrors x on the right side.
    /// </summary>
    public void serve()
    {

        gameObject.GetComponent<MeshRenderer>().enabled = true;
        ballstate.serve(referee.servePlayer, referee.serveRightSide);
        GetComponent<Rigidbody>().isKinematic = true;

        isMovingTowardsOpponent = false;
        servepos = startpos;
        if (referee.servePlayer == Global.player1)
        {
            if (!referee.serveRightSide)
            {
                servepos.x = -servepos.x;
            }
        }
        else
        {
            servepos.z = -servepos.z;
            if (referee.serveRightSide)
            {
                servepos.x = -servepos.x;
            }
        }

        transform.position = servepos;
        transform.rotation = Quaternion.identity;
        _locked = false;

        // The opponent serves 0.5 s later through an Invoke by name, so delayedOpponentServe must
        // keep its name.
        if (referee.servePlayer == Global.player2)
        {
            Invoke("delayedOpponentServe", 0.5f);
        }
        else
        {
            opponent.readyServePlayer(referee.serveRightSide);
            player.serve(referee.serveRightSide);
        }

    }

    void delayedOpponentServe()
    {
        opponent.serve(referee.serveRightSide);
    }

    void OnTriggerEnter(Collider other)
    {
        // Out triggers are ignored while BallState is in its serve phase.
        if (other.tag.Equals("SpikeArea"))
        {
            isInSpikeArea = true;
        }
        else
            if (other.tag.Equals("Out") && !ballstate.isServe)
            {
                ballstate.bounce(CourtArea.Out);
            }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("SpikeArea"))
        {
            isInSpikeArea = false;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (_locked)
        {
            return;
        }
        if (collision.gameObject.name == "Net")
        {
            ballstate.bounce(CourtArea.Net);
            return;
        }

        // A court hit plays the sound only above speed 0.1 and is judged by the zone under the
        // ball. Any other collider counts as Out unless the ball is hovering kinematically.
        if (collision.gameObject.name == "campo")
        {
            if (GetComponent<Rigidbody>().velocity.magnitude > 0.1f)
            {
                GetComponent<AudioSource>().Play();
            }
            CourtArea area = getGameAreaBelowPoint(transform.position);
            ballstate.bounce(area);
        }
        else
        {
            if (!GetComponent<Rigidbody>().isKinematic)
            {
                ballstate.bounce(CourtArea.Out);
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        ballstate.stay();
    }

    /// <summary>
    /// Casts a ray down from 10 units above the point and returns the zone of the first listed
    /// court piece among the hits. If no listed piece is hit, the result is Out.
    /// </summary>
    public static CourtArea getGameAreaBelowPoint(Vector3 a_point)
    {
        a_point.y += 10f;
        Ray castPoint = new Ray(a_point, Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(castPoint);
        foreach (RaycastHit hit in hits)
        {
            switch (hit.transform.gameObject.name)
            {
                case "saque1":
                    return CourtArea.OpponentServiceRight;

                case "saque2":
                    return CourtArea.OpponentServiceLeft;

                case "saque3":
                    return CourtArea.PlayerServiceLeft;

                case "saque4":
                    return CourtArea.PlayerServiceRight;

                case "fondo1":
                    return CourtArea.OpponentBack;

                case "fondo2":
                    return CourtArea.PlayerBack;
            }
        }
        return CourtArea.Out;
    }

    public Participant getPlayerOnAreaBelowPoint(Vector3 a_point)
    {
        a_point.y += 10f;
        Ray castPoint = new Ray(a_point, Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(castPoint);
        foreach (RaycastHit hit in hits)
        {
            switch (hit.transform.gameObject.name)
            {
                case "fondo1":
                case "saque1":
                case "saque2":
                    return Global.player2;

                case "fondo2":
                case "saque3":
                case "saque4":
                    return Global.player1;

            }
        }
        return null;
    }

    public void lockBall()
    {
        _locked = true;
    }

    public void unLockBall()
    {
        _locked = false;
    }
}

/// <summary>
/// Judges one point: it tracks the first two contacts since the last hit and who is responsible,
/// and calls the Referee once a bounce settles the point.
/// </summary>
public class BallState
{

    public static readonly float ballStayThreshold = 0.3f;

    public bool isServe;
    public Participant responsiblePlayer;
    /// <summary>
    /// float.MinValue disables rest timing, because adding fixedDeltaTime to it never reaches the
    /// threshold; bounce sets 0 to start timing.
    /// </summary>
    private float ballStay;
    private CourtArea firstBounceArea;
    private CourtArea secondBounceArea;
    private bool serveFromRight;
    private Referee referee;
    /// <summary>
    /// Set when a serve lands in its box and cleared once the receiver returns the ball; it is
    /// passed to the Referee with Out and In.
    /// </summary>
    private bool isAce;

    public BallState(Referee a_referee)
    {
        referee = a_referee;
    }

    public void serve(Participant player, bool a_serveFromRight)
    {
        serveFromRight = a_serveFromRight;
        isServe = true;
        firstBounceArea = CourtArea.None;
        secondBounceArea = CourtArea.None;
        responsiblePlayer = player;
        ballStay = float.MinValue;
        isAce = false;
    }

    public void hit(Participant player)
    {
        // Only a hit by someone other than the server ends the serve phase. Every hit clears both
        // bounce slots and stops rest timing.
        if (isServe && player != responsiblePlayer)
        {
            isServe = false;
        }

        firstBounceArea = CourtArea.None;
        secondBounceArea = CourtArea.None;
        responsiblePlayer = player;
        ballStay = float.MinValue;
    }

    public void bounce(CourtArea a_area)
    {
        // Net contact counts only during a serve, and repeated net touches after the first count
        // once.
        if (a_area == CourtArea.Net && !isServe)
        {
            return;
        }
        if (firstBounceArea == CourtArea.Net && a_area == CourtArea.Net)
        {
            return;
        }

        if (firstBounceArea == CourtArea.None)
        {
            firstBounceArea = a_area;
        }
        else
            if (secondBounceArea == CourtArea.None)
            {
                secondBounceArea = a_area;
            }

        // Serve rules: net with no second contact yet waits with the timer running, so a ball
        // resting on the net becomes Out and then a Fault. Net followed by the target box is a
        // Let. A first bounce outside the target box is a Fault. A good serve makes the receiver
        // responsible and flags a possible ace.
        if (isServe)
        {
            CourtArea serveTargetArea = getServeTargetArea();
            if (firstBounceArea == CourtArea.Net && secondBounceArea == CourtArea.None)
            {
                ballStay = 0;
                return;
            }
            if (firstBounceArea == CourtArea.Net && secondBounceArea == serveTargetArea)
            {
                ballStay = float.MinValue;
                referee.takeAction(RefereeAction.Let, responsiblePlayer, false);
                return;
            }
            if (firstBounceArea != serveTargetArea)
            {
                ballStay = float.MinValue;
                referee.takeAction(RefereeAction.Fault, responsiblePlayer, false);
                return;
            }
            ballStay = 0;
            responsiblePlayer = referee.getOtherPlayer(responsiblePlayer);
            isServe = false;
            isAce = true;
        }
        else
        {
            // Rally, first bounce: landing on the hitter's own side or off court is Out against
            // the hitter, and firstBounceArea becomes Out. Landing on the other side makes the
            // receiver responsible. A second bounce calls In with the receiver responsible, unless
            // the first bounce was ruled Out.
            if (secondBounceArea == CourtArea.None)
            {
                ballStay = 0;
                Participant playerOnArea = getPlayerOnArea(firstBounceArea);
                if (responsiblePlayer == playerOnArea)
                {
                    firstBounceArea = CourtArea.Out;
                    referee.takeAction(RefereeAction.Out, responsiblePlayer, isAce);
                }
                else if (playerOnArea == null)
                {
                    firstBounceArea = CourtArea.Out;
                    referee.takeAction(RefereeAction.Out, responsiblePlayer, isAce);
                }
                else
                {
                    responsiblePlayer = referee.getOtherPlayer(responsiblePlayer);
                    firstBounceArea = a_area;
                    isAce = false;
                }

            }
            else
            {
                ballStay = float.MinValue;
                if (firstBounceArea != CourtArea.Out)
                {
                    referee.takeAction(RefereeAction.In, responsiblePlayer, isAce);
                }
            }
        }
    }

    public void stay()
    {
        // Once bounce has reset ballStay to 0, more than 0.3 s of contact becomes an Out bounce,
        // and timing then stops.
        ballStay += Time.fixedDeltaTime;
        if (ballStay > ballStayThreshold)
        {
            bounce(CourtArea.Out);
            ballStay = float.MinValue;
        }
    }

    /// <summary>
    /// player1 aims at the opponent's box on the same side flag and player2 at the player's box;
    /// anyone else gets Out.
    /// </summary>
    private CourtArea getServeTargetArea()
    {
        if (responsiblePlayer == Global.player1 && serveFromRight)
        {
            return CourtArea.OpponentServiceRight;
        }
        if (responsiblePlayer == Global.player1 && !serveFromRight)
        {
            return CourtArea.OpponentServiceLeft;
        }
        if (responsiblePlayer == Global.player2 && serveFromRight)
        {
            return CourtArea.PlayerServiceRight;
        }
        if (responsiblePlayer == Global.player2 && !serveFromRight)
        {
            return CourtArea.PlayerServiceLeft;
        }

        return CourtArea.Out;
    }

    private Participant getPlayerOnArea(CourtArea a_area)
    {
        switch (a_area)
        {
            case CourtArea.OpponentBack:
            case CourtArea.OpponentServiceRight:
            case CourtArea.OpponentServiceLeft:
                return Global.player2;

            case CourtArea.PlayerBack:
            case CourtArea.PlayerServiceRight:
            case CourtArea.PlayerServiceLeft:
                return Global.player1;

        }
        return null;
    }
}
