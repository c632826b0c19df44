/*
 * Swaps the sprite shown by this object's SpriteRenderer between two assigned sprites.
 */
using UnityEngine;

public class SwitchSprite : MonoBehaviour
{

    public Sprite sprite1;
    public Sprite sprite2;

    public void switchSprites()
    {
        // Any sprite other than sprite2, including none, becomes sprite2, and sprite2 turns back
        // into sprite1.
        if(gameObject.GetComponent<SpriteRenderer>().sprite != sprite2)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = sprite2;
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = sprite1;
        }
    }

    public void switchToSprite(bool useSpriteOne) {
        if (useSpriteOne) {
            gameObject.GetComponent<SpriteRenderer>().sprite = sprite1;
        } else {
            gameObject.GetComponent<SpriteRenderer>().sprite = sprite2;
        }
    }
}
