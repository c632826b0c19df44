/*
 * Asset holding the ordered list of scene names that the level buttons load.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/ScriptableObjects/LevelManager", menuName = "Wer das liest ist dumm/LevelManager")]
public class LevelManager : ScriptableObject {
    [SerializeField]
    public List<string> mySceneStrings;
}
