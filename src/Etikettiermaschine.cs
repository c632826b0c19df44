/*
 * Edit dialog for user-editable stamps. Clicking such a stamp fills the type and weight fields
 * from the two lines of its label and opens the canvas. The button then writes the fields back to
 * that stamp. The stamp being edited is held in activeStamp between the click handled in Update
 * and the call to Apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class Etikettiermaschine : MonoBehaviour
{
    public GameObject stempelCanvas;
    public InputField type;
    public InputField weight;
    public Button button;

    private Stamp activeStamp;

    // Use this for initialization
    void Start()
    {
        button.onClick.AddListener(Apply);
    }

    private void Apply()
    {
        if (!string.IsNullOrEmpty(type.text))
        {
            // The label is the upper-cased type, followed by a newline and the weight if one was
            // typed; for example, type salt and weight 5 give SALT, a newline, then 5.
            string s = type.text.ToUpper();
            if (!string.IsNullOrEmpty(weight.text))
                s = s + "\n" + weight.text;
            activeStamp.Label = s;
        }
        else
        {
            // An empty type clears the whole label, whatever the weight field holds.
            activeStamp.Label = string.Empty;
        }

        stempelCanvas.SetActive(false);
        // Cleared so that a new click has to pick the next stamp to edit.
        activeStamp = null;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (null != hit.collider)
            {
                var tf = hit.transform.FindChild("Label");
                if (null != tf)
                {
                    var stamp = tf.GetComponent<Stamp>();
                    if (stamp.editableByUser)
                    {
                        string[] strings = stamp.Label.Split('\n');
                        type.text = strings[0];
                        // With no second line the weight field is emptied, so Apply keeps the
                        // stamp's mass instead of writing an earlier stamp's weight.
                        if (strings.Length > 1)
                        {
                            weight.text = strings[1];
                        }
                        else
                        {
                            weight.text = string.Empty;
                        }
                        stempelCanvas.SetActive(true);
                        activeStamp = stamp;
                    }
                    
                }
            }
        }
    }
}
