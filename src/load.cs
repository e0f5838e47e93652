/*
 * Instantiates the first level on Awake and gives it its own prefab for restarts.
 */
using UnityEngine;
using Cinemachine;

public class load : MonoBehaviour
{
    [SerializeField]
    private GameObject levelOne;

    private void Awake()
    {
       GameObject first =  Instantiate(levelOne);
       first.GetComponent<levelManager>().thisLevel = levelOne;
    }
}
