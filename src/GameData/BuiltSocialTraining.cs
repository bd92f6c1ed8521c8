using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameData
{
	// 
	// Social Trainings are a way to receive free arena boosters, by training with up to 4 players within your guild.
	// A built social training represents one of the available trainings which you can join. When it has enough members, any of them can start the
	// training process by tapping the button, which will show a social training model instead of the regular one. The process will keep going even
	// if the player quits the game, which allows them to use the booster received when they play again.
	// 
	// This data gets fetched from the server every time we open the guild members menu, and will be displayed on the boosters shop
	// corresponding to the guild member training speed parameter.
	// 
	public class BuiltSocialTraining
	{
		private SocialTraining socialTraining;
		private Talent			boosterTalent;
		
		// Public Read-only Properties and Events
		public static event Action<BuiltSocialTraining>		OnCollected;		// Built social training successfully collected
		public int											ID					{ get; private set; }	// ID from the database.  We don't actually use this
		public Talent										BoosterTalent
		{
			get
			{
				return boosterTalent;
			}
			set
			{
				boosterTalent = value;
			}
		}
		public int											Index				{ get; private set; }	// ID referring to the social training type, from the social training list on the server parameters
		public DateTime										ProcessStartTime	{ get; private set; }	// Date when the social training process started (all members joined and hit the start button). This will be used to know when will the process end and show the collect button instead of the model
		public float										ProcessProgress
		{
			get
			{
				// With no matching training type there is no WaitTime to divide by, so progress
				// reads as 0.
				if (socialTraining == null)
					return 0;
				
				// Elapsed time since the start, measured on the game clock rather than the device
				// clock, so every member computes the same progress.
				TimeSpan timeSpan	= GameTime.Date - ProcessStartTime;
				double seconds		= timeSpan.TotalSeconds;
				
				// Clamped to 1 so a finished training reads as complete. Example: 90 s elapsed
				// with a WaitTime of 60 gives 1.5, clamped to 1.
				return Mathf.Min((float)seconds / (float)socialTraining.WaitTime, 1);
			}
		}
		public bool											Started				{ get; set; }
		public List<Member>									Members				{ get; private set; }	// Members that joined this training, we need to display their avatars (only first 4)
		public bool											HasJoined
		{
			get
			{
				// A member counts as this player when its DeviceId equals the session player ID.
				return (Members.Find(m => m.DeviceId.Equals(SessionManager.PlayerID)) != null);
			}
		}
		
		/// <summary>
		/// Fields are read in a fixed order that must match the server packing: ID, talent, index,
		/// six date parts, started flag, member count, then one nested array per member.
		/// </summary>
		public BuiltSocialTraining(object[] data)
		{
			uint index 		= 0;
			
			ID 				= (int)(uint)data[index++];
			BoosterTalent	= (Talent)(int)(uint)data[index++];
			Index 			= (int)(uint)data[index++];
			// The six values are year, month, day, hour, minute and second, in that order,
			// following the DateTime constructor.
			ProcessStartTime= new DateTime((int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++], (int)(uint)data[index++]);
			Started			= (uint)data[index++] == 1;
			
			Members = new List<Member>();
			// Exactly numMembers nested arrays must follow. A count of zero gives an empty list.
			int numMembers = (int)(uint)data[index++];
			for (int i=0;i < numMembers; ++i)
			{
				object[] memberdata = (object[])data[index++];
				Members.Add( new Member(memberdata) );
			}

            // The parameter list may not be loaded yet. In that case the training type is left
            // null and progress reads as 0.
            if (ParametersData.SocialTrainings != null)
                socialTraining = ParametersData.SocialTrainings.Find(s => s.Index == Index);
            else
                socialTraining = null;
		}

        public BuiltSocialTraining( int index, DateTime processStartTime, List<Member> members )
        {
            Index = index;
            ProcessStartTime = processStartTime;
            Members = members;
            // Unlike the packed constructor, this one does not check whether the parameter list is
            // loaded.
            socialTraining = ParametersData.SocialTrainings.Find(s => s.Index == Index);
        }

		public SocialTraining getSocialTraining()
		{
			return socialTraining;
		}

        // This player joins to the training, and its added to the members
		public void Join(SocialTraining socialTraining)
		{
            // Joining also rebinds the training type, so progress can be computed after a join.
            this.socialTraining = socialTraining;
			Member member = new Member(SessionManager.PlayerID);
			Members.Add(member);
		}
		
		// When the training starts, each device should be able to know how much time has passed since the training process started,
		// so we store the current date as the process start time
		public void Start()
		{
			// Guarding here keeps a second tap from moving the start time forward.
			if (Started)
				return;
			
			Started = true;
			ProcessStartTime = GameTime.Date;

			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("GuildName", GuildData.PlayerGuildInfo.Name);
			if (socialTraining != null) parameters.Add("SocialTrainingID", socialTraining.ID);
			AnalyticsManager.SocialTrainingStarted(parameters);
		}
		
		public void Collected()
		{
			// Collecting resets this slot to an unstarted, empty training before listeners are
			// told.
			socialTraining	= null;
			Started			= false;
			Members.Clear();

            if (OnCollected != null) OnCollected(this);
		}
		
		// 
		// Data for each player joined on this training
		// Each member info comes from the PLAYER table, and its required by
		// Avatar visual widgets to generate the SegmonContainer for it
		// 
		// Note: Please keep a 1:1 correspondence between this and the same class on the server DATAMODEL!
		//
		public class Member
		{
			// Public Read-only Properties
			public string DeviceId		{ get; private set; }
			
			// Avatar Data
			public int Hair				{ get; private set; }
			public bool Beard			{ get; private set; }
			public int Uniform			{ get; private set; }
			public Color HairColor1		{ get; private set; }
			public Color HairColor2		{ get; private set; }
			public Color UniformColor1	{ get; private set; }
			public Color UniformColor2	{ get; private set; }
			public Color UniformColor3	{ get; private set; }
			public Color SkinColor		{ get; private set; }
		
			// Construction
			public Member(object[] data)
			{
				uint index 				= 0;
				// Each packed member array must keep this order: device ID, hair, beard flag,
				// uniform, then six hex colour strings.
				DeviceId				= (string)GameUtils.RemoveWhiteSpaces(data[index++]);
				Hair					= (int)(uint)data[index++];
				Beard					= (uint)data[index++] == 1;
				Uniform					= (int)(uint)data[index++];
				string hairColor1		= (string)data[index++];
				string hairColor2		= (string)data[index++];
				string uniformColor1	= (string)data[index++];
				string uniformColor2	= (string)data[index++];
				string uniformColor3	= (string)data[index++];
				string skinColor		= (string)data[index++];
				
				HairColor1				= SolriMex.HexToColor( hairColor1 );
				HairColor2				= SolriMex.HexToColor( hairColor2 );
				UniformColor1			= SolriMex.HexToColor( uniformColor1 );
				UniformColor2			= SolriMex.HexToColor( uniformColor2 );
				UniformColor3			= SolriMex.HexToColor( uniformColor3 );
				SkinColor				= SolriMex.HexToColor( skinColor );
			}

            /// <summary>
            /// Builds a local member for this player with default looks, since no avatar data is
            /// available when joining.
            /// </summary>
            public Member(string deviceId)
            {
                DeviceId = deviceId;
                Hair = 0;
                Beard = false;
                Uniform = 0;
                HairColor1 = Color.black;
                HairColor2 = Color.black;
                UniformColor1 = Color.white;
                UniformColor2 = Color.black;
                UniformColor3 = Color.white;
                SkinColor = Color.white;
            }
			
			// Avatar Data is required to display the avatar visual widget
			public PlayerData.AvatarData ToAvatarData()
			{
				PlayerData.AvatarData avatar = new PlayerData.AvatarData();
				avatar.hair	= Hair;
				avatar.hairColor1 = HairColor1;
				avatar.hairColor2 = HairColor2;
				avatar.beard = Beard;
				// The uniform pattern and colours come from the player's own guild, not from the
				// member's packed uniform fields.
				avatar.uniform = GuildData.PlayerGuildInfo.ColorPattern;
				avatar.uniformColor1 = GuildData.PlayerGuildInfo.Color1;
				avatar.uniformColor2 = GuildData.PlayerGuildInfo.Color2;
				avatar.uniformColor3 = GuildData.PlayerGuildInfo.Color3;
				avatar.skinColor = SkinColor;
				
				return avatar;
			}
		}
	}
}
