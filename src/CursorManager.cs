/*
 * Holds the cursor state as a bit mask, and a static setter lets other scripts change single bits.
 * The hardware cursor is swapped only when the mask actually changes. The last instance to run
 * Awake becomes the shared one.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {
    public enum CursorModifier {
        normal = 0,
        grabbable = 1 << 0,
        grabbed = 1 << 1,
    };

    [System.Serializable]
    public struct GameCursor {
        public Texture2D tex;
        public Vector2 hotspot;
    }

    public GameCursor _default;
    public GameCursor _grabbable;
    public GameCursor _grabbed;

    protected CursorModifier _mod;
    protected static CursorManager _cm;

    void Awake() {
        _cm = this;
        _mod = CursorModifier.normal;
        updateCursor();
    }

    protected void updateCursor() {
        // Grabbed wins over grabbable, so with both bits set the grabbed cursor shows.
        if ((_mod & CursorModifier.grabbed) != 0) {
            Cursor.SetCursor(_grabbed.tex, _grabbed.hotspot, CursorMode.Auto);
        }
        else if ((_mod & CursorModifier.grabbable) != 0) {
            Cursor.SetCursor(_grabbable.tex, _grabbable.hotspot, CursorMode.Auto);
        }
        else {
            Cursor.SetCursor(_default.tex, _default.hotspot, CursorMode.Auto);
        }
    }

    public static void setCursorModifier(CursorModifier mask, CursorModifier val) {
        if (_cm == null) {
            Debug.LogWarning("No CursormMnager");
            return;
        }
        var oldCur = _cm._mod;
        // Only the bits in mask change, and they take their values from val. For example, mask
        // grabbable with val normal clears bit 0 and leaves grabbed untouched.
        _cm._mod = (_cm._mod & ~mask) | (mask & val);
        if (oldCur != _cm._mod)
            _cm.updateCursor();
    }
}
