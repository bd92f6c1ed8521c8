/*
 * Reads one guild cup match from a flat object array in a fixed order: ID, the two guild names,
 * round, a played flag and, only if played, two goal counts. Result stays null for unplayed
 * matches.
 */
namespace GameData {
    public class GuildCupMatch {
        public enum MatchRound {
            LastSixteen,
            Quarterfinal,
            Semifinal,
            ThirdPlace,
            Final
        }

        public class MatchResult {
            public MatchResult(int guildAGoals, int guildBGoals) {
                GuildAGoals = guildAGoals;
                GuildBGoals = guildBGoals;
            }

            public int GuildAGoals { get; set; }
            public int GuildBGoals { get; set; }
        }


        private int id;

        public GuildCupMatch(object[] data) {
            var index = (uint) 0;

            id = (int) (uint) data[index++];

            GuildAName = (string) GameUtils.RemoveWhiteSpaces(data[index++]);
            GuildBName = (string) GameUtils.RemoveWhiteSpaces(data[index++]);

            // Maps by declaration position, so 0 is LastSixteen and 2 is Semifinal. The cast does
            // not reject values above 4.
            Round = (MatchRound) (uint) data[index++];

            // Any flag other than 1 counts as unplayed, and then no goal entries are read.
            var hasPlayed = (uint) data[index++] == 1;

            if (hasPlayed) {
                // C# evaluates arguments left to right, so the earlier goal entry goes to guild A.
                Result = new MatchResult((int) (uint) data[index++], (int) (uint) data[index++]);
            }
        }

        public string GuildAName { get; private set; }
        public string GuildBName { get; private set; }

        public MatchRound Round { get; private set; }
        public MatchResult Result { get; private set; }
    }
}
