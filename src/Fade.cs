using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the child Image of the object tagged FadeScreen to full alpha or back to none. Both
/// coroutines share isFading, so a fade that starts while another is running waits until the first
/// one finishes.
/// </summary>
public class Fade : MonoBehaviour
{

    Image blackScreen;
    bool isFading;

    private void Awake()
    {
        isFading = false;
        blackScreen = GameObject.FindGameObjectWithTag("FadeScreen").GetComponentInChildren<Image>();
        Debug.Log("black " + blackScreen);
    }

    public IEnumerator fadeToBlack(int fadeSpeed) {


        while (isFading)
        {
            Debug.Log("waiting 1");
            yield return null;
        }
        isFading = true;
        Debug.Log("fading to black" + blackScreen);
        Debug.Log(blackScreen.color);
        Color imageColor = blackScreen.color;
        // Alpha rises by fadeSpeed times the frame time. At fadeSpeed 1 and 60 frames per second
        // it climbs about 0.017 a frame, reaching 1 from 0 in roughly one second.
        while (blackScreen.color.a < 1)
        {
            float addColor = imageColor.a + (fadeSpeed * Time.deltaTime);
            
            imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, addColor);
            blackScreen.color = imageColor;
            
            Debug.Log("in: " + blackScreen.color);
            yield return null;
        }
        Debug.Log("Out: " + blackScreen.color);
        isFading = false;
        yield break;
    }
    public IEnumerator fadeFromBlack(int fadeSpeed)
    {
        Debug.Log("fading from black" + blackScreen);
        while (isFading)
        {
            yield return null;
        }
        isFading = true;
        Color imageColor = blackScreen.color;
        // Loops until alpha is at or below 0, lowering it in the same steps the fade to black
        // raises it.
        while (blackScreen.color.a > 0)
        {
            float addColor = imageColor.a - (fadeSpeed * Time.deltaTime);

            imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, addColor);
            blackScreen.color = imageColor;
            yield return null;
        }
        isFading = false;
        yield break;
    }
    public void FadeEvent()
    {
        // Runs fadeToBlack at speed 1 as a coroutine owned by this component.
        StartCoroutine(fadeToBlack(1));
    }
}
