/*
 * Builds a friend list from a server reply. The outer constructor skips the reply header, reads a
 * friend count, then reads one nested array per friend and turns each into a FriendInfo by
 * position. The list can then be edited locally through AddFriend and RemoveFriend, while Data
 * keeps the reply array as received.
 */
using System.Collections.Generic;

namespace GameData
{
    public class Friends
    {
        public class FriendInfo
        {
            #region constructors

            /// <summary>
            /// Fields are read by position: ID, name and Facebook first, then victories and fame.
            /// The last two arrive boxed as uint and are unboxed as uint before the cast to int.
            /// </summary>
            public FriendInfo(object[] data)
            {
                uint index = 0;

                FriendID = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
                FriendName = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
                FriendFacebook = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
                Victories = (int)(uint)data[index++];
                Fame = (int)(uint)data[index++];
            }

            /// <summary>
            /// A locally added friend has only one known string, so it serves as both ID and name,
            /// and the stats start at zero.
            /// </summary>
            public FriendInfo(string str)
            {
                FriendID = str;
                FriendName = str;
                FriendFacebook = string.Empty;
                Victories = 0;
                Fame = 0;
            }

            #endregion

            #region properties

            public string FriendID { get; set; }
            public string FriendName { get; set; }
            public string FriendFacebook { get; set; }

            public int Victories { get; set; }

            public int Fame { get; set; }

            #endregion
        }

        #region constructor

        public Friends(object[] data)
        {
            // Entries before Server.HeaderSize belong to the reply header. With a header size of
            // 2, data[2] holds the count and data[3] onward hold the friend arrays.
            uint index = Server.HeaderSize;

            FriendPlayersInfo = new List<FriendInfo>();

            uint numFriends = (uint)data[index++];
            for (int i = 0; i < numFriends; ++i)
            {
                object[] friendRoster = (object[])data[index++];
                FriendPlayersInfo.Add(new FriendInfo(friendRoster));
            }

            Data = data;
        }

        #endregion

        #region properties

        public object[] Data { get; private set; }
        public List<FriendInfo> FriendPlayersInfo { get; private set; }
        #endregion

        #region public methods
        /// will add a friend to our friend list
        public void AddFriend(string newFriend)
        {
            FriendPlayersInfo.Add(new FriendInfo(newFriend));
        }

        /// will try to find a friend and remove it
        public bool RemoveFriend(string friend2Remove)
        {
            bool success = false;
            // Only the first entry whose FriendName matches is removed, and false means no name
            // matched. The comparison uses the name, not FriendID.
            for (int indx = 0; indx < this.FriendPlayersInfo.Count; ++indx)
            {
                if (FriendPlayersInfo[indx].FriendName == friend2Remove)
                {
                    FriendPlayersInfo.Remove(FriendPlayersInfo[indx]);
                    success = true;
                    break;
                }
            }

            return success;
        }
        #endregion
    }
}
