/*
 * Serializable data for a tutorial guild member: name, photo, level, goals, four talent values,
 * and three booster slots that each pair a talent with a type.
 */
using System;
using UnityEngine;
using GameData;

[Serializable]
public class TutorialGuildMemberTalents
{
	public int attack;
	public int defense;
	public int technique;
	public int speed;
}

[Serializable]
public class TutorialGuildMemberBoosters
{
	/// <summary>
	/// Every slot field starts at -1 unless serialized data sets another value.
	/// </summary>
	public int booster1Talent = -1;
	public int booster1Type = -1;
	
	public int booster2Talent = -1;
	public int booster2Type = -1;
	
	public int booster3Talent = -1;
	public int booster3Type = -1;
}

[Serializable]
public class TutorialGuildMember
{
	public string name;
	public Texture photo;
	public int level;
	public int goals;
	public TutorialGuildMemberTalents talents;
	public TutorialGuildMemberBoosters boosters;
}
