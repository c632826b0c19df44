/*
 * Spawns one label tile per list entry from a prefab at start, setting each tile's text and its
 * single-use flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Etikettenliste : MonoBehaviour
{
    [Serializable]
    public struct Etk
    {
        [Multiline] public string text;
        public bool singleuse;
    }

    public Etk[] list;

    public GameObject firstPrefab;

    // Use this for initialization
    void Start()
    {
        int i = 0;
        foreach (var entry in list)
        {
            // Each tile sits 85 units further right than the one before; for example, the third
            // entry (i = 2) is 170 to the right of the prefab's position. SetParent with false
            // keeps that position as a local offset under this object.
            var etk = Instantiate(firstPrefab, firstPrefab.transform.position + Vector3.right * (i * 85), Quaternion.identity);
            etk.transform.SetParent(transform, false);
            etk.GetComponent<Etikett>().dissappearsAfterUsage = entry.singleuse;
            etk.GetComponentInChildren<Text>().text = entry.text;
            i++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
