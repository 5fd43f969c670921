/*
 * Keeps the game's progress and settings in static fields. Save writes them as one JSON string
 * under the PlayerPrefs key "save", and Load reads them back. When that key is absent, Load calls
 * CreateDefaults instead. The getters and setters only change memory, so nothing persists until
 * Save runs. The saved tournament is stored as its two round counters plus participant indexes,
 * and it is rebuilt from those indexes when parsed.
 */
using UnityEngine;
using System;

[Serializable]
public class DataStore{
	/// <summary>
	/// One entry per participant, sized from Global.participants.Count and addressed through
	/// Global.getParticipantIndex by alias.
	/// </summary>
	private static bool[] playersLocked;
	private static bool[] tournamentsLocked;
	/// <summary>
	/// Best star count per tournament. Callers pass 1-based level numbers, so level 1 is slot 0.
	/// </summary>
	private static int[]  tournamentResults;
	
	private static bool    saved;
	private static int     savedLevel;
	private static Tournament savedTournament;
	private static int     savedPlayer;

	private static bool firstTime;
	private static bool muted;
	
	public static int partidosGanados,torneosGanados;

	private static bool[] playersPlayed = null;
	
	public DataStore () {
	}
	
	// Guarda los datos en PlayerPrefs, posiblemente encodeados en JSON
	// La idea es usar PlayerPrefs (tal como hice) para guardar todas las preferencias y datos del juego
	public static void Save(){
		// PlayerPrefs.Save flushes the new string to disk. Analytics hits are then dispatched,
		// except when Global.test is set.
		PlayerPrefs.SetString("save", BuildJSON());
		PlayerPrefs.Save ();
		if(!Global.test){Global.analytics.DispatchHits();}
	}
	
	// Carga los datos desde PlayerPrefs y los decodea si estan codeados en JSON
	public static void Load(){
		if(PlayerPrefs.HasKey("save")){
			ParseJSON(PlayerPrefs.GetString("save"));
		}else{
			CreateDefaults();
		}
	}

	// Desempaqueta los datos desde JSON
	private static void ParseJSON(string data){
		JSONObject js = JSONObject.Create(data);
		playersLocked = JSONTemplates.FromBoolArray(js.GetField("playersLocked"));
		playersPlayed = JSONTemplates.FromBoolArray(js.GetField("playersPlayed"));
		tournamentsLocked = JSONTemplates.FromBoolArray(js.GetField("tournamentsLocked"));
		tournamentResults = JSONTemplates.FromIntArray(js.GetField("tournamentResults"));
		js.GetField(ref saved, "saved");
		js.GetField(ref savedLevel, "savedLevel");
		js.GetField(ref savedPlayer, "savedPlayer");
		// savedLevel is read before this line on purpose, because FromTournament builds the
		// Tournament with the current savedLevel.
		savedTournament = FromTournament(js.GetField("savedTournament"));
		js.GetField(ref firstTime, "firstTime");
		js.GetField(ref muted, "muted");
		js.GetField(ref partidosGanados, "partidosGanados");
		js.GetField(ref torneosGanados, "torneosGanados");
	}
	
	// Empaqueta los datos en JSON
	private static string BuildJSON(){
		JSONObject js = JSONObject.obj;
		js.SetField("playersLocked", JSONTemplates.ToArray(playersLocked));
		js.SetField("playersPlayed", JSONTemplates.ToArray(playersPlayed));
		js.SetField("tournamentsLocked", JSONTemplates.ToArray(tournamentsLocked));
		js.SetField("tournamentResults", JSONTemplates.ToArray(tournamentResults));
		js.SetField("saved", saved);
		js.SetField("savedLevel", savedLevel);
		js.SetField("savedPlayer", savedPlayer);
		js.SetField("savedTournament", ToTournament(savedTournament));
		js.SetField("firstTime", firstTime);
		js.SetField("muted", muted);
		js.SetField("partidosGanados", partidosGanados);
		js.SetField("torneosGanados", torneosGanados);
		return js.ToString();
	}
	
	/// <summary>
	/// Stores currentRound, rounds and each participant as the index found from its alias. A null
	/// tournament becomes a JSON null, which FromTournament turns back into null.
	/// </summary>
	private static JSONObject ToTournament(Tournament t){
		if(t != null){
			JSONObject js = JSONObject.obj;
			js.AddField("currentRound", t.currentRound);
			js.AddField("rounds", t.rounds);
			int[] participantIds = new int[t.participants.Length];
			for(int i = 0; i < t.participants.Length; i++){
				participantIds[i] = Global.getParticipantIndex(t.participants[i].alias);
			}
			js.AddField("participants", JSONTemplates.ToArray(participantIds));
			return js;
		}else{
			return JSONObject.nullJO;
		}
	}
	
	/// <summary>
	/// Rebuilds a Tournament for savedLevel, copies both round counters and fetches each
	/// participant by its stored index. For example, indexes [3,0] give Global.getParticipant(3),
	/// then Global.getParticipant(0).
	/// </summary>
	private static Tournament FromTournament(JSONObject tournamentObj){
		if(!tournamentObj.IsNull){
			Tournament tourn = new Tournament(savedLevel);
			tournamentObj.GetField(ref tourn.currentRound, "currentRound");
			tournamentObj.GetField(ref tourn.rounds, "rounds");
			int[] participantIds = JSONTemplates.FromIntArray(tournamentObj.GetField("participants"));
			
			tourn.participants = new Participant[participantIds.Length];
			for(int i = 0; i < tourn.participants.Length; i++){
				tourn.participants[i] = Global.getParticipant(participantIds[i]);
			}
			return tourn;
		}else{
			return null;
		}
	}
	
	// Crea datos por defecto (primera vez que se ejecuta el juego)
	public static void CreateDefaults(){
		// The arrays are sized from Global.participants, so Global's participant list must be
		// filled before this runs.
		playersLocked = new bool[Global.participants.Count];
		for(int i = 0; i < playersLocked.Length; i++){
			playersLocked[i] = false;
		}
		playersPlayed = new bool[Global.participants.Count];
		for(int i = 0; i < playersPlayed.Length; i++){
			playersPlayed[i] = false;
		}

		tournamentsLocked = new bool[5];
		tournamentResults = new int[5];
		partidosGanados = 0;
		torneosGanados = 0;
		resetSavedGame();
		firstTime = true;
		muted = false;
		saved = false;

		// In the non-full version every player starts locked and only three aliases are unlocked.
		// unlockPlayer finds them by alias, so those aliases must exist among the participants.
		if(!Global.fullVersion){
			for(int i = 0; i < playersLocked.Length; i++){
				playersLocked[i] = true;
			}
			unlockPlayer("wozniacki");
			unlockPlayer("arazenka");
			unlockPlayer("catrina");
		}
}
	
	public static bool isFirstTime(){
		return firstTime;
	}
	
	public static void setFirstTime(bool ft){
		firstTime = ft;
	}

	public static bool isMuted(){
		return muted;
	}
	
	public static void setMuted(bool mut){
		muted = mut;
	}

	public static bool isSaved(){
		return saved;
	}
	
	public static int getSavedLevel(){
		return savedLevel;
	}
	
	public static Tournament getSavedTournament(){
		return savedTournament;
	}
	
	public static Participant getSavedPlayer(){
		return Global.getParticipant(savedPlayer); // El jugador humano
	}
	
	public static void setSavedLevel(int lvl){
		// Setting the level or the player marks a saved game as present; resetSavedGame clears
		// that flag.
		saved = true;
		savedLevel = lvl;
	}
	
	public static void setSavedTournament(Tournament trn){
		// The round trip through the JSON form stores a newly built Tournament rather than trn.
		// Later changes to trn's counters or participant array therefore do not reach the saved
		// copy. It uses the current savedLevel, so setSavedLevel should come first.
		savedTournament = FromTournament(ToTournament(trn));
	}
	
	public static void setSavedPlayer(int plyr){
		saved = true;
		savedPlayer = plyr;
	}
	
	public static void resetSavedGame(){
		saved = false;
		savedPlayer = 0;
		// Level 1 is the default, matching the 1-based level getters.
		savedLevel = 1;
		savedTournament = null;
	}

	public static void markAsPlayed(int index){
		playersPlayed[index] = true;
	}
	
	public static bool hasPlayedWith(int index){
		return playersPlayed[index];
	}

	public static void lockPlayer(string a_alias){
		playersLocked[Global.getParticipantIndex(a_alias)] = true;
	}
	
	public static void unlockPlayer(string a_alias){
		playersLocked[Global.getParticipantIndex(a_alias)] = false;
	}
	
	public static bool isPlayerLocked(string a_alias){
		return playersLocked[Global.getParticipantIndex(a_alias)];
	}
	
	public static void unlockLevel(int a_tournament){
		tournamentsLocked[a_tournament] = false;
	}
	
	public static bool isLevelLocked(int a_tournament){
		// The tournament number is 1-based here, so tournament 1 reads slot 0.
		return tournamentsLocked[a_tournament-1];
	}

	public static int getLevelStars(int a_tournament){
		return tournamentResults[a_tournament-1];
	}

	public static void setLevelStars(int a_level, int a_stars){
		// Only the best result is kept. If level 2 holds 1, a call with 3 stores 3, and a later
		// call with 2 leaves it at 3.
		if(a_stars > tournamentResults[a_level-1]){
			tournamentResults[a_level-1] = a_stars;
		}
	}
	
}
