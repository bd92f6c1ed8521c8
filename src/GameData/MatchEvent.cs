/*
 * Holds one match event: where on the pitch it happens and the two options, A and B, that the
 * player picks between, each with its talent, text and result animations. The array constructor
 * reads a fixed 24-slot layout by position and cleans each string slot in place, so Data
 * afterwards holds the cleaned strings. The second constructor builds an event directly from
 * values and leaves Data null and the four trailing flags false. Controllers read EventArea and
 * the options to resolve a choice, and set each option's SignatureMove and Booster during play.
 */
using UnityEngine;


namespace GameData
{
    public class MatchEvent
    {
        #region inner classes

        /// <summary>
        /// One selectable side of an event. The talent it tests is set at construction, while
        /// SignatureMove and Booster change during a match.
        /// </summary>
        public class Option
        {
            #region constructor

            public Option(Talent talent, string description, string animationName, string winAnimationName, string superWinAnimationName, string loseAnimationName, string superLoseAnimationName)
            {
                Talent = talent;
                Description = description;
                AnimationName = animationName;
                WinAnimationName = winAnimationName;
                SuperWinAnimationName = superWinAnimationName;
                LoseAnimationName = loseAnimationName;
                SuperLoseAnimationName = superLoseAnimationName;
            }

            #endregion

            #region properties

            public Talent Talent { get; private set; }
            public string Description { get; private set; }
            public string AnimationName { get; private set; }
            public string WinAnimationName { get; private set; }
            public string SuperWinAnimationName { get; private set; }
            public string LoseAnimationName { get; private set; }
            public string SuperLoseAnimationName { get; private set; }

            // user assigned signature move and booster to this event option
            public SignatureMove SignatureMove { get; set; }
            public Booster Booster { get; set; }

            #endregion
        }

        #endregion

        #region constructor

        /// <summary>
        /// Slot layout: 0 ID, 1 description, 2 area, 3-4 the two talents, 5-6 option texts, 7-8
        /// goal flags, 9 event animation, 10-11 the two option animations. Slots 12-15 hold option
        /// A's super win, win, lose and super lose animations, 16-19 the same for option B, and
        /// 20-23 the corner kick, foul, ignore signature move and offensive flags.
        /// </summary>
        public MatchEvent(object[] data)
        {
            uint index = 0;

            // Numbers come boxed as uint, so they are unboxed as uint before the cast to int or to
            // an enum. Unboxing a boxed uint straight to int throws InvalidCastException.
            ID = (int)(uint)data[index++];

            // The cleaned value is written back into data before the cast, which is why Data ends
            // up holding cleaned strings.
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            Description = (string)data[index++];

            EventArea = (MatchEventArea)(int)(uint)data[index++];

            Talent talentA = (Talent)(int)(uint)data[index++];
            Talent talentB = (Talent)(int)(uint)data[index++];

            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string optionADescription = (string)data[index++];

            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string optionBDescription = (string)data[index++];

            // Only a stored 1 counts as true; 0 or any other value gives false.
            PlayerGoalTalentA = (uint)data[index++] == 1;
            PlayerGoalTalentB = (uint)data[index++] == 1;

            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            AnimationName = (string)data[index++];

            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent0AnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent1AnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent0SuperWinAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent0WinAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent0LoseAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent0SuperLoseAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent1SuperWinAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent1WinAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent1LoseAnimationName = (string)data[index++];
            data[index] = GameUtils.RemoveWhiteSpaces(data[index]);
            string talent1SuperLoseAnimationName = (string)data[index++];

            CornerKick = (uint)data[index++] == 1;
            Foul = (uint)data[index++] == 1;
            IgnoreSignatureMove = (uint)data[index++] == 1;
            Offensive = (uint)data[index++] == 1;

            // The data orders super win before win, while Option takes win before super win, so
            // the names are reordered here to match.
            OptionA = new Option( talentA, optionADescription, talent0AnimationName,
                                 talent0WinAnimationName, talent0SuperWinAnimationName,
                                 talent0LoseAnimationName, talent0SuperLoseAnimationName);
            OptionB = new Option( talentB, optionBDescription, talent1AnimationName,
                                 talent1WinAnimationName, talent1SuperWinAnimationName,
                                 talent1LoseAnimationName, talent1SuperLoseAnimationName);

            Data = data;
        }

        /// <summary>
        /// All animation names default to empty strings and both goal flags to false, so an event
        /// can be built from just its ID, text, area, talents and option texts.
        /// </summary>
        public MatchEvent(int ID, string description, MatchEventArea area,
                          Talent talentA, Talent talentB, string talentADescription, string talentBDescription,
                          bool playerGoalTalentA = false, bool playerGoalTalentB = false, string animationName = "",
                          string talentAAnimationName = "", string talentBAnimationName = "", 
                          string talentASuperWinAnimationName = "", string talentAWinAnimationName = "",
                          string talentALoseAnimationName = "", string talentASuperLoseAnimationName = "", 
                          string talentBSuperWinAnimationName = "", string talentBWinAnimationName = "", 
                          string talentBLoseAnimationName = "", string talentBSuperLoseAnimationName = "")
        {
            // this. is needed because the parameter named ID hides the property.
            this.ID = ID;
            Description = description;
            EventArea = area;
            PlayerGoalTalentA = playerGoalTalentA;
            PlayerGoalTalentB = playerGoalTalentB;
            AnimationName = animationName;

            OptionA = new Option(talentA, talentADescription, talentAAnimationName, talentAWinAnimationName, talentASuperWinAnimationName, talentALoseAnimationName, talentASuperLoseAnimationName);
            OptionB = new Option(talentB, talentBDescription, talentBAnimationName, talentBWinAnimationName, talentBSuperWinAnimationName, talentBLoseAnimationName, talentBSuperLoseAnimationName);
        }

        #endregion

        #region properties

        public object[] Data { get; private set; }
        public int ID { get; private set; }
        public string Description { get; private set; }
        public MatchEventArea EventArea { get; private set; }
        public bool PlayerGoalTalentA { get; private set; }
        public bool PlayerGoalTalentB { get; private set; }
        /// <summary>
        /// Never assigned, so it keeps its default of 0.
        /// </summary>
        public int GoalEvent { get; private set; }
        public string AnimationName { get; private set; }

        public bool CornerKick { get; private set; }
        public bool Foul { get; private set; }
        public bool IgnoreSignatureMove { get; private set; }
        public bool Offensive { get; private set; }

        public Option OptionA { get; private set; }
        public Option OptionB { get; private set; }

        #endregion
    }    
}
