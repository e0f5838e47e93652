/*
 * Moves the bg transform to this object's position once, at start.
 */
using UnityEngine;
using TMPro;

public class Setup : MonoBehaviour
{
    [SerializeField] Transform bg;
    void Start()
    {
        bg.position = transform.position;
    }

    void Update()
    {
        
    }
}
