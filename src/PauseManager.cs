/*
 * Escape toggles a pause: Pause shows the pause UI and sets timeScale to 0, and Resume hides it
 * and restores 1. The static GamePaused flag records the state for other scripts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using TMPro;
using UnityEngine.Events;

public class PauseManager : MonoBehaviour
{
    /// <summary>
    /// Static so any script can read it. It is reset in Awake so each scene load starts unpaused.
    /// </summary>
    public static bool GamePaused;
    [SerializeField] GameObject PauseUI;
    
    private void Awake()
    {
        GamePaused = false;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && GamePaused)
        {
            Debug.Log("resume");
            Resume();
        }else if (Input.GetKeyDown(KeyCode.Escape)){
            Debug.Log("pause");
            Pause();
        }
    }

    public void Resume()
    {
        PauseUI.SetActive(false);
        Time.timeScale = 1f;
        GamePaused = false;
    }

    public void Pause()
    {
        PauseUI.SetActive(true);
        Time.timeScale = 0f;
        GamePaused = true;
    }

    public void ReturnToMenu()
    {
        // timeScale is reset first, or the menu would load frozen after a pause.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenu");
    }

    public void HighlightText(TextMeshProUGUI txt)
    {
        Debug.Log("highlights");
        // A FaceDilate of 0.2 thickens the glyphs to mark the hovered option; UnHighlightText sets
        // it back to 0.
        txt.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.2f);
    }
    public void UnHighlightText(TextMeshProUGUI txt)
    {
        Debug.Log("unhighlights");
        txt.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0);
    }
    
}
