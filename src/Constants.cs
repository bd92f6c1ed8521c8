using UnityEngine;
using System;

/// <summary>
/// Build configuration, parsed from Build_Config.txt.
/// Each non-comment line holds a field in the form NAME = VALUE.
/// </summary>
public class Constants : MonoBehaviour
{
    public enum ServerTypeName
    {
        Production 		= 0,
        Staging 		= 1,
        Local 			= 2,
    }
    
    public enum PlatformName
    {
        AppleStore 		= 0,
        ShareTimes 		= 1,
        GooglePlay 		= 2,
        PlayPhone 		= 3,
        Amazon 			= 4,
    }
    
	public TextAsset configFile;

	/// <summary> Server. </summary>
	public static string Server
	{
		get;
		private set;
	}

	/// <summary> Configuration that controls whether the tutorial is skipped or not. </summary>
	public static bool SkipTutorial
	{
        get;
        private set;
	}

	/// <summary> Key for Flurry's framework. </summary>
	public static string FlurryKey
	{
        get;
        private set;
	}

	/// <summary> Key for Adjust's framework. </summary>
	public static string AdjustKey
	{
        get;
        private set;
	}

	/// <summary> Configuration that controls whether to use Adcolony's video ads. </summary>
	public static bool UseAdcolony
	{
        get;
        private set;
	}

	/// <summary> Configuration that controls whether to use Vungle's video ads. </summary>
	public static bool UseVungle
	{
        get;
        private set;
	}

	/// <summary> Configuration that controls whether to use Apsalar's framework. </summary>
	private static bool useApsalar;

	/// <summary> Version of the application on server side. </summary>
	public static int ServerAppVersion
	{
        get;
        private set;
	}

	/// <summary> Current build number. </summary>
	public static int BuildNumber
	{
        get;
        private set;
	}

	/// <summary> Link to the store according to the platform. Might be 'string.empty'. </summary>
	public static string StoreLink
	{
        get;
        private set;
	}

	/// <summary> Email to support. </summary>
	public static string SupportEmail
	{
        get;
        private set;
	}

	/// <summary> Whether to use flurry or not from here on out. Does not post events to flurry if Flurry's framework key is 'OFF'. </summary>
	public static bool UseFlurry 
	{ 
		get 
		{ 
			// The comparison is case sensitive, so "off" counts as a key. If FLURRY_KEY never
			// appears, the key stays null and this throws.
			return (!FlurryKey.Equals("OFF"));
		}
	}

	/// <summary> Whether to use Apsalar or not from here on out. </summary>
	public static bool UseApsalar 
	{ 
		get 
		{ 
			return useApsalar;
		}
        set
        {
            useApsalar = value;
        }
	}

	/// <summary> Whether to use Adjust or not from here on out. Does not post events to Adjust if Adjust's framework key is 'OFF'. </summary>
	public static bool UseAdjust
	{ 
		get 
		{ 
			return (!AdjustKey.Equals("OFF"));
		}
	}

	private string[] configs;

	#region Awake and Initialization

	/// <summary>
	/// Parsing runs in Awake, so the static fields hold defaults until this object has woken.
	/// </summary>
	void Awake()
	{
		InitializeConfigs();

		SetFields();
	}

	/// <summary>
	/// Carriage returns are stripped before splitting, so files with Windows line endings give the
	/// same lines.
	/// </summary>
	private void InitializeConfigs()
	{
		string configData = configFile.text;
		
		//Filter
		configData = configData.Replace("\r", string.Empty);
		// Tabs are removed everywhere, including inside values.
		configData = configData.Replace("\t", string.Empty);
		configData = configData.Trim();

		//Organize Lines
		configs = configData.Split('\n');
	}

	private void SetFields()
	{
		foreach(string s in configs) 
		{
			string line = s.Trim();
			// Blank lines and lines starting with // are skipped. Every other line must be NAME =
			// VALUE, or startup throws.
			if(line.StartsWith("//") || line == string.Empty) 
				continue;
		
			string type, value;
			SplitConfigLine(line, out type, out value);
		
			// Unknown names are ignored, and a repeated name overwrites the earlier value.
			if(type.Equals("STORE_LINK")) 
			{
				// Any value other than the two known stores gives an empty link.
				switch(value)
				{
				case "APPLE_STORE":
					StoreLink = "https://itunes.apple.com/us/app/soccer10/id814572387?l=pt&ls=1&mt=8";
					break;
				case "GOOGLE_PLAY":
					StoreLink = "https://play.google.com/store/apps/details?id=com.draladex.soccer10";
					break;
				default:
					StoreLink = string.Empty;
					break;
				}
			} 
			else if(type.Equals("SERVER")) 
			{
				Server = value;
			}
			else if(type.Equals("SKIP_TUTORIAL"))
			{
				// bool.Parse accepts only true or false, in any case, and throws otherwise. The
				// int.Parse calls below throw on non-numeric text.
				SkipTutorial = bool.Parse(value);
			} 
			else if(type.Equals("FLURRY_KEY")) 
			{
				FlurryKey = value;
			}
			else if(type.Equals("ADJUST_KEY")) 
			{
				AdjustKey = value;
			} 
			else if(type.Equals("USE_APSALAR")) 
			{
				UseApsalar = bool.Parse(value);
			}
			else if(type.Equals("USE_ADCOLONY")) 
			{
				UseAdcolony = bool.Parse(value);
			} 
			else if(type.Equals("USE_VUNGLE")) 
			{
				UseVungle = bool.Parse(value);
			} 
			else if(type.Equals("SERVER_APP_VERSION"))
			{
				ServerAppVersion = int.Parse(value);
			} 
			else if(type.Equals("BUILD_NUMBER"))
			{
				BuildNumber = int.Parse(value);
			} 
			else if(type.Equals("SUPPORT_EMAIL")) 
			{
				SupportEmail = value;
			}
        }
	}
	
	private void PrintFields()
	{
		Debug.Log("---------- [Constants] Prints Begin ----------");
		Debug.Log("[Constants] SkipTutorial: " + SkipTutorial);
		Debug.Log("[Constants] FlurryKey: " + FlurryKey);
		Debug.Log("[Constants] AdjustKey: " + AdjustKey);
		Debug.Log("[Constants] UseAdColony: " + UseAdcolony);
		Debug.Log("[Constants] UseVungle: " + UseVungle);
		Debug.Log("[Constants] UseApSalar: " + UseApsalar);
		Debug.Log("[Constants] StoreLink: " + StoreLink);
		Debug.Log("[Constants] SupportEmail: " + SupportEmail);
		Debug.Log("---------- [Constants] Prints End ----------");
	}
	
	/// <summary>
	/// A value may not contain '=' because the line must split into exactly two parts. For example,
	/// "A = b=c" throws. Both sides are trimmed and must be non-empty.
	/// </summary>
	private void SplitConfigLine(string line, out string type, out string value)
	{
		string exceptionMessage = "ERROR in Build_Config.txt file in line \"" + line + "\"";
		if (!line.Contains("=")) 
			throw new Exception(exceptionMessage);
		
		string[] equation = line.Split('=');
		if (equation.Length != 2) 
			throw new Exception(exceptionMessage);

		type = equation[0].Trim();
		value = equation[1].Trim();
		if(String.IsNullOrEmpty(type) || String.IsNullOrEmpty(value))
			throw new Exception(exceptionMessage);
	}
	
	#endregion
}
