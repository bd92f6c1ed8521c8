using System;
using UnityEngine;
using GameData;

public static class GameUtils {
	
	public static object RemoveWhiteSpaces(object str) {
		// Strips null characters before trimming; throws if str is not a string.
		return ((string)str).Replace("\0", string.Empty).Trim();
	}
	
	public static Talent GetRivalTalent(Talent talent) {
		switch(talent) {
		// Each talent is countered by its pair: Attack with Defense, Technique with Speed.
		case Talent.Attack: return Talent.Defense;
		case Talent.Defense: return Talent.Attack;
		case Talent.Technique: return Talent.Speed;
		case Talent.Speed: return Talent.Technique;
		default: return Talent.Attack;
		}
	}
	
	/// <summary>Retorna o resultado da comparação do talento do jogador pelo talento do rival. Pode ser normal (vitória e derrota) ou super (super vitória e super derrota)
	/// Para os confrontos S -> F, F -> S, T -> A e A -> T a o talento do jogador é considerado menor que o do rival sendo comparado. 
	///	Isso serve para que o jogador tenha retorno máximo ao escolher esses confrontos.
	/// </summary>
	public static MatchEventResult GetTalentComparison(GameData.MatchEvent.Option option, GameData.Booster booster = null) {
		
		int playerPoints = PlayerData.TotalTalentPoints.Points(option.Talent) + (option.SignatureMove != null ? option.SignatureMove.TalentPoints : 0) + (booster != null ? booster.TalentPointsBonus : 0);
		int rivalPoints = MatchData.RivalTalentPoints.Points(GetRivalTalent(option.Talent));

		float diff = Mathf.Abs (playerPoints - rivalPoints);
		float minimumPoints = Mathf.Min (playerPoints, rivalPoints);
		
		// Super result when the gap reaches a percentage of the lower score; e.g. 100 vs 130 at
		// 25% needs a gap of 25, so 30 qualifies.
		bool superMatch = Mathf.Abs(diff) >= minimumPoints * ParametersData.MatchSuperPercentage / 100f;

		// A tie counts as a loss.
		return playerPoints > rivalPoints ? 
				(superMatch ? MatchEventResult.SuperWin : MatchEventResult.Win) :
				(superMatch ? MatchEventResult.SuperLose : MatchEventResult.Lose);
	}

	public static string AmountToString(this GameData.Booster booster) {
		// Amounts above 99 display as "+99".
		return booster.Amount > 99 ? "+99" : booster.Amount.ToString ();
	}

	public static float GetElapsedTimeInSeconds(DateTime fromTime) {
		TimeSpan ts = GameTime.Date - fromTime;
		return (float)ts.TotalSeconds;
	}
}
