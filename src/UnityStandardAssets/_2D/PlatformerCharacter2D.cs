using UnityEngine;

namespace UnityStandardAssets._2D
{
    public class PlatformerCharacter2D : MonoBehaviour
    {
        [Header("Player Settings")]
        [Tooltip("The fastest the player can travel in the x axis.")]
        public float m_MaxSpeed = 10f;
        
        [Tooltip("Amount of force added when the player jumps.")]
        public float m_JumpForce = 400f;
        
        [Tooltip("Amount of maxSpeed applied to crouching movement. 1 = 100%")]
        [Range(0, 1)] public float m_CrouchSpeed = .36f;

        [Tooltip("Whether or not a player can steer while jumping.")]
        public bool m_AirControl = false;

        [Tooltip("A mask determining what is ground to the character.")]
        public LayerMask m_WhatIsGround;

        [Tooltip("Sound for jumping")]
        public AudioSource jumpSound;

        [Tooltip("The functions that will be invoked when an obstacle collides with the player.")]
        public ObstacleCollision obstacleCollisionFunctions;

        [Tooltip("The functions that will be invoked when a pickup is collected by the player.")]
        public PickupCollection pickupCollectionFunctions;

        const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
        bool m_FacingRight = true;  // For determining which way the player is currently facing.
        Transform m_GroundCheck;    // A position marking where to check if the player is grounded.
        bool m_Grounded;            // Whether or not the player is grounded.
        const float k_CeilingRadius = .01f; // Radius of the overlap circle to determine if the player can stand up
        Transform m_CeilingCheck;   // A position marking where to check for ceilings
        Animator m_Anim;            // Reference to the player's animator component.
        Rigidbody2D m_Rigidbody2D;

        Vector2 previousVelocity;

        private void Awake()
        {
            // Setting up references.
            m_GroundCheck = transform.Find("GroundCheck");
            m_CeilingCheck = transform.Find("CeilingCheck");
            m_Anim = GetComponent<Animator>();
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void FixedUpdate()
        {
            m_Grounded = false;

            // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
            // This can be done using layers instead but Sample Assets will not overwrite your project settings.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);

            foreach (Collider2D col in colliders)
            {
                if (col.gameObject != gameObject)
                {
                    m_Grounded = true;
                }
            }

            m_Anim.SetBool("Ground", m_Grounded);

            // Set the vertical animation
            m_Anim.SetFloat("vSpeed", m_Rigidbody2D.velocity.y);
        }

        private void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.gameObject.CompareTag("Obstacle"))
            {
                obstacleCollisionFunctions.Invoke(coll);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Pickup"))
            {
                other.gameObject.SetActive(false);
                pickupCollectionFunctions.Invoke(other);
            }
        }

        private void Flip()
        {
            // Switch the way the player is labelled as facing.
            m_FacingRight = !m_FacingRight;

            // Multiply the player's x local scale by -1.
            Vector3 theScale = transform.localScale;
            theScale.x *= -1;
            transform.localScale = theScale;
        }

        /// <summary>
        /// Moves the player around.
        /// </summary>
        /// <param name="move">The level of motion 1 to the right and -1 to the left.</param>
        /// <param name="crouch">True if he's crouching (not used).</param>
        /// <param name="jump">True if he should jump.</param>
        public void Move(float move, bool crouch, bool jump)
        {
            // If crouching, check to see if the character can stand up
            if (!crouch && m_Anim.GetBool("Crouch"))
            {
                // If the character has a ceiling preventing them from standing up, keep them crouching
                if (Physics2D.OverlapCircle(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround))
                {
                    crouch = true;
                }
            }

            // Set whether or not the character is crouching in the animator
            m_Anim.SetBool("Crouch", crouch);

            //only control the player if grounded or airControl is turned on
            if (m_Grounded || m_AirControl)
            {
                // Reduce the speed if crouching by the crouchSpeed multiplier
                move = (crouch ? move*m_CrouchSpeed : move);


                // The Speed animator parameter is set to the absolute value of the horizontal input.
                m_Anim.SetFloat("Speed", Mathf.Abs(move));

                // Move the character
                m_Rigidbody2D.velocity = new Vector2(move*m_MaxSpeed, m_Rigidbody2D.velocity.y);

                // If the input is moving the player right and the player is facing left...
                if (move > 0 && !m_FacingRight)
                {
                    Flip();
                }
                // Otherwise if the input is moving the player left and the player is facing right...
                else if (move < 0 && m_FacingRight)
                {
                    Flip();
                }
            }

            // If the player should jump...
            if (m_Grounded)
            {
                if (jump && m_Anim.GetBool("Ground"))
                {
                    if (Mathf.Abs(m_Rigidbody2D.velocity.y) < 0.5f)
                    {
                        jumpSound.Play();

                        m_Grounded = false;
                        m_Anim.SetBool("Ground", false);
                        m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
                    }
                }
            }
        }

        /// <summary>
        /// Stops the player's movement.
        /// </summary>
        public void StopPlayer()
        {
            previousVelocity = m_Rigidbody2D.velocity;
            m_Rigidbody2D.velocity = Vector2.zero;
            m_Rigidbody2D.gravityScale = 0;
        }

        /// <summary>
        /// Continues the player's movement.
        /// </summary>
        public void ContinuePlayer()
        {
            m_Rigidbody2D.gravityScale = 3f;
            m_Rigidbody2D.velocity = previousVelocity;
        }
    }
}
