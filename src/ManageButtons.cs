/*
 * Menu button handlers that load the cutscene scene, quit the application, and highlight
 * TextMeshPro labels by raising their font material's face dilate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ManageButtons : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI lokiText;

    private void Awake() 
    {
        // The lokiText label starts highlighted, with the same 0.2 dilate that HighlightText
        // applies.
        lokiText.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.2f);    
    }
    public void EnterGame()
    {
        SceneManager.LoadScene("OpenCutscene");
    }

    public void HighlightText(TextMeshProUGUI txt)
    {
        txt.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.2f);
    }

    public void UnHighlightText(TextMeshProUGUI txt)
    {
        txt.fontMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0);
    }

    public void QuitButton()
    {
        Application.Quit();
    }
}
