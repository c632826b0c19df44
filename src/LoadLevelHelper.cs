/*
 * Loads the scene with the given name, logging it first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelHelper : MonoBehaviour {

    public void load(string name) {
        Debug.Log("load" + name);
        SceneManager.LoadScene(name);
    }

}
