/*
 * Each frame, shows "ODIN" when an object tagged FinalLevel or FinalRoom exists. Otherwise it
 * shows the current level's odinAttackFrequency with two decimals, clamped so negatives read
 * "0.00".
 */
using UnityEngine;
using UnityEngine.UIElements;
using TMPro;

public class OdinTimerManager : MonoBehaviour
{
    private levelManager currLevel;
    [SerializeField] TextMeshProUGUI txt;
    // Start is called before the first frame update
    void Start()
    {
        currLevel = GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(GameObject.FindGameObjectWithTag("FinalLevel") != null || GameObject.FindGameObjectWithTag("FinalRoom") != null)
        {
            txt.SetText("ODIN");
        }
        else
        {
            // The Level object is looked up again every frame, so a replaced level is picked up at
            // once.
            currLevel = GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>();
            Debug.Log(currLevel);
            string toDisplay = currLevel.odinAttackFrequency.ToString("0.00");
            // For example, -0.3 displays as "0.00" and 1.234 displays as "1.23".
            if (currLevel.odinAttackFrequency < 0) { toDisplay = "0.00"; }
            if (currLevel != null) { txt.SetText(toDisplay); }
        }
    }
}
