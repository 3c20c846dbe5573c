/*
 * Moves a note left at its speed each frame and reports it through two events: missed once it
 * passes x = -40, and collected when collect is called, after which it stops, shrinks and is
 * destroyed along with an explosion. init creates both events, so it must be called before either
 * can fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NoteEvent : UnityEvent<NoteController>
{

}

public class NoteController : MonoBehaviour
{
    public bool alreadyTriggered;

    public float speed;

    public NoteColor noteColor;

    public NoteEvent noteCollected;
    public NoteEvent noteMissed;

    public GameObject explosionPrefab;

    private SpriteRenderer m_renderer;

    private void Awake()
    {
        m_renderer = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        alreadyTriggered = false;
    }

    public void init()
    {
        noteCollected = new NoteEvent();
        noteMissed = new NoteEvent();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, 
                                            transform.position.y, 
                                            transform.position.z);        

        if (transform.position.x < -40.0f)
        {
            noteMissed.Invoke(this);
        }
    }

    public void collect()
    {
        noteCollected.Invoke(this);
        Singleton<SoundController>.Instance.playSfx("feedback_target");
        StartCoroutine(shrink());
    }

    private IEnumerator shrink()
    {
        speed = 0.0f;

        GameObject explosion = Instantiate(explosionPrefab, transform.position, Quaternion.identity);

        float elapsed = 0.0f;

        while (elapsed < 1.0f)
        {
            // Scale falls from 1 to 0 in about a third of a second, since elapsed grows three
            // times faster than game time; speed was zeroed first so the note stays put while
            // shrinking.
            transform.localScale = new Vector3(1 - elapsed, 1 - elapsed, 0);

            yield return null;

            elapsed += Time.deltaTime * 3.0f;
        }

        transform.localScale = Vector3.zero;

        // The explosion lingers a further 0.25 seconds before both it and the note are destroyed.
        yield return new WaitForSeconds(0.25f);

        Destroy(explosion);

        Destroy(this.gameObject);
    }

    public void setColor(NoteColor color)
    {
        noteColor = color;

        switch (noteColor)
        {
            case NoteColor.RED: m_renderer.color = ColorPalette.red; break;
            case NoteColor.GREEN: m_renderer.color = ColorPalette.green; break;
            case NoteColor.BLUE: m_renderer.color = ColorPalette.blue; break;
        }
    }
}
