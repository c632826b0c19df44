/*
 * Stamps labels onto bodies that enter its trigger. The text comes from the type and weight input
 * fields, which form the label's first and second lines. When the machine is not interactable or
 * the fields are missing, defaultText is used instead. Clicking the machine opens a canvas holding
 * the fields, and its button closes it again; a preview Text mirrors the label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StempelMaschine : Triggerable
{
    public GameObject stampPrefab;
    public GameObject stempelCanvas;
	public InputField type;
	public InputField weight;
	public Button passtButton;
	public Text label;
	
	[Multiline]
	public string defaultText = "BOX" + "\n" + "1" ;
	
    // Use this for initialization
    void Start ()
	{
		if(type != null && weight != null)
		{
			// The default text must have a second line, or lines[1] is out of range.
			string[] lines = defaultText.Split('\n');
			type.text = lines[0];
			weight.text = lines[1];
		}
		
		if(passtButton != null)
		{
			passtButton.onClick.AddListener(DisableCanvas);			
		}
    }
    
    // Update is called once per frame
	void Update ()
	{
		if(type != null && !string.IsNullOrEmpty(type.text))
			label.text = type.text + "\n" + weight.text;
		else
			label.text = defaultText;

		// The canvas opens only when the click falls on this object's own collider.
		if (Input.GetMouseButtonDown(0) && interactable)
		{
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
            if (GetComponent<Collider2D>().OverlapPoint(worldPos))
            {
                stempelCanvas.SetActive(true);
            }
        }
    }
    
    void OnTriggerEnter2D(Collider2D c)
    {
        // Only objects with a child named Label, which carries a Stamp, are stamped.
        Transform labelTransform = c.transform.FindChild("Label");
        if(null != labelTransform)
        {
			Debug.Log("Sprayin' that mother fucker named " + c.name + " up!");
            Stamp stamp = labelTransform.GetComponent<Stamp>();
			if(!interactable || type == null || weight == null)
				stamp.Label = defaultText.ToUpper();
			else
			{
				// An empty type text empties the label; Stamp then matches no keyword, and the
				// body keeps its shape.
				string newLabel = type.text.ToUpper();
				if(!string.IsNullOrEmpty(newLabel))
				{
					if(!string.IsNullOrEmpty(weight.text))
					{
						newLabel += "\n" + weight.text;
					}
					
					stamp.Label = newLabel;
				}
				else
					stamp.Label = string.Empty;
			}
        }
    }


    #region StempelCanvas
    public void DisableCanvas()
    {
        stempelCanvas.SetActive(false);
    }
    #endregion

	public bool interactable = true;

	/// <summary>
	/// Switching off disables the collider, which stops stamping, and greys the sprite.
	/// </summary>
	protected override void OnValueChanged(bool oldValue, bool newValue)
	{
		GetComponent<Collider2D>().enabled = newValue;
		GetComponent<SpriteRenderer>().color = newValue ? Color.white : new Color(0.3f, 0.3f, 0.3f);
	}
}
