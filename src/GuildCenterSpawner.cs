/*
 * Builds the guild area under this object: a guild center and three social-training slots, each
 * shown in an active or a deactivated form depending on PlayerData.Fame. Start destroys any guild
 * center ClubController already references, builds the area, then rebuilds whenever guild info
 * updates or a level-up popup closes. CreateStructures only adds what is missing and swaps a
 * deactivated piece for its active one once fame reaches the threshold.
 * ClubController.Instance.guildCenterStructure is kept pointing at whichever guild center this
 * object creates.
 */
using UnityEngine;
using System;

public class GuildCenterSpawner : MonoBehaviour 
{
	private GameObject training1;
	private GameObject training2;
	private GameObject training3;
	private GameObject deactivatedTraining1;
	private GameObject deactivatedTraining2;
	private GameObject deactivatedTraining3;
	private GuildCenterStructure guildCenter;
	
	void Start() 
	{
		// Unity's Destroy takes effect at the end of the frame, so the reference is nulled here
		// and CreateStructures treats the center as missing.
		if(ClubController.Instance.guildCenterStructure != null)
		{
			Destroy(ClubController.Instance.guildCenterStructure.gameObject);
			ClubController.Instance.guildCenterStructure = null;
		}
		
		CreateStructures();
		
		UIPopUp.OnPopUpClosed += this.OnLevelUpPopUpClosed;
		GuildData.OnPlayerGuildInfoUpdated += this.OnPlayerGuildInfoUpdated;
	}
	
	private void CreateStructures()
	{
		if(!ClubController.Instance)
			return;
		
		int currentPlayerFame = PlayerData.Fame;
		
		// Instantiated objects are named after their prefab with (Clone) appended, so this finds a
		// deactivated center already placed under this object.
		guildCenter = (transform.FindChild("GuildCenter_Deactivated(Clone)") != null) ? transform.FindChild("GuildCenter_Deactivated(Clone)").GetComponent<GuildCenterStructure>() : null;
		
		// Below the fame threshold, the deactivated center is placed only if none exists, labelled
		// with the fame it needs.
		if ( currentPlayerFame < ParametersData.LevelToGuildCenter  )
		{
			//HACK - Done to display Guild Center deactivated
			if (guildCenter == null) 
			{
				guildCenter = (GuildCenterStructure)Instantiate(AssetLoader.Load("GuildStructures/GuildCenter_Deactivated", typeof(GuildCenterStructure)));
				guildCenter.transform.parent = transform;
				guildCenter.transform.localPosition = Vector3.zero;
		        guildCenter.GetComponentInChildren<UILabel>().text = ParametersData.LevelToGuildCenter.ToString();
				ClubController.Instance.guildCenterStructure = guildCenter;
			}
		}
		else if (ClubController.Instance.guildCenterStructure == null)
		{
			guildCenter = (GuildCenterStructure)Instantiate(AssetLoader.Load("GuildStructures/GuildCenter", typeof(GuildCenterStructure)));
			guildCenter.transform.parent = transform;
			guildCenter.transform.localPosition = Vector3.zero;
			ClubController.Instance.guildCenterStructure = guildCenter;
		}
		else if(ClubController.Instance.guildCenterStructure.name == "GuildCenter_Deactivated(Clone)")
		{
			Destroy(ClubController.Instance.guildCenterStructure.gameObject);

			guildCenter = (GuildCenterStructure)Instantiate(AssetLoader.Load("GuildStructures/GuildCenter", typeof(GuildCenterStructure)));
			guildCenter.transform.parent = transform;
			guildCenter.transform.localPosition = Vector3.zero;
			ClubController.Instance.guildCenterStructure = guildCenter;
		}
		
		// Trainings are picked by Index 0, 1 and 2, one per slot.
		GameData.SocialTraining socialTraining1 = ParametersData.SocialTrainings.Find(s => s.Index == 0);
		GameData.SocialTraining socialTraining2 = ParametersData.SocialTrainings.Find(s => s.Index == 1);
		GameData.SocialTraining socialTraining3 = ParametersData.SocialTrainings.Find(s => s.Index == 2);
		
		// Once fame is reached, the active training is created once, after removing its
		// deactivated placeholder. Each instance is parented under the matching Guild_Training
		// child of this object.
		if(currentPlayerFame >= socialTraining1.RequiredFame)
		{
			if(this.training1 == null)
			{
				if(this.deactivatedTraining1 != null)
				{
					Destroy(this.deactivatedTraining1);
					this.deactivatedTraining1 = null;
				}
				
				this.training1 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training1", typeof(GameObject)));
		        this.training1.transform.parent = transform.FindChild("Guild_Training1");
				this.training1.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			// While fame is not reached, the placeholder is created once, labelled with the
			// required fame.
			if(this.deactivatedTraining1 == null)
			{
				this.deactivatedTraining1 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training1_Deactivated", typeof(GameObject)));
	            this.deactivatedTraining1.transform.parent = transform.FindChild("Guild_Training1");
				this.deactivatedTraining1.transform.localPosition = Vector3.zero;
				this.deactivatedTraining1.GetComponentInChildren<UILabel>().text = socialTraining1.RequiredFame.ToString();
			}
		}
		
		if(currentPlayerFame >= socialTraining2.RequiredFame)
		{
			if(this.training2 == null)
			{
				if(this.deactivatedTraining2 != null)
				{
					Destroy(this.deactivatedTraining2);
					this.deactivatedTraining2 = null;
				}
				
				this.training2 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training2", typeof(GameObject)));
	            this.training2.transform.parent = transform.FindChild("Guild_Training2");
				this.training2.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			if(this.deactivatedTraining2 == null)
			{
				this.deactivatedTraining2 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training2_Deactivated", typeof(GameObject)));
	            this.deactivatedTraining2.transform.parent = transform.FindChild("Guild_Training2");
				this.deactivatedTraining2.transform.localPosition = Vector3.zero;
				this.deactivatedTraining2.GetComponentInChildren<UILabel>().text = socialTraining2.RequiredFame.ToString();
			}			
		}
		
		if(currentPlayerFame >= socialTraining3.RequiredFame)
		{
			if(this.training3 == null)
			{
				if(this.deactivatedTraining3 != null)
				{
					Destroy(this.deactivatedTraining3);
					this.deactivatedTraining3 = null;
				}

				this.training3 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training3", typeof(GameObject)));
	            this.training3.transform.parent = transform.FindChild("Guild_Training3");
				this.training3.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			if(this.deactivatedTraining3 == null)
			{
				this.deactivatedTraining3 = (GameObject)Instantiate(AssetLoader.Load("GuildStructures/Guild_Training3_Deactivated", typeof(GameObject)));
	            this.deactivatedTraining3.transform.parent = transform.FindChild("Guild_Training3");
				this.deactivatedTraining3.transform.localPosition = Vector3.zero;
				this.deactivatedTraining3.GetComponentInChildren<UILabel>().text = socialTraining3.RequiredFame.ToString();
			}
		}
    }

	/// <summary>
	/// Active trainings are destroyed explicitly, and the handlers added in Start are removed so
	/// the static events don't call into a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		if(this.training1 != null)
			Destroy(this.training1);
		
		if(this.training2 != null)
			Destroy(this.training2);
		
		if(this.training3 != null)
			Destroy(this.training3);

		UIPopUp.OnPopUpClosed -= this.OnLevelUpPopUpClosed;
		GuildData.OnPlayerGuildInfoUpdated -= this.OnPlayerGuildInfoUpdated;
	}

	#region UIPopup/GuildData events
	/// <summary>
	/// Any guild info update re-runs CreateStructures, which only adds pieces that are missing or
	/// still deactivated.
	/// </summary>
	private void OnPlayerGuildInfoUpdated(GameData.GuildInfo guildInfo)
    {
		this.CreateStructures();
	}

	private void OnLevelUpPopUpClosed(UIPopUp popup)
	{
		// Reacts only to a popup whose exact type is UILevelUpPopUp, so subclasses don't pass this
		// check.
		if(popup.GetType() != typeof(UILevelUpPopUp))
			return;
		
		this.CreateStructures();
	}
	#endregion
}
