/*
 * Fades the Odin art, text box and text in and out together and types a random line once the
 * fade-in ends. StartFadeIn raises all three alphas by fadeSpeed per second until the art is
 * opaque, then starts WriteText. StartFadeOut waits 0.5 s, lowers the alphas to zero and clears
 * the text. Lines are drawn without repeats until the list is empty, then refilled from the copy
 * taken in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OdinUIManager : MonoBehaviour
{
    [SerializeField] Image odinArt;
    [SerializeField] Image textBox;
    /// <summary>
    /// Alpha change per second. For example, 2 takes a fully transparent image to opaque in about
    /// 0.5 s.
    /// </summary>
    [SerializeField] float fadeSpeed;

    [SerializeField] TextMeshProUGUI odinText;
    [SerializeField] List<string> texts;
    /// <summary>
    /// Untouched copy of the Inspector list, used to refill texts once every line has been shown.
    /// </summary>
    List<string> textsSave; 
    // Start is called before the first frame update
    void Start()
    {
        // A separate list is needed because WriteText removes entries from texts.
        textsSave = new List<string>(texts);
    }

    IEnumerator FadeIn()
    {
        Color imageColor = odinArt.color;
        Color textBoxColor = textBox.color;
        Color textColor = odinText.color;
        Debug.Log(textColor);
        // Only the art's alpha ends the loop. The box and text step by the same amount from their
        // own starting alphas, so they may not reach 1 at the same time.
        while (odinArt.color.a < 1)
        {
            float tempCA = imageColor.a + (fadeSpeed * Time.deltaTime);
            float tempTbA = textBoxColor.a + (fadeSpeed * Time.deltaTime);
            float tempTC = textColor.a + (fadeSpeed * Time.deltaTime);
            imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, tempCA);
            textBoxColor = new Color(textBoxColor.r, textBoxColor.g, textBoxColor.b, tempTbA);
            textColor = new Color(textColor.r, textColor.g, textColor.b, tempTC);
            odinArt.color = imageColor;
            textBox.color = textBoxColor;
            odinText.color = textColor;
            yield return null;
        }
        // All three alphas are snapped to exactly 1, since the last step can overshoot.
        imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, 1f);
        textBoxColor = new Color(textBoxColor.r, textBoxColor.g, textBoxColor.b, 1f);
        textColor = new Color(textColor.r, textColor.g, textColor.b, 1f);
        odinArt.color = imageColor;
        textBox.color = textBoxColor;
        odinText.color = textColor;
        // Typing starts only after the fade-in finishes.
        StartWriteText();
    }

    IEnumerator FadeOut()
    {
        // Leaves a half-second pause before the UI starts to disappear.
        yield return new WaitForSeconds(0.5f);
        Color imageColor = odinArt.color;
        Color textBoxColor = textBox.color;
        Color textColor = odinText.color;

        while (odinArt.color.a > 0)
        {
            float tempCA = imageColor.a - (fadeSpeed * Time.deltaTime);
            float tempTbA = textBoxColor.a - (fadeSpeed * Time.deltaTime);
            float tempTC = textColor.a - (fadeSpeed * Time.deltaTime);
            imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, tempCA);
            textBoxColor = new Color(textBoxColor.r, textBoxColor.g, textBoxColor.b, tempTbA);
            textColor = new Color(textColor.r, textColor.g, textColor.b, tempTC);
            odinArt.color = imageColor;
            textBox.color = textBoxColor;
            odinText.color = textColor;
            yield return null;
        }
        // All three alphas are snapped to exactly 0 after the last step, which can go below zero.
        imageColor = new Color(imageColor.r, imageColor.g, imageColor.b, 0f);
        textBoxColor = new Color(textBoxColor.r, textBoxColor.g, textBoxColor.b, 0f);
        textColor = new Color(textColor.r, textColor.g, textColor.b, 0f);
        odinArt.color = imageColor;
        textBox.color = textBoxColor;
        odinText.color = textColor;
        // Clearing the text lets the next fade-in start from an empty box.
        odinText.SetText("");
    }

    IEnumerator WriteText()
    {
        // Refills the pool once every line has been used, so a line repeats only after all the
        // others have appeared. The Inspector list must hold at least one entry.
        if(texts.Count == 0) { texts = new List<string>(textsSave); }
        // The integer Random.Range excludes its upper bound, so the index always falls within the
        // list.
        int rdm = Random.Range(0, texts.Count);
        string text = texts[rdm];
        texts.RemoveAt(rdm);
        string fill = "";
        // Adds one character per frame, so a 30-character line takes 30 frames to appear.
        for (int i = 0; i < text.Length; i ++)
        {
            fill = fill + text[i];
            odinText.SetText(fill);
            yield return null;
        }
    }

    public void StartFadeIn()
    {
        StartCoroutine(FadeIn());
    }
    public void StartFadeOut()
    {
        StartCoroutine(FadeOut());
    }
    public void StartWriteText()
    {
        StartCoroutine(WriteText());
    }
}
