using System;
using UnityEngine;

/// <summary>
/// Picks a random direction from 1 to 8 and shows the matching sprite, then picks again each time a
/// countdown runs out. Awake makes the first pick and saves the starting value of the timer. Update
/// counts the timer down and, once it reaches zero or below, picks again and restores the timer.
/// </summary>
public class AttackSideDeterminer : MonoBehaviour
{

    /// <summary>
    /// Seconds between picks. Awake copies it to resetDirectionTimerSave, and it is then counted
    /// down in place.
    /// </summary>
    [SerializeField]
    float resetDirectionTimer;

    [SerializeField]
    SpriteRenderer enemyDirectionSprite;

    [SerializeField]
    Sprite One;

    [SerializeField]
    Sprite Two;

    [SerializeField]
    Sprite Three;

    [SerializeField]
    Sprite Four;

    [SerializeField]
    Sprite Five;

    [SerializeField]
    Sprite Six;

    [SerializeField]
    Sprite Seven;

    [SerializeField]
    Sprite Eight;

    float resetDirectionTimerSave;
    /// <summary>
    /// The current pick, public and always 1 to 8 after Awake. A new pick can equal the old one.
    /// </summary>
    public int direction;

    void Awake()
    {
        resetDirectionTimerSave = resetDirectionTimer;
        // Random.Range with int arguments excludes the maximum, so 9 gives 1 through 8, and each
        // value maps to one sprite below.
        direction = UnityEngine.Random.Range(1, 9);
        if (direction == 1)
        {
            enemyDirectionSprite.sprite = One;
        }
        else if (direction == 2)
        {
            enemyDirectionSprite.sprite = Two;
        }
        else if (direction == 3)
        {
            enemyDirectionSprite.sprite = Three;
        }
        else if (direction == 4)
        {
            enemyDirectionSprite.sprite = Four;
        }
        else if (direction == 5)
        {
            enemyDirectionSprite.sprite = Five;
        }
        else if (direction == 6)
        {
            enemyDirectionSprite.sprite = Six;
        }
        else if (direction == 7)
        {
            enemyDirectionSprite.sprite = Seven;
        }
        else if (direction == 8)
        {
            enemyDirectionSprite.sprite = Eight;
        }
    }
 
    void Update()
    {
        // The timer is checked before it is reduced, so the frame that re-picks does not subtract.
        // With a 2 second timer, a new pick comes about 2 seconds plus one frame after the last.
        if (resetDirectionTimer <= 0)
        {
            direction = UnityEngine.Random.Range(1, 9);
            resetDirectionTimer = resetDirectionTimerSave;
            if (direction == 1)
            {
                enemyDirectionSprite.sprite = One;
            }
            else if(direction == 2)
            {
                enemyDirectionSprite.sprite = Two;
            }
            else if(direction == 3)
            {
                enemyDirectionSprite.sprite = Three;
            }
            else if(direction == 4)
            {
                enemyDirectionSprite.sprite = Four;
            }
            else if(direction == 5)
            {
                enemyDirectionSprite.sprite = Five;
            }
            else if(direction == 6)
            {
                enemyDirectionSprite.sprite = Six;
            }
            else if(direction == 7)
            {
                enemyDirectionSprite.sprite = Seven;
            }
            else if(direction == 8)
            {
                enemyDirectionSprite.sprite = Eight;
            }
        }

        else
        {
            resetDirectionTimer -= Time.deltaTime;
        }
    }
}
