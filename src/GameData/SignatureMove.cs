/*
 * Builds a read-only description of one signature move from a server row. The constructor walks
 * the object[] with one running index. It trims the three text fields, unboxes the numeric fields
 * as uint, and turns the flag fields into booleans. It then keeps that same array as Data. Every
 * setter is private, so nothing changes after construction.
 */
using GameData;

namespace GameData
{
	// These are the signature moves as defined by the Game Design Document, this class represents each signature move available
	public class SignatureMove
	{
		// Public Read-only Properties (Data is confirmed/verified on the server, this data is only for the client visualization)
		public object[]						Data								{ get; private set; }
		
		public int							ID									{ get; private set; }
		public string						Name								{ get; private set; }
		public string						Description							{ get; private set; }
		public string						IconName							{ get; private set; }
		public Talent						Talent								{ get; private set; }
		public int							RequiredTalentPoints				{ get; private set; }
		public int							TalentPoints						{ get; private set; }
		public int							XPGoalLastEvent						{ get; private set; }
		public int							CurrencyGoalLastEvent				{ get; private set; }
		public int							CurrencyPerGoal						{ get; private set; }
		public int							MinimumGoalsTrigger					{ get; private set; }
		public int							CurrencyMinimumGoals				{ get; private set; }
		public int							CurrencyMinimumPlayerGoals			{ get; private set; }
		public bool							TriggerOnPlayerGoalArea				{ get; private set; }
		public bool							TriggerOnPlayerMidArea				{ get; private set; }
		public bool							TriggerOnNeutralArea				{ get; private set; }
		public bool							TriggerOnRivalMidArea				{ get; private set; }
		public bool							TriggerOnRivalGoalArea				{ get; private set; }
		public bool							TriggerOnOffense					{ get; private set; }
		public bool							TriggerOnDefense					{ get; private set; }
		public bool							AvailableAtGuildMatches				{ get; private set; }
		
		/// <summary>
		/// Consumes exactly 21 elements, indices 0 to 20, in the order written below, not the order
		/// the properties are declared. Extra elements are ignored, and a shorter array throws
		/// IndexOutOfRangeException. Each numeric element must be a boxed uint, because unboxing to
		/// any other type throws InvalidCastException.
		/// </summary>
		public SignatureMove(object[] data)
		{
			uint index					= 0;
			
			ID							= (int)(uint)data[index++];
			
			// The trimmed string is written back into the caller's array before the cast, so Data
			// later holds the trimmed text rather than the raw value.
			data[index] 				= GameUtils.RemoveWhiteSpaces( data[index] );
			Name						= (string)data[index++];
			
			data[index] 				= GameUtils.RemoveWhiteSpaces( data[index] );
			Description					= (string)data[index++];
			
			data[index] 				= GameUtils.RemoveWhiteSpaces( data[index] );
			IconName					= (string)data[index++];
			
			// RequiredTalentPoints comes before Talent in the row, and TalentPoints sits after the
			// two LastEvent values, so moving any of these lines shifts every later field.
			RequiredTalentPoints		= (int)(uint)data[index++];
			Talent						= (Talent)(int)(uint)data[index++];
			
			XPGoalLastEvent				= (int)(uint)data[index++];
			CurrencyGoalLastEvent		= (int)(uint)data[index++];
			TalentPoints 				= (int)(uint)data[index++];
			CurrencyPerGoal				= (int)(uint)data[index++];
			CurrencyMinimumGoals		= (int)(uint)data[index++];
			CurrencyMinimumPlayerGoals	= (int)(uint)data[index++];
			MinimumGoalsTrigger			= (int)(uint)data[index++];
			// Only a value of exactly 1 gives true; 0, 2 or any other value gives false.
			TriggerOnPlayerGoalArea		= (uint)data[index++] == 1;
			TriggerOnPlayerMidArea		= (uint)data[index++] == 1;
			TriggerOnNeutralArea		= (uint)data[index++] == 1;
			TriggerOnRivalMidArea		= (uint)data[index++] == 1;
			TriggerOnRivalGoalArea		= (uint)data[index++] == 1;
			TriggerOnOffense			= (uint)data[index++] == 1;
			TriggerOnDefense			= (uint)data[index++] == 1;
			AvailableAtGuildMatches		= (uint)data[index++] == 1;
			
			// Data is the same array that was passed in, not a copy, including the trimmed strings
			// written above.
			Data = data;
		}
	}
}
