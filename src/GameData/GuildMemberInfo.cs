/*
 * Holds one guild member's profile, stats and avatar, either as placeholder values or parsed from
 * a positional payload.
 */
using UnityEngine;

namespace GameData
{
	public class GuildMemberInfo
	{
		/// <summary>
		/// Builds a placeholder member with fixed name, zero stats and default avatar colours; ID
		/// is left null.
		/// </summary>
		public GuildMemberInfo()
		{
			Name = "John Doe";
			FacebookLink = string.Empty;
			Fame = 0;
			Goals = 0;
			Attack = 0;
			Defense = 0;
			Technique = 0;
			Speed = 0;
			AvatarData = new PlayerData.AvatarData();
			AvatarData.hair = 0;
			AvatarData.beard = false;
			AvatarData.uniform = 0;
			AvatarData.hairColor1 = Color.black;
			AvatarData.hairColor2 = Color.black;
			AvatarData.uniformColor1 = Color.black;
			AvatarData.uniformColor2 = Color.white;
			AvatarData.uniformColor3 = Color.black;
			AvatarData.skinColor = Color.white;
		}

		/// <summary>
		/// Reads eighteen slots: three trimmed strings, six uint stats, then hair, a beard flag
		/// where 1 means true, and uniform, then six colour strings converted without trimming.
		/// GuildInfo.CreateWithStartData passes one nested record per member here.
		/// </summary>
		public GuildMemberInfo(object[] data)
		{
			int index = 0;

			Name = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			ID = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			FacebookLink = (string)GameUtils.RemoveWhiteSpaces(data[index++]);
			Fame = (int)(uint)data[index++];
			Goals = (int)(uint)data[index++];
			Attack = (int)(uint)data[index++];
			Defense = (int)(uint)data[index++];
			Technique = (int)(uint)data[index++];
			Speed = (int)(uint)data[index++];

			AvatarData = new PlayerData.AvatarData();
			AvatarData.hair = (int)(uint)data[index++];
			AvatarData.beard = (uint)data[index++] == 1;
			AvatarData.uniform = (int)(uint)data[index++];
			AvatarData.hairColor1 = SolriMex.HexToColor((string)data[index++]);
			AvatarData.hairColor2 = SolriMex.HexToColor((string)data[index++]);
			AvatarData.uniformColor1 = SolriMex.HexToColor((string)data[index++]);
			AvatarData.uniformColor2 = SolriMex.HexToColor((string)data[index++]);
			AvatarData.uniformColor3 = SolriMex.HexToColor((string)data[index++]);
			AvatarData.skinColor = SolriMex.HexToColor((string)data[index++]);
		}

		public string Name { get; set; }
		public string ID { get; set; }
		public string FacebookLink { get; set; }
		public int Fame { get; set; }
		public int Goals { get; set; }
		public int Attack { get; set; }
		public int Defense { get; set; }
		public int Technique { get; set; }
		public int Speed { get; set; }
		public PlayerData.AvatarData AvatarData { get; set; }
	}
}
