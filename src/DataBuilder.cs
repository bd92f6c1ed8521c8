/*
 * MonoBehaviour with a private Structure list field and an empty Awake.
 */
using GameData;
using System.Collections.Generic;
using UnityEngine;

public class DataBuilder : MonoBehaviour {
    private List<Structure> availableStructures;

    void Awake() {
        
    }
}
