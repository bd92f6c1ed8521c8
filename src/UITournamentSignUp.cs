/*
 * Lists the guild tournaments that are still open for sign-up, one slot each, side by side. Open
 * shows a loader, hides the slots and, unless sign-ups are pending, subscribes to
 * OnTournamentsUpdated and refreshes with a date 30 days back. The handler unsubscribes itself and
 * rebuilds the slots. Slots bracket a sign-up with StartWaitingTournamentChanges and
 * StopWaitingTournamentChanges; when the last pending one ends, the list is rebuilt from
 * GuildData.Tournaments. A slot whose countdown runs out removes itself through
 * SignUpTimeFinished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UITournamentSignUp : UITab
{
	public GameObject maskBg;
	public GameObject tournamentSignUpSlotPrefab;
	public Transform tournamentListParent;
	public GameObject noTournamentLabel;
	public GameObject loadingParent;
	public Transform loadingIcon;

	private List<UITournamentSignUpSlot> slots;
	private Vector3 loadingRotation;
	/// <summary>
	/// Counts sign-up requests still pending. While it is above zero, Open does not request a
	/// refresh.
	/// </summary>
	private int waitingTournamentsChangesCount;
	
	private List<GameData.GuildTournament> tournamentsToSigIn = new List<GameData.GuildTournament>();

	private void Awake()
	{
		slots = new List<UITournamentSignUpSlot>();
	}

	private void Update()
	{
		if(!loadingParent.activeSelf) return;
		loadingRotation -= Quaternion.Euler(0, 0, Time.deltaTime * 180).eulerAngles;
		loadingIcon.localEulerAngles = loadingRotation;
	}

	public override void Open ()
	{
		base.Open();
		
		maskBg.SetActive(true);
		
		noTournamentLabel.SetActive(false);

		loadingParent.SetActive(true);
		
		for(int i = 0; i < slots.Count; i++)
		{
			if(slots[i].gameObject)
			{
				slots[i].gameObject.SetActive(false);
			}
		}
		
		if(waitingTournamentsChangesCount == 0)
		{
			GuildData.OnTournamentsUpdated += OnTournamentsUpdated;
			GuildData.RefreshTournaments(GameTime.Date.AddDays(-30));
		}
	}
	
	public void SignUpTimeFinished(UITournamentSignUpSlot slot)
	{
		// The remaining slots close the gap; removing slot 1 of 3 moves the old slot 2 from x =
		// 1600 to 800.
		Destroy(slot.gameObject);
		slots.Remove(slot);
		for(int i = 0; i < slots.Count; i++)
		{
			RepositionSlot(slots[i], i);
		}
	}

	public void StartWaitingTournamentChanges()
	{
		waitingTournamentsChangesCount++;

		noTournamentLabel.SetActive(false);
		
		loadingParent.SetActive(true);
		
		for(int i = 0; i < slots.Count; i++)
		{
			if(slots[i].gameObject)
			{
				slots[i].gameObject.SetActive(false);
			}
		}

	}
	
	public void StopWaitingTournamentChanges()
	{
		// Never goes below zero, so an extra Stop still rebuilds the list.
		if(waitingTournamentsChangesCount > 0) waitingTournamentsChangesCount--;
		
		if(waitingTournamentsChangesCount <= 0) UpdateTournaments(GuildData.Tournaments);
	}

	private void OnTournamentsUpdated(List<GameData.GuildTournament> tournaments)
	{
		GuildData.OnTournamentsUpdated -= OnTournamentsUpdated;
		UpdateTournaments(tournaments);
	}

	private void UpdateTournaments(List<GameData.GuildTournament> tournaments)
	{
		// A result that arrives while the tab is inactive is dropped and the loader stays on.
		if(!gameObject) return;
		if(!gameObject.activeInHierarchy) return;

		loadingParent.SetActive(false);

		// A copy, so RemoveAll leaves the caller's list unchanged.
		tournamentsToSigIn = new List<GameData.GuildTournament>(tournaments);

		// Keeps only tournaments that start after the current game time and are not closed.
		tournamentsToSigIn.RemoveAll(t => t.StartDate <= GameTime.Date || t.Closed);

		// Slots are reused: missing ones are added at the end, extra ones are removed from the
		// end, then every kept slot is refilled in order.
		if(tournamentsToSigIn.Count > slots.Count)
		{
			// New slots go on the end at the next free x position. Their content is filled in the
			// loop below.
			while(tournamentsToSigIn.Count > slots.Count)
			{
				slots.Add(((GameObject)Instantiate(tournamentSignUpSlotPrefab)).GetComponent<UITournamentSignUpSlot>());
				slots[slots.Count-1].transform.parent = tournamentListParent;
				slots[slots.Count-1].transform.localScale = Vector3.one;
				RepositionSlot(slots[slots.Count-1], slots.Count-1);
			}
		}
		else if(tournamentsToSigIn.Count < slots.Count)
		{
			while(tournamentsToSigIn.Count < slots.Count)
			{
				Destroy(slots[slots.Count-1].gameObject);
				slots.RemoveAt(slots.Count-1);
			}
		}
		
		for(int i = 0; i < tournamentsToSigIn.Count;  i++)
		{
			slots[i].gameObject.SetActive(true);
			slots[i].SetContent(tournamentsToSigIn[i], this);
		}

		// The scroll view goes back to its start after the rebuild.
		tournamentListParent.GetComponent<UIDraggablePanel>().ResetPosition();

		noTournamentLabel.SetActive(tournamentsToSigIn.Count == 0);
	}

	private void RepositionSlot(UITournamentSignUpSlot slot, int index)
	{
		// Slots are 800 units apart on x: index 0 at 0, 1 at 800, 2 at 1600.
		slot.transform.localPosition = Vector3.right * (800 * index);
	}
}
