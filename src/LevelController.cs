/*
 * Runs one stage: a row of 360 segments forms a line that the player bends into a sine hump by
 * dragging, and releasing fires it so the hump travels along the line while shrinking to flat,
 * spending one move. Start builds the segments, then setupLevel reads stage, moves and targets
 * from PlayerPrefs and schedules the notes. After that, changeCurrentColor walks both the segments
 * and the note list. Note events count hits, and Update checks each frame for a win before a loss,
 * passing the result to the ending scene through PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelController : MonoBehaviour
{

    public GameObject segmentsParent;
    public GameObject notesParent;
    public GameObject pauseCanvas;

    public GameObject redTargetPrefab;
    public GameObject greenTargetPrefab;
    public GameObject blueTargetPrefab;

    public GameObject segmentPrefab;
    public GameObject notePrefab;

    public Text movesText;
    public Text targetsHitText;

    private List<SegmentController> m_segments;

    /// <summary>
    /// The wave's period is 360 / frequency segments by integer division, so this must be at least
    /// 1; frequency 4 gives a 90-segment period.
    /// </summary>
    public int frequency; //Inteiro que representa a frequência
    public float amplitude;
    /// <summary>
    /// Segments per world unit: the 360 segments span 75 units, and segment 42 sits at x = 8.75.
    /// </summary>
    private static float segmentRatio = 4.8f;
    public bool fullWave;

    public int horizontalDragThreshold;
    public Sprite tapButton;
    private int m_remainingMoves;
    private int m_targetsHit;

    private int m_targetsMissed;
    private int m_totalTargets;

    private int m_level;

    private Camera m_camera;
    /// <summary>
    /// True from release until the shot has flattened; it blocks both dragging and firing again.
    /// </summary>
    private bool m_isAtenuating;
    private bool m_isPaused;

    private NoteColor m_currentColor;

    public SpriteRenderer background;

    public Button pauseButton;
    public Sprite[] colorBackgrounds;

    public Button redButton;
    public Button greenButton;
    public Button blueButton;

    public Sprite redButtonSprite;
    public Sprite greenButtonSprite;
    public Sprite blueButtonSprite;
    public Sprite whiteButtonSprite;

    /// <summary>
    /// Filled by waitAndSpawn and emptied by the note events; walked to set speeds and to restyle
    /// notes when the colour changes.
    /// </summary>
    private List<NoteController> m_listNotes;

    // Use this for initialization

    private void Awake()
    {        
        m_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }

    void Start()
    {
        m_segments = new List<SegmentController>();

        m_targetsHit = m_targetsMissed = 0;       

        for (int i = 0; i < 360; i++)
        {        

            GameObject newSegment = Instantiate(segmentPrefab, segmentsParent.transform);

            if (i == 42)
            {
                newSegment.GetComponent<SpriteRenderer>().sprite = tapButton;
            }

            newSegment.transform.localPosition = new Vector3(i / segmentRatio, 0, 0);
            m_segments.Add(newSegment.GetComponent<SegmentController>());
        }

        // setupLevel must run before changeCurrentColor, whose foreach would otherwise meet a null
        // note list.
        setupLevel();
        changeCurrentColor(0);
    }

    private void setupLevel()
    {
        m_level = PlayerPrefs.HasKey("currentLevel") ? PlayerPrefs.GetInt("currentLevel") : 1;
        // The defaults of 3 moves and 6 targets apply only when the keys are absent.
        m_remainingMoves = PlayerPrefs.HasKey("moves") ? PlayerPrefs.GetInt("moves") : 3;
        m_totalTargets = PlayerPrefs.HasKey("targets") ? PlayerPrefs.GetInt("targets") : 6;

        switch(m_level)
        {
            case 1: Singleton<SoundController>.Instance.playMusic("Stage1"); break;
            case 2: Singleton<SoundController>.Instance.playMusic("Stage2"); break;
            case 3: Singleton<SoundController>.Instance.playMusic("Stage3.1"); break;
        }        

        m_listNotes = new List<NoteController>();

        // Each stage spawns as many notes as the targets count stored for it (6, 9 and 15), so a
        // win needs every note hit.
        switch(m_level)
        {
            case 1: initTargetsLevel1(); break;
            case 2: initTargetsLevel2(); break;
            case 3: initTargetsLevel3(); break;
        }

        // This loop already sees every note, because each waitAndSpawn call runs up to its first
        // yield inside StartCoroutine, creating and listing the note before the delay.
        foreach (NoteController note in m_listNotes)
        {
            if (note != null)
            {
                note.init();

                note.noteCollected.AddListener(this.noteCollected);
                note.noteMissed.AddListener(this.noteMissed);

                // Notes start at x = 40 and count as missed past x = -40, so at speed 6 a note
                // takes about 13.3 seconds to cross.
                switch(m_level)
                {
                    case 1: note.speed = 6.0f; break;
                    case 2: note.speed = 9.0f; break;
                    case 3: note.speed = 12.0f; break;
                }                
            }
        }
    }

    private void initTargetsLevel1()
    {
        StartCoroutine(waitAndSpawn(redTargetPrefab, 6.0f, 2.0f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, -4.0f, 2.6f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, -3.0f, 5.5f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, 2.0f, 6.0f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 8.0f, 8.7f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -10.0f, 9.0f));
    }

    private void initTargetsLevel2()
    {
        StartCoroutine(waitAndSpawn(greenTargetPrefab, 8.0f, 1.5f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -5.0f, 1.75f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 3.0f, 2.0f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, -10.0f, 4.5f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, 6.0f, 4.8f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, -2.0f, 6.5f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -10.0f, 9.5f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 7.0f, 9.75f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -4.0f, 10.0f));        
    }

    private void initTargetsLevel3()
    {
        StartCoroutine(waitAndSpawn(blueTargetPrefab, 3.0f, 3.7f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, -8.0f, 7.0f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, 5.0f, 7.25f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, -2.0f, 7.5f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 6.0f, 10.5f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -4.0f, 10.8f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 1.0f, 11.2f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, 10.0f, 12.7f));

        StartCoroutine(waitAndSpawn(redTargetPrefab, -8.0f, 13.0f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 5.0f, 16.0f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, -3.0f, 16.25f));

        StartCoroutine(waitAndSpawn(greenTargetPrefab, 1.0f, 16.5f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, 10.0f, 21.5f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, -8.0f, 21.7f));

        StartCoroutine(waitAndSpawn(blueTargetPrefab, 6.0f, 22.0f));        
    }

    /// <summary>
    /// Creates the note at once but hidden, then shows it after the delay; WaitForSeconds uses
    /// scaled time, so pausing also holds back pending spawns.
    /// </summary>
    IEnumerator waitAndSpawn(GameObject prefab, float y, float time)
    {
        GameObject newNote = Instantiate(prefab);
        newNote.transform.position = new Vector3(40.0f, y, 0.0f);
        NoteController note = newNote.GetComponent<NoteController>();
        
        m_listNotes.Add(note);

        newNote.SetActive(false);

        yield return new WaitForSeconds(time);

        newNote.SetActive(true);

        Animator anim = note.GetComponent<Animator>();

        // The colour may have changed while the note was hidden, so its animation is chosen again
        // when it appears.
        if (note.noteColor == m_currentColor)
        {
            anim.Play("target_white_spin");
        } else
        {
            anim.Play("target_white_out");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // A press that lands on any UI element, such as a colour button, does not bend the
            // line.
            if (!m_isAtenuating && !detectUIClick())
            {
                Vector3 mousePos = m_camera.ScreenToWorldPoint(Input.mousePosition);

                if (mousePos.x < horizontalDragThreshold)
                {
                    // Rounding to a whole number keeps amplitude a multiple of 0.25, which lets
                    // the decay loop in atenuateSignal reach exactly zero and stop.
                    amplitude = Mathf.RoundToInt(mousePos.y); //Acompanhar o movimento do mouse no eixo vertical da tela

                    amplitude = Mathf.Clamp(amplitude, -12.0f, 12.0f); //Valor máxima é 12 e mínima é -12

                    // Only half a period, one hump, is drawn while dragging: with frequency 4 that
                    // is segments 0 to 44, and the Lerp over 540 segments lowers segment 44 to
                    // about 92% of the amplitude.
                    for (int i = 0; i < (360 / frequency) / 2; i++)
                    {
                        m_segments[i].transform.localPosition = new Vector3(i / segmentRatio, sineWave(i, Mathf.Lerp(amplitude, 0, i / 540.0f)), 0f);

                        // Bent segments turn translucent here; atenuateSignal makes them opaque
                        // again.
                        if (!m_segments[i].isTranslucent)
                            m_segments[i].setTranslucent();
                    }
                }
            }           
        }

        // Releasing with nonzero amplitude fires the shot unless one is still decaying; amplitude 0
        // means no move is spent.
        if (Input.GetMouseButtonUp(0) && !m_isAtenuating && (amplitude != 0.0f))
        {
            m_isAtenuating = true;
            Singleton<SoundController>.Instance.playSfx("slingshot");
            StartCoroutine(atenuateSignal());
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Time.timeScale persists across scene loads, so it is reset before reloading in case
            // the game is paused.
            Time.timeScale = 1;

            SceneManager.LoadScene("level");
        }

        movesText.text = "Moves: " + m_remainingMoves;
        targetsHitText.text = "Targets hit: " + m_targetsHit;

        // The win test comes first, so a stage whose last target is hit as the moves run out is
        // still won.
        if (m_targetsHit == m_totalTargets)
        {
            StageWon();
        }
        else if (m_remainingMoves == 0)
        {
            StageLost();
        }
    }

    /// <summary>
    /// Treats the segment index as degrees scaled by frequency: with frequency 4, index 22 gives
    /// sin(88°) ≈ 1 and index 45 gives sin(180°) = 0.
    /// </summary>
    private float sineWave(int time, float amplitude)
    {
        return amplitude * Mathf.Sin(time * Mathf.PI / 180f * frequency);
    }

    private IEnumerator atenuateSignal()
    {
        // Redraws one full period with the drag taper and makes those segments opaque before the
        // hump starts moving.
        for (int time = 0; time < (360/frequency); time++)
        {
            m_segments[time].transform.localPosition = new Vector3(time / segmentRatio, sineWave(time, Mathf.Lerp(amplitude, 0, (time) / 540.0f)), 0f);

            if (m_segments[time].isTranslucent)
                m_segments[time].setOpaque();
        }

        int start = 0;
        int end = (360 / frequency);

        // Each pass draws an untapered period from start to end inclusive and flattens every other
        // segment, then steps amplitude 0.25 toward zero. Amplitude 12 thus takes 48 passes.
        while (amplitude != 0f)
        {
            for (int i = 0; i < 360; i++)
            {
                if (i >= start && i <= end)
                {
                    m_segments[i].transform.localPosition = new Vector3(i / segmentRatio, sineWave(i - start, amplitude), 0);
                }
                else
                {
                    m_segments[i].transform.localPosition = new Vector3(i / segmentRatio, 0, 0f);
                }
            }

            if (amplitude > 0)
                amplitude -= 0.25f;
            else
                amplitude += 0.25f;

            // The window moves (int)(4.8 + 2.5) = 7 segments per frame, so amplitude 12 travels
            // 336 segments (70 units), at a pace set by frame rate rather than time. yield return
            // null still resumes each frame at time scale 0, so the loop must wait on the pause
            // flag itself.
            start += ((int)(segmentRatio+2.5f));
            end += ((int)(segmentRatio + 2.5f));

            // A paused game holds the shot where it is.
            do yield return null; while (m_isPaused);
        }

        for (int i = 0; i < 360; i++)
        {
            m_segments[i].transform.localPosition = new Vector3(i / segmentRatio, 0, 0f);
        }

        // A move is spent only once the shot has fully flattened, which is when the loss check can
        // first see zero moves.
        m_remainingMoves--;
        m_isAtenuating = false;
    }
    
    public void StageWon()
    {
        Debug.Log("pega poha");

        // The ending scene reads gameWon to choose its background and button action.
        PlayerPrefs.SetInt("gameWon", 1);

        SceneManager.LoadScene("ending");
    }

    public void StageLost()
    {
        Debug.Log("no céu tem pão?");

        PlayerPrefs.SetInt("gameWon", 0);

        SceneManager.LoadScene("ending");
    }

    public void goToMenu()
    {
        // Resetting the global time scale keeps a pause from carrying over into the next scene.
        Time.timeScale = 1;

        Singleton<SoundController>.Instance.stopMusic();

        SceneManager.LoadScene("menu");
    }

    public void restartLevel()
    {
        Time.timeScale = 1;

        Singleton<SoundController>.Instance.stopMusic();

        SceneManager.LoadScene("level");
    }

    public void togglePause()
    {
        if (!m_isPaused)
        {
            // Time scale 0 freezes note movement, which uses deltaTime, as well as the spawn
            // timers.
            Time.timeScale = 0;            

            Singleton<SoundController>.Instance.pauseMusic();

            pauseCanvas.SetActive(true);

            m_isPaused = true;
        } else
        {
            Time.timeScale = 1;            

            Singleton<SoundController>.Instance.unpauseMusic();

            pauseCanvas.SetActive(false);

            m_isPaused = false;
        }
    }

    /// <summary>
    /// Raycasts through the current EventSystem at the pointer; any hit counts as a UI press.
    /// </summary>
    bool detectUIClick()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);

        return results.Count > 0;
    }

    IEnumerator noteSpawner()
    {
        yield return new WaitForSeconds(2);

        int count = m_totalTargets;

        while (count > 0)
        {
            GameObject note = Instantiate(notePrefab);
            
            Vector3 position = new Vector3(43.0f, 0.0f, 0.0f);

            if (Random.Range(0.0f, 1.0f) > 0.5f)
            {
                position.y = 10.0f;
            } else
            {
                position.y = -10.0f;
            }

            note.transform.position = position;

            NoteController controller = note.GetComponent<NoteController>();

            controller.init();

            controller.noteCollected.AddListener(this.noteCollected);
            controller.noteMissed.AddListener(this.noteMissed);

            controller.setColor((NoteColor)Random.Range(0, 3));

            yield return new WaitForSeconds(2);

            m_listNotes.Add(controller);
            count--;
        }
    }

    /// <summary>
    /// Both handlers drop the note so later colour changes skip it; removing an absent note does
    /// nothing.
    /// </summary>
    private void noteCollected(NoteController target)
    {
        m_targetsHit++;
        m_listNotes.Remove(target);
    }

    private void noteMissed(NoteController target)
    {
        m_targetsMissed++;
        m_listNotes.Remove(target);
    }

    public void changeCurrentColor(int color)
    {
        // The int order must match colorBackgrounds and the buttons: 0 whitens the red button, 1
        // the green and 2 the blue.
        m_currentColor = (NoteColor)color;

        for (int i = 0; i < 360; i++)
        {
            m_segments[i].setColor(m_currentColor);
        }

        background.sprite = colorBackgrounds[color];

        switch (color)
        {
            case 0:
                redButton.image.sprite = whiteButtonSprite;
                greenButton.image.sprite = greenButtonSprite;
                blueButton.image.sprite = blueButtonSprite;
                break;
            case 1:
                redButton.image.sprite = redButtonSprite;
                greenButton.image.sprite = whiteButtonSprite;
                blueButton.image.sprite = blueButtonSprite;
                break;
            case 2:
                redButton.image.sprite = redButtonSprite;
                greenButton.image.sprite = greenButtonSprite;
                blueButton.image.sprite = whiteButtonSprite;
                break;
        }

        // Notes of the chosen colour spin, and all others play the out animation.
        foreach (NoteController note in m_listNotes)
        {
            if (note != null)
            {
                Animator anim = note.GetComponent<Animator>();

                if (anim != null)
                {
                    if (note.noteColor == m_currentColor)
                    {
                        anim.Play("target_white_spin");
                    }
                    else
                    {
                        anim.Play("target_white_out");
                    }
                }
            }
        }
    }
}
