using UnityEngine;

/// <summary>
/// The computer player. Global.player2's stats rule it: speed how fast it runs to the ball, acc
/// how seldom it misses, risk how near the lines it aims, force how hard it hits.
/// </summary>
public class Opponent : MonoBehaviour {
	public Ball ball;

	private float _reach = 1.0f;
	private bool _myTurn;
	private bool _bounced;
	private float _lastVy;
	private Vector3 _target;

	void Start() {
		_target = transform.position;
	}

	public void incoming(bool a_isIncoming) {
		_myTurn = a_isIncoming;
		_bounced = false;
		_lastVy = 0;
	}

	public void readyServePlayer(bool a_serveRightSide) {
		_myTurn = false;
		_target = new Vector3(a_serveRightSide ? -0.5f : 0.5f, transform.position.y, -3.0f);
	}

	// Serves from behind the ball into the player's box across the court; a fault goes long.
	public void serve(bool a_serveRightSide) {
		Vector3 pos = ball.transform.position;
		transform.position = _target = new Vector3(pos.x, transform.position.y, pos.z - 0.3f);
		Vector3 aim = new Vector3((a_serveRightSide ? 1 : -1) * Random.Range(0.2f, 0.8f), 0, Random.Range(0.5f, 1.3f));
		if (Random.value < 0.3f - 0.25f * Global.player2.acc) {
			aim.z = Random.Range(1.8f, 2.3f);
		}
		shoot(aim, 0.55f);
	}

	public void win() {
		GetComponent<Animation>().Play("win");
	}

	public void lose() {
		GetComponent<Animation>().Play("lose");
	}

	void FixedUpdate() {
		Participant me = Global.player2;
		Rigidbody body = ball.GetComponent<Rigidbody>();
		Vector3 pos = ball.transform.position;
		if (_myTurn && !ball._locked && !body.isKinematic && pos.z < Ball.netZ) {
			Vector3 v = body.velocity;
			Vector3 run = new Vector3(v.x, 0, v.z);
			// It runs to where the ball will top its bounce: about 0.4 s past the landing point.
			_target = (_bounced ? pos + run * Mathf.Max(v.y, 0) / -Physics.gravity.y : ball.landingPoint + run * 0.4f);
			_target.y = transform.position.y;
			// The first bounce on this side: falling, then rising, near the floor.
			if (_lastVy < 0 && v.y > 0 && pos.y < 0.3f) {
				_bounced = true;
			}
			_lastVy = v.y;
			// It plays the ball at the top of its bounce if it has got near it.
			if (_bounced && v.y <= 0) {
				_myTurn = false;
				Vector2 gap = new Vector2(pos.x - transform.position.x, pos.z - transform.position.z);
				// Weak stats err more: half of this chance it misses, half it hits out.
				float error = 0.4f - 0.35f * (me.acc + me.speed) / 2f;
				if (gap.magnitude <= _reach && Random.value >= error / 2f) {
					hit(Random.value < error / 2f);
				}
			}
		}
		transform.position = Vector3.MoveTowards(transform.position, _target, (1f + 3f * me.speed) * Time.deltaTime);
	}

	// Into the player's half, nearer the lines with more risk; an out ball lands wide or long.
	private void hit(bool a_out) {
		float risk = Global.player2.risk;
		Vector3 aim = new Vector3(Random.Range(-1f, 1f) * (0.3f + 0.6f * risk), 0, Random.Range(0.8f, 1.6f + 0.6f * risk));
		float over = 0.55f;
		if (a_out) {
			if (Random.value < 0.5f) {
				aim.x = Mathf.Sign(aim.x) * Random.Range(1.15f, 1.5f);
			} else {
				aim.z = Random.Range(3.2f, 3.8f);
			}
		} else if (Random.value < 0.3f - 0.25f * Global.player2.acc) {
			// Now and then, more often with weak stats, a high ball that drops just past the net and
			// bounces up high there: the player can smash it.
			aim.z = Random.Range(0.2f, 0.6f);
			over = 2.0f;
		}
		shoot(aim, over);
	}

	/// <summary>
	/// Sends the ball to land on the floor at a_aim after a whole number of physics steps, as
	/// the engine steps it (velocity first, then position). The flight is lengthened until the
	/// ball's centre passes over the net higher than a_over.
	/// </summary>
	private void shoot(Vector3 a_aim, float a_over) {
		Vector3 pos = ball.transform.position;
		Vector3 d = a_aim - pos;
		d.y = 0;
		float dt = Time.fixedDeltaTime;
		float g = -Physics.gravity.y * dt * dt / 2f;
		float rise = 0.1342958f - pos.y;
		int n = Mathf.Max(10, (int)(d.magnitude / (4f + 3f * Global.player2.force) / dt));
		float vy;
		for (;; n++) {
			vy = (rise + g * (n * n + n)) / (n * dt);
			float k = -pos.z / d.z * n;
			if (pos.y + vy * dt * k - g * (k * k + k) > a_over || n > 300) {
				break;
			}
		}
		ball.opponentHit(d / (n * dt) + Vector3.up * vy);
	}
}
