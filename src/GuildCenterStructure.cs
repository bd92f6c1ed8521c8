using UnityEngine;

/// <summary>
/// Registers itself with ClubController when created and hides its feedback icon once it starts.
/// </summary>
public class GuildCenterStructure : MonoBehaviour
{
	public GameObject feedbackIcon;
	
	void Awake()
	{
		if(!ClubController.Instance)
			return;
		ClubController.Instance.guildCenterStructure = this;
	}

	// Use this for initialization
	void Start ()
	{
		if(!ClubController.Instance)
			return;

		if(feedbackIcon != null)
			feedbackIcon.SetActive(false);
	}
}
