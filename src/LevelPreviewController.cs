/*
 * Shows a stage preview: the stored stage number minus one picks the moves, targets and background
 * sprites, and the buttons lead back to stage selection or into the stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelPreviewController : MonoBehaviour
{

    public Sprite[] listBackgrounds;
    public Sprite[] listMoves;
    public Sprite[] listTargets;

    public Image moves;
    public Image targets;
    public Image backgrounds;

    private int m_currentLevel;

    private void Awake()
    {        
    }

    // Use this for initialization
    void Start()
    {
        // Without a stored stage the first entries are used; stage 3 reads element 2 of each
        // array.
        m_currentLevel = PlayerPrefs.HasKey("currentLevel") ? PlayerPrefs.GetInt("currentLevel") - 1 : 0;

        moves.sprite = listMoves[m_currentLevel];
        targets.sprite = listTargets[m_currentLevel];
        backgrounds.sprite = listBackgrounds[m_currentLevel];
    }

    public void goBack()
    {
        SceneManager.LoadScene("level_menu");
    }

    public void startLevel()
    {
        SceneManager.LoadScene("level");
    }
}
