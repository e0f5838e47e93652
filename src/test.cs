using UnityEngine;

/// <summary>
/// Debug helper: each Space key press spawns one copy of attackPrefab.
/// </summary>
public class test : MonoBehaviour
{
    [SerializeField]
    private GameObject attackPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)){
        Debug.Log("shit");
        Instantiate(attackPrefab);
        }
        
    }
}
