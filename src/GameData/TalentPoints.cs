/*
 * Keeps a player's points in Attack, Defense, Technique and Speed in a dictionary. Every
 * constructor fills it with exactly those four keys, so the named properties, Points, Increase and
 * Decrease always find an entry. A Talent outside those four keys throws KeyNotFoundException.
 * Data packs the values back into a four-element array, in the same order the constructors read
 * them. MaxTalent picks the talent holding the most points.
 */
using System.Collections.Generic;
using GameData;

namespace GameData
{
	// Data class that represents a group of talent points for each talent
	// It contains the amount of points available in each talent and some useful functions
	public class TalentPoints
	{
		public static int				MaxTalentPoints		= 25;
		
		private Dictionary<Talent, int>	points;

		// Public Read-only Properties
		public object[]					Data
		{
			get
			{
				// A new array is built on each read, holding boxed int values. It can therefore be
				// fed back to the object[] constructor, which unboxes int, but not to the
				// ref-index constructor, which unboxes uint.
				object[] data	= new object[4];
				data[0]			= Attack;
				data[1]			= Defense;
				data[2]			= Technique;
				data[3]			= Speed;
				
				return data;
			}
		}
		
		public int Attack
		{
			get
			{
				return points[Talent.Attack];
			}
			set
			{
				points[Talent.Attack] = value;
			}
		}
		
		public int Defense
		{
			get
			{
				return points[Talent.Defense];
			}
			set
			{
				points[Talent.Defense] = value;
			}
		}
		
		public int Technique
		{
			get
			{
				return points[Talent.Technique];
			}
			set
			{
				points[Talent.Technique] = value;
			}
		}
		
		public int Speed
		{
			get
			{
				return points[Talent.Speed];
			}
			set
			{
				points[Talent.Speed] = value;
			}
		}
		
		// Returns the max talent based on the amount of talent points distributed on each attribute
		public Talent MaxTalent
		{
			get
			{
				// The comparison is strict, so on a tie the first talent enumerated wins.
				// maxPoints starts at -1, so an all-zero set still yields a talent. If every value
				// is -1 or lower, Attack is returned.
				Talent maxTalent = Talent.Attack;
				int maxPoints = -1;
				
				foreach (KeyValuePair<Talent, int> points in this.points)
				{
					if (points.Value > maxPoints)
					{
						maxTalent = points.Key;
						maxPoints = points.Value;
					}
				}
				
				return maxTalent;
			}
		}
		
		// Constructors
		public TalentPoints(int attack, int defense, int technique, int speed)
		{
			points = new Dictionary<Talent, int>();
			points.Add(Talent.Attack, attack);
			points.Add(Talent.Defense, defense);
			points.Add(Talent.Technique, technique);
			points.Add(Talent.Speed, speed);
		}
		
		public TalentPoints(object[] data)
		{
			points = new Dictionary<Talent, int>();
			points.Add(Talent.Attack,	(int)data[0] );
			points.Add(Talent.Defense, (int)data[1]);
			points.Add(Talent.Technique, (int)data[2]);
			points.Add(Talent.Speed, (int)data[3]);
		}
		
		/// <summary>
		/// Reads four boxed uint values starting at startIndex and leaves startIndex just past
		/// them, so the caller can keep parsing the same row. For example, startIndex 5 reads
		/// elements 5 to 8 and comes back as 9.
		/// </summary>
		public TalentPoints(object[] data, ref uint startIndex)
		{
			points = new Dictionary<Talent, int>();
			points.Add(Talent.Attack,	(int)(uint)data[startIndex++]);
			points.Add(Talent.Defense,	(int)(uint)data[startIndex++]);
			points.Add(Talent.Technique,(int)(uint)data[startIndex++]);
			points.Add(Talent.Speed,	(int)(uint)data[startIndex++]);
		}
		
		// Public Methods
		public int Points(Talent talent)
		{
			return points[talent];
		}
		
		/// <summary>
		/// Nothing here clamps the result, so values can drop below zero or pass MaxTalentPoints.
		/// </summary>
		public void Increase(int attack, int defense, int technique, int speed)
		{
			points[Talent.Attack] += attack;
			points[Talent.Defense] += defense;
			points[Talent.Technique] += technique;
			points[Talent.Speed] += speed;
		}
		
		public void Decrease(int attack, int defense, int technique, int speed)
		{
			points[Talent.Attack] -= attack;
			points[Talent.Defense] -= defense;
			points[Talent.Technique] -= technique;
			points[Talent.Speed] -= speed;
		}
		
		public void Increase(Talent talent)
		{
			points[talent]++;
		}
		
		public void Decrease(Talent talent)
		{
			points[talent]--;
		}
		
		/// <summary>
		/// Returns a new instance with per-talent sums; for example, (1,2,3,4) + (10,0,0,1) gives
		/// (11,2,3,5). Neither operand is changed.
		/// </summary>
		public static TalentPoints operator +(TalentPoints a, TalentPoints b)
		{
			return new TalentPoints(a.Attack + b.Attack, a.Defense + b.Defense, a.Technique + b.Technique, a.Speed + b.Speed);
		}
	}
}
