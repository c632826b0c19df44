/*
 * Drags 2D bodies tagged Grabbable with the mouse, using a spring joint on a hidden kinematic
 * anchor object. On key press, the first tagged body with a Rigidbody2D under the cursor is
 * attached at the clicked point. Its gravity is then switched off and its drags are raised. While
 * the key is held, the anchor follows the mouse but stays within _maxDiff of the body. On release
 * the saved values are restored. With nothing held, hovering switches the grabbable cursor.
 */
using UnityEngine;

public class Grabber : MonoBehaviour {
    public KeyCode _grabKey = KeyCode.Mouse0;

    public float _dragForce = 2.0f;
    public float _springDampingRatio = 0.3f;
    public float _maxDiff = 1.0f;
    public float _grabDrag = 5.0f;
    public float _grabAngDrag = 3.0f;
    private GameObject _dragPoint;
    private SpringJoint2D _sj;
    private Rigidbody2D _current;
    private float _origGrav;
    private float _origAngDrag;
    private float _origDrag;

    private bool _grabbablePtr;
    // Use this for initialization
    void Start() {
        _grabbablePtr = false;

        _dragPoint = new GameObject("DragPoint");
        _sj = _dragPoint.AddComponent<SpringJoint2D>();
        // A rest distance of zero makes the spring pull the grabbed point onto the anchor.
        // Frequency and damping are read only here, so later changes to those public fields have
        // no effect.
        _sj.autoConfigureDistance = false;
        _sj.distance = 0.0f;
        _sj.frequency = _dragForce;
        _sj.dampingRatio = _springDampingRatio;
        // Adding the joint also adds the Rigidbody2D fetched here; it is frozen so that only its
        // transform moves it.
        Rigidbody2D rb = _dragPoint.GetComponent<Rigidbody2D>();
        rb.isKinematic = true;
        rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
    }

    // Update is called once per frame
    void Update() {
        Vector3 mouse = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mouse);

        if (Input.GetKeyDown(_grabKey)) {
            // A zero-distance cast returns every collider at the mouse point, so the direction
            // does not matter.
            var hits = Physics2D.RaycastAll(ray.origin, Vector2.left, 0.0f);
            foreach (var hit in hits) {
                if (hit.collider.tag == "Grabbable") {
                    _current = hit.collider.gameObject.GetComponent<Rigidbody2D>();
                    if (_current != null) {
                        _sj.connectedBody = _current;
                        // The anchor is stored in the body's local space so the spring pulls at
                        // the exact point that was clicked.
                        _sj.connectedAnchor = _current.transform.InverseTransformPoint(ray.origin);

                        _origGrav = _current.gravityScale;
                        _origDrag = _current.drag;
                        _origAngDrag = _current.angularDrag;
                        _current.gravityScale = 0.0f;
                        _current.angularDrag = _grabAngDrag;
                        _current.drag = _grabDrag;
                        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.grabbed);
                        break;
                    }
                }
            }
        }
        else if (_current != null) {
            if (Input.GetKey(_grabKey)) {
                Vector2 cur = _current.transform.position;
                Vector2 mou = ray.origin;
                // Clamps the target to _maxDiff from the body; for example, with 1.0 and the mouse
                // 3 units to the right, the anchor sits 1 unit to the right.
                if ((cur - mou).magnitude > _maxDiff) {
                    mou = cur + (mou - cur).normalized * _maxDiff;
                }
                _dragPoint.transform.position = mou;
            }
            else {
                _current.gravityScale = _origGrav;
                _current.angularDrag = _origAngDrag;
                _current.drag = _origDrag;
                _current = null;
                _sj.connectedBody = null;
                CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.normal);
            }
        }
        else {
            // check grabbable
            bool g = false;
            var hits = Physics2D.RaycastAll(ray.origin, Vector2.left, 0.0f);
            foreach (var hit in hits) {
                if (hit.collider.tag == "Grabbable" && hit.collider.gameObject.GetComponent<Rigidbody2D>() != null) {
                    g = true;
                    break;
                }
            }
            // The cursor modifier is touched only when the hover state flips.
            if (_grabbablePtr != g)
                CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbable, g ? CursorManager.CursorModifier.grabbable : CursorManager.CursorModifier.normal);
            _grabbablePtr = g;
        }
    }
}
