using UnityEngine;
using UnityEngine.UI;

public class SegmentController : MonoBehaviour
{
    public bool isTranslucent;

    [Tooltip("For changing the game object.")]
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// This keeps the enum's default until setColor is called, and only notes of this colour are
    /// collected.
    /// </summary>
    private NoteColor segmentColor;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        // Grab sprite renderer that is on the same game object
        // as this script
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // This overrides any Inspector value, and any setTranslucent call made before the first
        // frame.
        isTranslucent = false;
    }

    // Makes this sector color-changing
    public void setTranslucent()
    {
        if (isTranslucent)
        {
            return;
        }
        else
        {
            isTranslucent = true;
        }
    }

    // Makes this sector not color-changing
    public void setOpaque()
    {
        if (!isTranslucent)
        {
            return;
        }
        else
        {
            isTranslucent = false;
        }
    }

    // Called when a collider leaves this segment's trigger
    private void OnTriggerExit2D(Collider2D collision)
    {
        // A translucent segment ignores every exit, leaving those notes for other segments.
        if (isTranslucent)
        {
            return;
        }
        else
        {
            // The flag is set before collect(), so a note is collected at most once, even if it
            // later leaves another segment of the same colour.
            NoteController tempNote = collision.gameObject.GetComponent<NoteController>();
            // See if it's the correct note
            if (!tempNote.alreadyTriggered && tempNote.noteColor == this.segmentColor)
            {
                Debug.Log("Found note!");

                // This note is now triggered
                tempNote.alreadyTriggered = true;

                // Collect the note
                tempNote.collect();
            }
        }
    }

    public void setColor(NoteColor color)
    {
        this.segmentColor = color;
    }
}
