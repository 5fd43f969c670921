/*
 * Holds a competitor's identity, four stats and fame, and derives a skin path, a random strength
 * score and lock state from the alias.
 */
using UnityEngine;

[System.Serializable]
public class Participant {
	public string name;
	public string country;
	public string alias;

	public float speed = 0f;
	public float acc = 0f;
	public float risk = 0f;
	public float force = 0f;
	private int famousIndex;
	/// <summary>
	/// NOT_KICKED (-1) means still in; otherwise the round of elimination.
	/// </summary>
	public int kickedOutInRound = NOT_KICKED;
	public bool isUser = false;
	public string sexo;
	public static readonly string HOMBRE = "hombre";
	public static readonly string MUJER = "mujer";

	public Participant(string a_alias, string a_name, float a_speed, float a_acc, float a_risk, float a_force, int a_famousIndex, string a_country, string a_sexo) {
		name   = a_name;
		alias  = a_alias;
		speed  = a_speed;
		acc    = a_acc;
		risk   = a_risk;
		force  = a_force;
		famousIndex = a_famousIndex;
		country = a_country;
		sexo = a_sexo;
	}

	public string skinName {
		get {
			return "PlayerSkin/textura_"+this.alias;
		}
	}

	/// <summary>
	/// Copies only constructor fields, so kickedOutInRound and isUser revert to defaults.
	/// </summary>
	public Participant clone() {
		return new Participant(alias, name, speed, acc, risk, force, famousIndex, country, sexo);
	}

	/// <summary>
	/// Four stats plus Random.value in 0..1; stats of 0.5 each score between 2 and 3.
	/// </summary>
	public float chanceToWin() {
		return speed + acc + risk + force + Random.value;
	}

	public static readonly int NOT_KICKED = -1;

	public int fame {
		get {
			return famousIndex;
		}
	}

	public bool isLocked {
		get {
			return DataStore.isPlayerLocked(this.alias);
		}
	}
}
