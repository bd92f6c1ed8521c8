/*
 * Base for crest displays: it keeps a pattern index and three colours. The colour setters pass
 * each colour to SetColor with index 0, 1 or 2, and subclasses override SetColor and CrestPattern
 * to draw the result. SetWithGuildInfo and SetWithAvatarInfo assign through the properties so
 * those overrides run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShieldBuilder : MonoBehaviour
{
	protected static List<string> crestPatternNames;
	
	protected int crestPattern = 0;
	
	protected Color crestColor1;
	protected Color crestColor2;
	protected Color crestColor3;
	
	public virtual int CrestPattern
	{
		get
		{
			return crestPattern;
		}
		set
		{
			crestPattern = value;
		}
	}
	
	public virtual Color CrestColor1
	{
		get
		{
			return crestColor1;
		}
		set
		{
			crestColor1 = value;
			SetColor(crestColor1, 0);
		}
	}
	
	public virtual Color CrestColor2
	{
		get
		{
			return crestColor2;
		}
		set
		{
			crestColor2 = value;
			SetColor(crestColor2, 1);
		}
	}
	
	public virtual Color CrestColor3
	{
		get
		{
			return crestColor3;
		}
		set
		{
			crestColor3 = value;
			SetColor(crestColor3, 2);	
		}
	}

	protected virtual void Awake()
	{
		if (crestPatternNames == null)
		{
			crestPatternNames = new List<string>();
			string name = "CrestPatterns/custom_crest_";
			// Builds CrestPatterns/custom_crest_1 to _21, so pattern index 0 maps to
			// custom_crest_1 and valid indices are 0 to 20.
			for (int i = 1; i <= 21; i++)
			{
				crestPatternNames.Add(name + i);	
			}
		}
	}
	
	public void SetWithGuildInfo(GameData.GuildInfo guildInfo)
	{
		CrestPattern = guildInfo.ShieldShape;
		CrestColor1 = guildInfo.Color1;
		CrestColor2 = guildInfo.Color2;
		CrestColor3 = guildInfo.Color3;
	}

	public void SetWithAvatarInfo(PlayerData.AvatarData avatar)
	{
		CrestPattern = avatar.shieldShape;
		CrestColor1 = avatar.uniformColor1;
		CrestColor2 = avatar.uniformColor2;
		CrestColor3 = avatar.uniformColor3;
	}
	
	/// <summary>
	/// Does nothing here, so the base class only stores colours.
	/// </summary>
	protected virtual void SetColor(Color color, int index)
	{
		
	}
}
