/*
 * Status icon that follows the cursor. While canFollower is set it sits at the mouse position plus
 * offset; otherwise it is parked far off screen. IsStatusOK switches it between an OK sprite and
 * an error sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
public class UISimpleFollower : MonoBehaviour
{
    public bool canFollower;
    /// <summary>
    /// The default offset puts the icon 15 pixels right of and 15 pixels below the cursor.
    /// </summary>
    public Vector3 offset = new Vector3(15, -15, 0);
    public static Vector3 VecFarwary = new Vector3(-10000000, -10000000, 0);
    public Sprite spOK;
    public Sprite spError;

    Image img;

    void Start()
    {
        img = GetComponent<Image>();
        canFollower = false;
    }

    void Update()
    {
        if (canFollower)
        {
            transform.position = Input.mousePosition + offset;
        }
        else
        {
            transform.position = VecFarwary;
        }
    }

    public bool IsStatusOK
    {
        set
        {
            var s = value ? spOK : spError;
            // The sprite is assigned only when it actually changes.
            if (img.sprite != s)
            {
                img.sprite = s;
            }
        }
    }
}
