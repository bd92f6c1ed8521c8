/*
 * Resets UI victory and defeat counts whenever PlayerData announces new contracts, then sets a
 * randomly chosen available contract.
 */
using System.Collections.Generic;
using GameData;
using UnityEngine;

public class ContractsManager : MonoBehaviour {
    void Awake() {
        PlayerData.OnNewContractsAvailable += OnNewContractsAvailable;
    }

    void OnDestroy() {
        PlayerData.OnNewContractsAvailable -= OnNewContractsAvailable;
    }

    void OnNewContractsAvailable(List<Contract> newContracts) {        
        UIGameData.Victories = 0;
        UIGameData.Defeats = 0;
        // The integer Random.Range excludes its upper bound, so the index always stays inside
        // AvailableContracts.
        PlayerData.SetContract(PlayerData.AvailableContracts[Random.Range(0, PlayerData.AvailableContracts.Count)], true);
    }
}
