/*
 * Instantiates every prefab assigned in the inspector when this component wakes, and places each
 * copy beside this object under its parent. Each copy keeps the prefab's own local position, scale
 * and rotation.
 */
using UnityEngine;

public class ClubGUICreator : MonoBehaviour 
{
    public GameObject[] gameObjectPrefabsToInstantiate;
    private string[] prefabsToInstantiate = new string[] 
	{
		"Prefabs/_GUI/Club/BuildStructPopUp",
		"Prefabs/_GUI/Club/Club",
		"Prefabs/_GUI/Club/GuildPopUp/CreateEditGuildPopUp",
		"Prefabs/_GUI/Club/GuildPopUp/EnterGuildPopUp",
		"Prefabs/_GUI/Club/GuildPopUp",
		"Prefabs/_GUI/Club/LevelUpPopUp",
		"Prefabs/_GUI/Club/MarketingCenterPopUp",
		"Prefabs/_GUI/Club/MatchPopUp",
		"Prefabs/_GUI/Club/NoGuildPopUp",
		"Prefabs/_GUI/Club/PlayerStatsPopUp",
		"Prefabs/_GUI/Club/R10SpeedUpPopUp",
		"Prefabs/_GUI/Club/SingleProcessStatusPopUp",
		"Prefabs/_GUI/Club/SocialTrainingPopUp",
		"Prefabs/_GUI/Club/Store",
		"Prefabs/_GUI/Club/StructPopUp",
		"Prefabs/_GUI/Club/TournamentResultsPopUp",
		"Prefabs/_GUI/Club/UIUpSellPopUp",
        "Prefabs/_GUI/Club/UIUnlockSlotPopup",
		"Prefabs/_GUI/Club/TournamentCancel",
		"Prefabs/_GUI/Club/ClubManager"
	};

    void Awake()
    {
        // Runs once per entry, in array order; an empty array spawns nothing.
        for (int i = 0; i < gameObjectPrefabsToInstantiate.Length; i++)
        {
            GameObject newObject = (GameObject)Instantiate(gameObjectPrefabsToInstantiate[i]);
            Vector3 originalPosition = newObject.transform.localPosition;
            Vector3 originalScale = newObject.transform.localScale;
            Quaternion originalRotation = newObject.transform.localRotation;
            // Assigning transform.parent keeps the world pose, which rewrites the local values.
            // The saved local values are written back so each copy sits relative to the new parent
            // exactly as the prefab defined it.
            newObject.transform.parent = transform.parent;
            newObject.transform.localPosition = originalPosition;
            newObject.transform.localScale = originalScale;
            newObject.transform.localRotation = originalRotation;
        }
    } 
}
