/*
 * Holds an eight-slot ladder for one level. Slot 0 is the user's saved player and slots 1 to 7 are
 * random opponents drawn by fame, with easier ones first. currentRound points at the next
 * opponent. Each win moves the user one slot up and awards stars and achievements, a loss marks
 * the user out, and either way the tournament is passed to DataStore.setSavedTournament.
 */
using UnityEngine;
using System;

[Serializable]
public class Tournament
{
	public int currentRound = 1;
	public int rounds;
	public int level;
	public Participant[] participants;
	
	bool playerKickedOut;

	public Tournament(int a_level)
	{
		this.rounds = 7;
		this.level = a_level;
		createParticipants();
	}
	
	private  void createParticipants()
	{
		// Seven rounds need the user plus seven opponents, so eight slots.
		int numParticipants = rounds+1;
		participants = new Participant[numParticipants];
		
		Global.resetParticipants ();
		
		participants[0] = DataStore.getSavedPlayer();
		participants[0].isUser = true;

		for(int i = 1; i < numParticipants; i++)
		{
			addNewParticipant(i);
		}
	}

	// Random hasta que sale un participante con fama correcta
	private void addNewParticipant (int a_index)
	{
		Participant newParticipant = null;
		float minFame;
		// Fame must match exactly: slots 1 and 2 need fame 1, slots 3 to 5 fame 2, and slots 6 and
		// 7 fame 3.
		if (a_index > 5)       minFame = 3;  // celebrity
		else if (a_index > 2)  minFame = 2;  // normal
		else                   minFame = 1;

		while(newParticipant == null)
		{
			newParticipant = Global.participants[UnityEngine.Random.Range(0, Global.participants.Count)];
			// Duplicates are judged by name, so two entries with the same name count as one
			// person.
			if (participantAlreadyAssigned(newParticipant) || 
				newParticipant.fame != minFame )
			{
				newParticipant = null;
			}
			
			// Excluimos al propio usuario
			if (newParticipant == Global.player1){
				newParticipant = null;
			}
		}

		participants[a_index] = newParticipant;		
	}

	// Busca en el array si el participante ya está. Si el nombre se repite se considera que es la misma persona
	private bool participantAlreadyAssigned(Participant a_participant)
	{
		for(int i = 0; i < participants.Length; i++)
		{
			if(participants[i] != null && participants[i].name == a_participant.name)
			{
				return true;
			}
		}
		return false;
	}
	
	internal void playRound(bool a_playerWin)
	{
		if (a_playerWin)
		{
			// we swap participants
			Participant aux = this.participants[currentRound-1];
			this.participants[currentRound-1] = this.participants[currentRound];
			this.participants[currentRound] = aux;
			this.currentRound++;
			// Stars come only from the last three rounds. Example: after the final win
			// currentRound is 8, so 3 - (7 - 8 + 1) = 3; at 6 it is 1, and earlier values are zero
			// or negative.
			int starsCount = 3 - (this.rounds - currentRound + 1);
			// The per-level achievement is reported only the first time a level reaches three
			// stars, and only for levels 1 to 5.
			if (DataStore.getLevelStars(level)<3 && starsCount == 3)
			{
				switch(level)
				{
				case 1:
					SocialUtil.reportFirstTournament();
					break;
				case 2:
					SocialUtil.reportSecondTournament();
					break;
				case 3:
					SocialUtil.reportThirdTournament();
					break;
				case 4:
					SocialUtil.reportFourthTournament();
					break;
				case 5:
					SocialUtil.reportFifthTournament();
					break;
				}
			}
			if (starsCount > 0)
				DataStore.setLevelStars(level, starsCount);
			
			bool fingerMaster=true;
			// Levels are numbered from 1 to Global.levels.Count; every one of them at three stars
			// earns Finger Master.
			for (int lv=1;lv<=Global.levels.Count;lv++)
			{
				if (DataStore.getLevelStars(lv)<3)
				{
					fingerMaster=false;
				}
			}
			if (fingerMaster)
				SocialUtil.reportFingerMaster();
		} else {
			playerKickedOut = true;
		}
		DataStore.setSavedTournament(this);
	}
		
	internal void setOpponentForThisRound()
	{
		// The opponent is whoever sits at currentRound, just above the user.
		Global.player2 = participants[currentRound];
		DataStore.Save();
	}

    public Participant getLastOpponent()
    {
        // After a win the beaten opponent sits at currentRound - 2. In round 1 that index is
        // negative, so null is returned.
        if (currentRound - 2 >= 0)
        {
            return participants[currentRound-2];
        } else {
            return null;
        }
    }
	
	public Participant[] getOpponentsLeft()
	{
		// Copies every slot from currentRound to the end. Example: with currentRound 3, five
		// opponents remain.
		Participant[] result = new Participant[this.participants.Length - this.currentRound];
		Array.Copy(this.participants, this.currentRound, result, 0, result.Length);
		return result;
	}
	
	public Participant getWinner()
	{
		if (playerKickedOut)
		{
			// After a loss the user never swapped, so the opponent at currentRound is the one who
			// won. Otherwise only a user in the last slot is the winner, and null means the
			// tournament is still running.
			return participants[currentRound];
		} else if (participants[participants.Length - 1].isUser) {
			return participants[participants.Length - 1];
		}
		return null;
	}
}
