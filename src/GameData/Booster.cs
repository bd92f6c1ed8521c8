using UnityEngine;

namespace GameData
{
	/// <summary>
	/// Represents a character booster.
	/// </summary>
	public class Booster
	{
		public Booster (Talent talent, BoosterType type)
		{
			this.Talent = talent;
			this.Type = type;
		}

		public object[] Data
		{
			get  
			{
				return new object[]
				{
					(int) this.Talent,
					(int) Type,
					Amount
				};
			}
		}

		/// <summary>
		/// <para>The talent to which the booster refers.</para>
		/// </summary>
		public Talent Talent { get; private set; }

		public BoosterType Type { get; private set; }

		/// <summary>
		/// Gets the amount. The amount is the quantity of the booster the user owns.
		/// </summary>
		public int Amount { get; private set; }

		/// <summary>
		/// Gets the talent points bonus each booster provides when using @Player.
		/// </summary>
		public int TalentPointsBonus
		{
			// The bonus is looked up by the grade's enum value, so BoosterType order must match
			// the BoosterGradeValues table.
			get { return ParametersData.BoosterGradeValues[(int)this.Type]; }
		}

		public void Increase(int amountInc, bool updateCounters = true)
		{
			this.Amount += amountInc;
			PlayerData.BoosterAmountIncreased(this, amountInc, updateCounters);
		}

		/// <summary>
		/// Asking to remove more than is owned logs an error and leaves the amount untouched.
		/// </summary>
		public void Decrease(int amountDec, bool updateCounters = true)
		{
			if (amountDec > this.Amount) 
			{
				Debug.LogError ("Booster error.");
				return;
			}

			this.Amount -= amountDec;
			PlayerData.BoosterAmountDecreased(this, amountDec, updateCounters);
		}

		public string QualitiesToString()
		{
			string result = string.Empty;
			switch (this.Talent)
			{
				case (Talent.Attack):			result += "POWER"; break;
				case (Talent.Defense):			result += "ENDURANCE"; break;
				case (Talent.Technique):		result += "TECHNIQUE"; break;
				case (Talent.Speed):			result += "SPEED"; break;
			}
			// Talents outside the four listed give only a leading space before the grade.
			result += " " + this.Type.ToString();
			return result;
		}
	}
}
