/*
 * Creates one button per scene name in the LevelManager asset, labelled Level 1, Level 2 and so
 * on, each loading its scene when clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButtonGenerator : MonoBehaviour
{
    public LevelManager levelMan;
    public GameObject buttonPrefab;
    public float yStart;
    // Use this for initialization
    void Start ()
    {
        float width = Screen.width * 0.6f;
        float xStart = Screen.width - width;

        float height = Screen.height/22f;
        int i = 0;
        foreach (string s in levelMan.mySceneStrings)
        {
            // Buttons fall into three columns at x = -width/2, 0 and width/2. Rows sit 3·height
            // apart because the offset multiplies i - i%3; for example, i = 4 gives x 0 and y
            // yStart - 3·height.
            GameObject button = Instantiate(buttonPrefab, new Vector3(((i % 3) - 1) * (width / 2), yStart + ((i - (i % 3)) * -height)), Quaternion.identity);
            button.transform.parent = transform;
            button.transform.SetParent(transform, false);
            button.transform.localScale = Vector3.one;
            button.transform.GetComponentInChildren<Text>().text = "Level " + (i + 1);
            // Each click handler captures its own loop's scene name.
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                SceneManager.LoadScene(s);
            });
            i++;
        }
    }

    private void LoadLevel(int i)
    {
        Debug.Log(i);
    }
}
