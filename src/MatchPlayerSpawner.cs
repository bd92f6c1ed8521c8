/*
 * Spawns one character model for a match scene and dresses it from avatar data. Awake replaces
 * this object's children with a fresh prefab instance, reports its ball and marks keepers. Start
 * then dresses the model through UpdateMeshes, attaches a marker that follows the rig's Root_M
 * bone, and announces a player spawn. Reload repeats that sequence with the controller's current
 * talent. The static events let other code find the ball and the player's spawner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchPlayerSpawner : MonoBehaviour {
	public enum Type { Player, Teammate, TeamKeeper, Rival, RivalKeeper, R10 }
	public enum MarkerType { None, Talent, Neutral, Player }
	public Type type;
	public MarkerType markerType;
	public bool withBall;
	public GameObject prefab;
	public string avatarId;
	public int talentChoice = 1;

	public static event Action<MatchPlayerSpawner> OnPlayerSpawned;
	public static event Action<Transform> OnBallSpawned;

	/// <summary>
	/// The counter is static, so unnamed spawners across the scene get distinct ids: Unnamed0,
	/// Unnamed1 and so on.
	/// </summary>
	static int unnamedCounter = 0;
	GameObject instantiatedPrefab;
	bool updatedMeshes;

	public Talent MarkerTalent { get; set; }
	

	void Awake() {
		if (avatarId == string.Empty) avatarId = "Unnamed" + unnamedCounter++;

		if (MatchData.GetController() != null) talentChoice = MatchData.GetController().currentTalent;

		instantiatedPrefab = UpdatePrefab();
		if (!instantiatedPrefab) return;

		if (withBall && OnBallSpawned != null) {
			// The ball is looked up at "Main/ball1" under the prefab instance's first child, and
			// the event fires only if it exists.
			Transform ball = instantiatedPrefab.transform.GetChild(0).FindChild("Main/ball1");
			if (ball != null) OnBallSpawned(ball);
		}
		
		// Set after the prefab is built but before Start runs UpdateMeshes, which checks this id
		// to apply keeper materials; it replaces any configured id.
		if (type == Type.RivalKeeper || type == Type.TeamKeeper) {
			avatarId = "keeper";
		}
	}

	public void Reload() {	
			
		talentChoice = MatchData.GetController().currentTalent;

		instantiatedPrefab = UpdatePrefab();
		if (!instantiatedPrefab) return;
		
		if (type == Type.RivalKeeper || type == Type.TeamKeeper) {
			avatarId = "keeper";
		}

		// The marker went with the old children, so Start builds it again with the meshes.
		Start();
	}

	void Start() {
		UpdateMeshes();
		
		if (markerType == MarkerType.Neutral) {
			
			GameObject marker = SolriMex.InstantiateAsChild(transform, FieldViewer3D.NeutralMarker, Vector3.zero, Quaternion.identity, FieldViewer3D.NeutralMarker.transform.localScale);			
			AddCharacterFollower(marker);
		}
		else if (markerType == MarkerType.Talent) {
			
			GameObject talentMarker = null;
			if (MarkerTalent == Talent.Attack) {
				talentMarker = FieldViewer3D.AttackMarker;
			}
			else if (MarkerTalent == Talent.Defense) {
				talentMarker = FieldViewer3D.DefenseMarker;
			}
			else if (MarkerTalent == Talent.Technique) {
				talentMarker = FieldViewer3D.TechniqueMarker;
			}
			else if (MarkerTalent == Talent.Speed) {
				talentMarker = FieldViewer3D.SpeedMarker;
			}

			GameObject marker = SolriMex.InstantiateAsChild(transform, talentMarker, Vector3.zero, Quaternion.identity, talentMarker.transform.localScale);			
			AddCharacterFollower(marker);		
		}
		else if (markerType == MarkerType.Player) {
			
			GameObject marker = SolriMex.InstantiateAsChild(transform, FieldViewer3D.PlayerMarker, Vector3.zero, Quaternion.identity, FieldViewer3D.PlayerMarker.transform.localScale);			
			AddCharacterFollower(marker);	
		}
		
		// Fires after the meshes and marker exist, so listeners see a dressed player.
		if (type == Type.Player && OnPlayerSpawned != null) OnPlayerSpawned(this);
	}

	void Update () {
		// Start already sets the flag, so this runs only if UpdateMeshes has not happened yet.
		if (!updatedMeshes) UpdateMeshes();
	}

	void AddCharacterFollower(GameObject marker) {
		
		CharacterFollower follower = marker.AddComponent<CharacterFollower>();
		follower.scaleFactor = 0f;

		//modificação realizada para pegar o root_M independente da ordem nos filhos do prefab		
		List<Transform> childList = SolriMex.FindAllChilds(instantiatedPrefab.transform, "Root_M");
		// The target is the first Root_M found anywhere under the prefab; with none, a warning is
		// logged and the target is left unset.
		if (childList.Count == 0) {
			
			Debug.LogWarning("Root_M nao encontrado");
			return;
		}

		follower.target = childList[0];
	}

	GameObject UpdatePrefab() {
		if (!prefab) {
			Debug.LogWarning("Prefab nao associado", this);
			return null;
		}

		Transform tr = transform;
		// Destroy takes effect at the end of the frame, so old children still exist briefly while
		// the new prefab is added with its own rotation and unit scale.
		for (int i = 0; i < tr.childCount; i++) Destroy(tr.GetChild(i).gameObject);
		return SolriMex.InstantiateAsChild(tr, prefab, Vector3.zero, prefab.transform.rotation, Vector3.one).gameObject;
	}

	public void UpdateMeshes() {
		updatedMeshes = true;

		PlayerData.AvatarData avatar = null;
		// With no match controller every type gets a default AvatarData. With one, the type picks
		// the source, and R10 falls back to the default.
		if (MatchData.GetController() == null) {
			avatar = new PlayerData.AvatarData();
			
		}
		else {	
		
			switch (type) {
	
				case Type.Player:	
					avatar = PlayerData.Avatar;				
					break;
				case Type.Rival:
				case Type.RivalKeeper:
					avatar = MatchData.GetController().getRivalAvatar(talentChoice, avatarId);
					break;
				case Type.Teammate:
				case Type.TeamKeeper:
					avatar = MatchData.GetController().getPlayerAvatar(talentChoice, avatarId);
					break;
				default:
					avatar = new PlayerData.AvatarData();
					break;
			}
		}
		
		CharacterBuilder builder = instantiatedPrefab.GetComponentInChildren<CharacterBuilder>();	

		if (avatarId == "keeper") {
			// Keeper mode makes the builder ignore the uniform and skin settings below, so only
			// the keeper materials set here show.
			if (builder != null) builder.Keeper = true;

			Renderer[] rends = instantiatedPrefab.GetComponentsInChildren<Renderer>();

			foreach (var rend in rends) {

				if (rend.name == "uniform") {
					switch (type) {
						case Type.TeamKeeper:
							// Slot 1 of the uniform's shared materials takes the keeper material.
							// The edited array is assigned back because changing the returned
							// array alone does not update the renderer.
							Material[] materials = rend.sharedMaterials;
							materials[1] = FieldViewer3D.PlayerGoalKeeperUniformMaterial;
							rend.sharedMaterials = materials;
							break;
						case Type.RivalKeeper:
							materials = rend.sharedMaterials;
							materials[1] = FieldViewer3D.RivalGoalKeeperUniformMaterial;
							rend.sharedMaterials = materials;
							break;
					}
				}
				else if (rend.name == "skin") {
					switch (type) {
						case Type.TeamKeeper:
							rend.material = FieldViewer3D.PlayerGoalKeeperSkinMaterial;
							break;
						case Type.RivalKeeper:
							rend.material = FieldViewer3D.RivalGoalKeeperSkinMaterial;
							break;
					}
				}		
			}
		}

		if (builder != null) {
			// Beard and hair settings apply to keepers too; the builder drops the uniform and skin
			// values when Keeper is set.
			builder.Beard = avatar.beard;
			builder.UniformPattern = avatar.uniform;
			builder.UniformColor1 = avatar.uniformColor1;
			builder.UniformColor2 = avatar.uniformColor2;
			builder.UniformColor3 = avatar.uniformColor3;
			builder.SkinColor = avatar.skinColor;
			builder.Hair = avatar.hair;
			builder.HairColor = avatar.hairColor1;
			builder.BandanaColor = avatar.hairColor2;

			if (withBall) {

				// Expects at least one child named ball1, and also one named shadow_ball when
				// there is no ball.
				SolriMex.FindAllChilds(instantiatedPrefab.transform, "ball1")[0].renderer.material = FieldViewer3D.BallMaterial;
			}
			else {
				SolriMex.FindAllChilds(instantiatedPrefab.transform, "ball1")[0].gameObject.SetActive(false);
				SolriMex.FindAllChilds(instantiatedPrefab.transform, "shadow_ball")[0].gameObject.SetActive(false);
			}
		}
	}
}
