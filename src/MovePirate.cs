using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Moves the game's player.
public class MovePirate : MonoBehaviour
{
    Animator m_Anim;					// Stores the animator component.  

    Rigidbody2D m_Rigidbody2D;			// Stores the Rigidbody component.    

    [Header("Player Settings")]    
    [Tooltip("The fastest the player can travel in the x axis.")]
    public float m_MaxSpeed = 10f;
    [Tooltip("The speed at which the player's moving.")]
    public float speed = 1.5f;
    [Tooltip("The time it takes for the pirate to disappear.")]
    public float timeToDisappear = 2f;    

    bool m_FacingRight = true;			// Stores whether or not the player is facing right.    

    void Awake()
    {
        m_Anim = GetComponent<Animator>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();

        StartCoroutine(MoveAndDisappear());
    }

    void HidePirate()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    IEnumerator MoveAndDisappear()
    {
        Invoke("HidePirate", timeToDisappear);

        while (true)
        {
            Move(speed);
            yield return null;
        }
    }

    void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    public void Move(float move)
    {
        // The Speed animator parameter is set to the absolute value of the horizontal input.
        m_Anim.SetFloat("Speed", Mathf.Abs(move));

        // Set the player's horizontal velocity.
        m_Rigidbody2D.velocity = new Vector2(move * m_MaxSpeed, m_Rigidbody2D.velocity.y);

        // If the input is moving the player right and the player is facing left...
        if (move > 0 && !m_FacingRight)
        {
            // ... flip the player.
            Flip();
        }
        // Otherwise if the input is moving the player left and the player is facing right...
        else if (move < 0 && m_FacingRight)
        {
            // ... flip the player.
            Flip();
        }
    }

    public void StopPlayer()
    {
		m_Rigidbody2D.velocity = Vector2.zero;
		m_Rigidbody2D.gravityScale = 0;
    }
}
