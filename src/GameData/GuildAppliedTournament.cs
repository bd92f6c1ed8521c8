/*
 * Turns a flat object array into a guild's tournament application. The array holds the tournament
 * ID, then a player count, then one nested array per player whose first element is the name.
 * Tournament looks the stored ID up in GuildData.Tournaments on each read.
 */
using System.Collections.Generic;

namespace GameData {
    public class GuildAppliedTournament {
        private int tournamentID;

        public GuildAppliedTournament(object[] data) {
            var index = (uint) 0;

            MemberNames = new List<string>();

            // Elements arrive as boxed uint, so they must be unboxed to uint before the int
            // conversion, because unboxing straight to int throws.
            TournamentID = (int) (uint) data[index++];

            //Read applied players
            var appliedPlayersCount = (uint) data[index++];
            for (var i = 0; i < appliedPlayersCount; i++) {
                object[] playerData = (object[]) data[index++];

                string memberName = (string) GameUtils.RemoveWhiteSpaces(playerData[0]);
                MemberNames.Add(memberName);
            }
        }

        public GuildAppliedTournament(int tournamentID) {
            this.tournamentID = tournamentID;
            MemberNames = new List<string>();
        }

        public GuildTournament Tournament {
            get {
                List<GuildTournament> tournaments = GuildData.Tournaments;

                if (tournaments == null) return null;

                //Remove null tournaments if there are any
                tournaments.RemoveAll(tournament => tournament == null);

                // Gives null when no tournament has a matching ID.
                return tournaments.Find(t => t.ID == tournamentID);
            }
        }

        public int TournamentID {
            get { return tournamentID; }
            private set { tournamentID = value; }
        }

        public List<string> MemberNames { get; private set; }
    }
}
