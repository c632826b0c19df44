/*
 * Drag-and-drop label tile whose public methods are driven by UI events to start, move and finish
 * a drag. Update wiggles the tile over an editable Stamp and shows a shared red X over a locked
 * one. A drop on an editable stamp copies the tile's text into that stamp's Label. After any drop
 * the tile returns to its start position and resting colour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Etikett : MonoBehaviour {
    private Vector2 startPos;
    public bool dissappearsAfterUsage;
    private Image background;
    private Color color;

    private bool isBeingDragged = false;
    private bool canWiggle = false;

    private bool isBlocked = false;

    private float t;

	// Use this for initialization
	void Start () {
        // Home position the tile returns to after every drop.
        startPos = transform.position;
        background = GetComponent<Image>();
        // Reusable tiles are tinted (1, 0.6, 1) and single-use tiles are white; the tint chosen
        // here is kept as the resting colour.
        if (!dissappearsAfterUsage)
            background.color = new Color(1, 0.6f, 1);
        else
            background.color = Color.white;
        color = background.color;
    }

    public void StartDraggingThisBitch()
    {
        // Restarts the wiggle phase and shows the tile half transparent while it is being dragged.
        t = 0;
        var c = color;
        c.a = 0.5f;
        background.color = c;
        isBeingDragged = true;
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.grabbed);
    }

    public void DragThisMotherfuckerAround()
    {
        // The previous blocked state is kept so the error sound plays only when the cursor first
        // moves onto a locked stamp, not on every drag event.
        var wasBlocked = isBlocked;
        canWiggle = false;
        isBlocked = false;
        transform.position = Input.mousePosition;
        // A zero-length ray at the mouse's world point finds the collider under the cursor; only
        // objects with a child named Label are checked for a Stamp.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (null != hit.collider)
        {
            var tf = hit.transform.FindChild("Label");
            if (null != tf)
            {
                var stamp = tf.GetComponent<Stamp>();
                canWiggle = stamp.editableByUser;
                isBlocked = !stamp.editableByUser;
                if (isBlocked && !wasBlocked)
                {
                    SingleRedX.instance.GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    void Update()
    {
        if (isBeingDragged && canWiggle)
        {
            t += Time.deltaTime;
            // Swings by up to 20 degrees either way at 4 radians per second of t. The π/6 offset
            // makes it start at 10 degrees when t is 0.
            transform.rotation = Quaternion.Euler(0, 0, 20 * Mathf.Sin(t * 4 + Mathf.PI / 6));
        }
        else
        {
            transform.rotation = Quaternion.identity;
        }

        if (isBeingDragged)
        {
            SingleRedX.instance.GetComponent<Image>().enabled = isBlocked;
        }
    }

    public void FinishDragginThisMotherfucker()
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if(null != hit.collider)
        {
            var tf = hit.transform.FindChild("Label");
            if (null != tf)
            {
                var stamp = tf.GetComponent<Stamp>();
                if (stamp.editableByUser)
                {
                    stamp.Label = transform.GetChild(0).GetComponent<Text>().text;
                    transform.parent.parent.GetComponent<AudioSource>().Play();
                    if (dissappearsAfterUsage)
                        Destroy(gameObject);
                }
            }
        }
        // Runs after every drop, hit or miss, to reset the tile and hide the red X.
        transform.position = startPos;
        background.color = color;
        transform.rotation = Quaternion.identity;
        isBeingDragged = false;
        SingleRedX.instance.GetComponent<Image>().enabled = false;
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.normal);
    }

    public void PointAtMeBro(bool pointedAt)
    {
        if (pointedAt)
        {
            CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbable, CursorManager.CursorModifier.grabbable);
        }
        else
        {
            CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbable, CursorManager.CursorModifier.normal);
        }
    }
}
