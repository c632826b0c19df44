/*
 * When Escape is pressed, loads the scene named mainLvlName, or quits the application when that
 * name is null or empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EsacpeHandler : MonoBehaviour
{
    public string mainLvlName;

    // Use this for initialization
    void Start ()
    {
	}

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(mainLvlName == null || mainLvlName.Length == 0)
            {
                Application.Quit();
            }
            else
            {
                SceneManager.LoadScene(mainLvlName);
            }
        }
    }
}
