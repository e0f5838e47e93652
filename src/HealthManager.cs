/*
 * Shows the player's health on two heart images each frame, reading the health and dying values of
 * the MovementController on the object tagged Player.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthManager : MonoBehaviour
{
    [SerializeField]
    private Sprite healthFull;
    [SerializeField]
    private Sprite healthEmpty;
    [SerializeField]
    private Image healthOne;
    [SerializeField]
    private Image healthTwo;

    private MovementController movementController;

    // Start is called before the first frame update
    void Start()
    {
        movementController = GameObject.FindGameObjectWithTag("Player").transform.GetComponent<MovementController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(movementController.health == 2)
        {
            healthOne.sprite = healthFull;
            healthTwo.sprite = healthFull;
        }
        else if(movementController.health == 1 && movementController.dying == true)
        {
            healthOne.sprite = healthEmpty;
            healthTwo.sprite = healthEmpty;
        }
        else if(movementController.health == 1)
        {
            healthOne.sprite = healthFull;
            healthTwo.sprite = healthEmpty;
        }
    }
}
