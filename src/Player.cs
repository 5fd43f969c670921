/*
 * Turns a player's swipe into a ball velocity for a tennis-style game. A pointer-down handler arms
 * the hit only when the ball is on the player's side and unlocked, move events accumulate the
 * swipe and force a release once timeLimit passes, and the release handler converts the swipe
 * through the curves and target rectangle into a velocity passed to the ball. serve and incoming
 * set the turn flags, and a first-time serve loops a particle tutorial until the player touches.
 * Update cancels an armed hit if the ball crosses back over the net moving away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	
	public float angleAllowedError = 4.0f;
	public float speedAllowedError = 2.0f;
	public float farLimit = 3.0f;
	/// <summary>
	/// Floor height read from the Field object in Start; the range and landing helpers treat it as
	/// ground level.
	/// </summary>
	public static float FLOOR_Y;

	public Camera cam;
	public ParticleSystem TutorialBall;
	public Vector3 tutorialSpeed;
	public Ball ball;

	[Header("Hit Parameters")]
	public AnimationCurve nearSpeedCurve;
	public AnimationCurve farSpeedCurve;
	public AnimationCurve nearAngleCurve;
	public AnimationCurve farAngleCurve;
	public AnimationCurve serveAngleCurve;
	
	[Header("Player Parameters")]
	public float nearLimit;
	public float debugSpeed;
	public float debugAngle;

	[Header("Touch Parameters")]
	public float sensitivity = 5.0f;
	public float minSwipe = 0.01f;
	public float timeLimit = 0.1f;

	public List<AudioClip> hitAudios;

	[HideInInspector]
	public bool _myTurn;
	[HideInInspector]
	public bool _isServe;
	[HideInInspector]
	public bool _serveRightSide;
	
	private Collider net;
	private GameObject speedTracker;
	
	/// <summary>
	/// Summed swipe as previous minus current pointer position, so it points opposite the finger's
	/// travel.
	/// </summary>
	private Vector3 touchMovement;
	private Vector3 lastTouch;
	private Vector3 initialPos;
	private float initialTime;
	private bool touchStarted;
	private bool touchEnabled = true;

	private float maxSpeed = 0;
	
	private Vector3 debugPosition;
	public GameObject Tutorial;

	public List<AudioClip> hitChicas;
	public List<AudioClip> hitChicos;

	public AudioSource sonidosSaque;
	public AudioSource sonidosGolpe;

	
	void Start() {
		debugPosition = Vector3.zero;	
		Player.FLOOR_Y = GameObject.Find("Field").transform.position.y;
		this.net = GameObject.Find("Net").GetComponent<Collider>();
		this.speedTracker = GameObject.Find("Tennis_Speedtracker");

	}
	
	/// <summary>
	/// Arms a serve on the given side; the tutorial plays only while DataStore reports a first run.
	/// </summary>
	public void serve(bool a_serveRightSide) {
		this._myTurn = true;
		this._isServe = true;
		this._serveRightSide = a_serveRightSide;

		if (DataStore.isFirstTime()) {
			startTutorial();
		}
	}

	public void incoming(bool a_isIncoming) {
		this._myTurn = a_isIncoming;
	}

	/// <summary>
	/// Relaunches the tutorial ball from the real ball every two seconds by scheduling itself with
	/// Invoke; stopping the coroutine before starting it keeps a single emitter loop running.
	/// finishTutorial cancels both.
	/// </summary>
	public void startTutorial() {
		TutorialBall.gameObject.SetActive(true);
		TutorialBall.transform.position = this.ball.transform.position;
		TutorialBall.GetComponent<Rigidbody>().velocity = new Vector3(_serveRightSide?1.52f:tutorialSpeed.x, 2.15f, -10.10f);

		Tutorial.SetActive(true);
		StopCoroutine("updateTutorial");
		StartCoroutine("updateTutorial");

		Invoke("startTutorial", 2.0f);
	}

	/// <summary>
	/// Emits five particles per frame until stopped.
	/// </summary>
	public IEnumerator updateTutorial() {
		while(true) {
			this.TutorialBall.Emit(5);
			yield return null;
		}
	}

	public void finishTutorial() {
		TutorialBall.gameObject.SetActive(false);

		Tutorial.SetActive (false);
		StopCoroutine ("updateTutorial");
		this.CancelInvoke ("startTutorial");
	}
	/// <summary>
	/// Pointer-down: resets the swipe and records the start time, and arms touchStarted only if
	/// isTouch passes and the ball is not locked; arming also ends the tutorial and plays hit
	/// sounds, plus a serve voice chosen by player1's sexo.
	/// </summary>
	public void onTouchHit(BaseEventData ev) {
		if (!touchEnabled) {
			return;
		}

		Vector3 pos = ((PointerEventData)ev).position;
		touchMovement = Vector3.zero;
		lastTouch = pos;
		initialTime = Time.time;
		initialPos = ball.transform.position;

		if (ball.isInSpikeArea) {
			Debug.Log ("VA A SER SPIKE ->  "+this.isTouch(pos));
		}

		if ((isTouch(pos))&&(!ball._locked)) {

			Debug.Log("TOUCH START");
			touchStarted = true;

			finishTutorial();
			sonidosGolpe.PlayRandom(hitAudios);

			if(this._isServe==true){
				if(Global.player1.sexo == Participant.HOMBRE){
					sonidosSaque.PlayRandom(hitChicos);
				}else
				{
					sonidosSaque.PlayRandom(hitChicas);
				}
			}
			
		}

		
	}
	
	public void onTouchMoved(BaseEventData ev) {
		if (!touchEnabled) {
			return;
		}

		PointerEventData touch = ev as PointerEventData;
		Vector3 pos = touch.position;

		// Jitters below sensitivity are ignored; once the swipe has lasted longer than timeLimit
		// it is released here, and the later real release does nothing because touchStarted is
		// then false.
		if(touch.delta.magnitude > sensitivity && touchStarted) {
			touchMovement += lastTouch-pos;
			lastTouch = pos;
			
			float timeDelta = Time.time - initialTime;
			if(timeDelta > timeLimit) {
				onTouchReleased(ev);
			}
		}		
	}
	
	public void onTouchReleased(BaseEventData ev) {
		if (!touchEnabled) {
			return;
		}

		Vector3 pos = ((PointerEventData)ev).position;
		touchMovement += lastTouch-pos;
		
		if(touchStarted) {
			Vector3 velocity;
			// A swipe no longer than minSwipe gets a fixed velocity instead of the curve
			// calculation.
			if (touchMovement.magnitude > minSwipe) {
				velocity = calculateVelocity (touchMovement);
			} else {
				velocity = new Vector3(0, 2, -5);
			}

			if (this._isServe) {
				float speedMagnitude = velocity.magnitude; 
				if (speedMagnitude > maxSpeed) {
					maxSpeed = speedMagnitude;
				}

				// Shown speed is the magnitude times 20, formatted without decimals.
				string sm = (speedMagnitude*20.0f).ToString("#");
				TextMesh speedText = speedTracker.GetComponentInChildren<TextMesh>();
				speedText.text = sm;
			}

			touchStarted = false;
			this._myTurn = false;
			this._isServe = false;

			ball.playerHit(velocity);
			ball.endPlayerHit ();
		}
	}
	
	/// <summary>
	/// The position argument is not consulted; a touch counts only while the ball's z is at or past
	/// Ball.netZ, the player's side.
	/// </summary>
	private bool isTouch(Vector3 a_position) {

		if (ball.transform.position.z < Ball.netZ) return false;		

		return true;
	}
	
	/// <summary>
	/// Builds speed and elevation in the vertical plane, then yaws the result about the up axis,
	/// clamped so the direction stays between two corners of the target rectangle.
	/// </summary>
	private Vector3 calculateVelocity(Vector2 movement) {
		bool isTopSpin = false;

		// get the desired velocity by pixel movement
		Vector3 shotVelocity = Vector3.zero;
		
		float parabolaSpeed;
		float parabolaAngle;
		
		Rect target = this.getTargetRect();
		
		movement.y = -movement.y;
		
		// Dividing by the screen diagonal makes swipes resolution-independent; on 1920x1080 the
		// diagonal is about 2203, so a 440-pixel swipe gives about 0.2.
		Vector2 normalizeVector = new Vector2(Screen.width, Screen.height);
		float normalizeDistance = normalizeVector.magnitude;

		movement.x /= normalizeDistance;
		movement.y /= normalizeDistance;

		float movementMagnitude = movement.magnitude;

		// A ball above 0.70 in the spike area becomes a topspin smash: fixed downward direction,
		// magnitude times 1.5, and a fixed -0.15 radian angle below.
		if (ball.isInSpikeArea) {
			if (ball.transform.position.y > 0.70f) {
				isTopSpin = true;
				movement.y = -1;
				movementMagnitude *= 1.5f;
			} 
		}

		// Downward swipes pass a negative magnitude into the speed and angle curves.
		if (!isTopSpin) {
			if (movement.y < 0) {
				movementMagnitude = -movementMagnitude;
			} else {
				movement.y = -movement.y;
			}
		}

		// Mathf.Lerp clamps its third argument to 0..1, so both this blend and the curve blends
		// below saturate outside that range.
		float distanceTargetNet = Mathf.Lerp (nearLimit, farLimit, this.ball.transform.position.z);

		parabolaSpeed = Mathf.Lerp(nearSpeedCurve.Evaluate(movementMagnitude), farSpeedCurve.Evaluate(movementMagnitude), distanceTargetNet);

		Debug.Log ("NM ->"+movementMagnitude+"Speed ->"+parabolaSpeed+" NSC ->"+nearSpeedCurve.Evaluate(movementMagnitude)+" FSC ->"+farSpeedCurve.Evaluate(movementMagnitude)+" NDTN ->"+distanceTargetNet);

		if (this._isServe == true) {
			parabolaAngle = serveAngleCurve.Evaluate(movementMagnitude)*Mathf.Deg2Rad;	
		} else if (isTopSpin) {
			parabolaAngle = -0.15f;
		}else {
			parabolaAngle = Mathf.Lerp(nearAngleCurve.Evaluate(movementMagnitude), farAngleCurve.Evaluate(movementMagnitude), distanceTargetNet)*Mathf.Deg2Rad;			
		}
		
		float timeDelta = Time.time - initialTime;
		
		Vector2 shotVelocity2D = Vector2.zero;
		shotVelocity2D.x = (parabolaSpeed * Mathf.Cos ( parabolaAngle ));
		// Time the finger was held lowers vertical speed: after 0.1 s with gravity -9.81 this
		// subtracts about 0.98.
		shotVelocity2D.y = (parabolaSpeed * Mathf.Sin ( parabolaAngle )) + (Physics.gravity.y * timeDelta);

		shotVelocity.y = shotVelocity2D.y;
		shotVelocity.z = shotVelocity2D.x;
		
		// Signed yaw from the swipe: angle from screen up, negative for leftward swipes.
		float rotationAngle = Vector2.Angle (movement,Vector2.up)*Mathf.Sign(movement.x);
		
		Vector2 p0, p1;
		
		// Both corners lie on the rectangle's yMin edge, ordered by which half of the target the
		// ball is on.
		if (this.ball.transform.position.x < target.center.x) {
			p0 = new Vector2 (target.xMin, target.yMin);
			p1 = new Vector2 (target.xMax, target.yMin);
		} else {
			p0 = new Vector2 (target.xMax, target.yMin);
			p1 = new Vector2 (target.xMin, target.yMin);
		}

		debugPosition = new Vector3 (p0.x, 0, p0.y);

		Vector2 ballPos = new Vector2 (this.ball.transform.position.x, this.ball.transform.position.z);
		Vector2 target0 = p0-ballPos;
		Vector2 target1 = p1-ballPos;

		target0.Normalize ();
		target1.Normalize ();

		float angleMin = Extensions.FullAngle (target0, Vector2.up) - 180;
		float angleMax = Extensions.FullAngle (target1, Vector2.up) - 180;

		// Bounds are mirrored to the sign of the swipe before clamping, and the clamp takes
		// whichever bound is smaller as its minimum.
		if (rotationAngle < 0) {
			angleMin = -180 - angleMin;
			angleMax = -180 - angleMax;
		} else {			
			angleMin = 180 - angleMin;
			angleMax = 180 - angleMax;
		}

		if (angleMin < angleMax) {
			rotationAngle = Mathf.Clamp(rotationAngle, angleMin, angleMax);
		} else {
			rotationAngle = Mathf.Clamp(rotationAngle, angleMax, angleMin);
		}

		Quaternion rotation = Quaternion.AngleAxis(rotationAngle, Vector3.up);
		shotVelocity = rotation*shotVelocity;
		Vector3 velocity = calculateDesiredVelocity(this.ball.transform.position, parabolaSpeed, parabolaAngle, rotation, shotVelocity, target);
		
		return velocity;
	}
	
	private Vector3 calculateDesiredVelocity(Vector3 pos, float parabolaSpeed, float parabolaAngle, Quaternion rot, Vector3 hint, Rect target) {
		if (hint.z < 0.0f) {
			return hint;
		} else {
			return hint;
		}
	}
	
	//Calculate landing point on the floor
	private Vector3 calculateTarget(Vector3 pos, float speed, float angle, Vector3 hint) {
		Vector3 target;
		
		// Projects the range along the flattened, normalized hint direction and puts the point at
		// floor height.
		float distance = solveRange(pos, speed, angle);
		hint.y = 0;
		hint = hint.normalized;
		target = pos + distance*hint;
		target.y = FLOOR_Y;
		return target;
	}
	
	/// <summary>
	/// Evaluates a quadratic in the horizontal offset targetX - initialX with coefficients from
	/// gravity, speed and angle, plus the height difference.
	/// </summary>
	private float solveParabola(float speed, float angle, float initialX, float initialY, float targetX, float targetY) {
		float g = Physics.gravity.y;
		float a = (-g)/(2.0f*Mathf.Pow(speed,2)*Mathf.Pow(Mathf.Cos(angle),2));
		float b = Mathf.Tan(angle);
		float c = initialY - targetY;
		float x = targetX-initialX;
		return a * Mathf.Pow(x,2) + b * x + c;
	}
	
	/// <summary>
	/// Horizontal distance until the ball falls from pos.y to FLOOR_Y at this speed and launch
	/// angle in radians, using the positive gravity magnitude.
	/// </summary>
	private float solveRange(Vector3 pos, float speed, float angle) {
		float x1;
		float g = -Physics.gravity.y;
		x1 = (speed * Mathf.Cos(angle))/g * (speed * Mathf.Sin(angle) + Mathf.Sqrt( Mathf.Pow(speed,2) * Mathf.Pow(Mathf.Sin(angle),2) + 2*g*(pos.y-Player.FLOOR_Y)));
		return x1;
	}

	/// <summary>
	/// Target area in the x-z plane, with Rect y holding world z: a serve aims at one box per side,
	/// a rally at the union of fondo1, saque1 and saque2.
	/// </summary>
	private Rect getTargetRect() {
		Bounds bounds;	
		if (this._isServe) {
			if (this._serveRightSide) {
				bounds = GameObject.Find("saque1").GetComponent<Collider> ().bounds;
			} else {
				bounds = GameObject.Find("saque2").GetComponent<Collider> ().bounds;
			}
		} else {
			bounds = GameObject.Find("fondo1").GetComponent<Collider> ().bounds;
			bounds.Encapsulate(GameObject.Find("saque1").GetComponent<Collider> ().bounds);
			bounds.Encapsulate(GameObject.Find("saque2").GetComponent<Collider> ().bounds);
		}

		Rect cr = new Rect (bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z);
		return cr;
	}

	/// <summary>
	/// Cancels an armed hit once the ball is past the net and moving away, so a late release cannot
	/// hit it.
	/// </summary>
	void Update() {
		if (ball.transform.position.z < Ball.netZ) {
			if ((ball.GetComponent<Rigidbody> ().velocity.z < 0.0f)&&(this.touchStarted==true)) {
				this.touchStarted = false;
				this._myTurn = false;
				ball.endPlayerHit ();
			}
		}
	}
}
