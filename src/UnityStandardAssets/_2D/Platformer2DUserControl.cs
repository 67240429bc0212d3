/*
 * Drives the PlatformerCharacter2D automatically: each physics step it moves the character at
 * playerSpeed, whose sign is the direction, and passes on any jump requested since the last step.
 * Touch handling calls Jump and SwitchDirection, while StopPlayer and ContinuePlayer pause and
 * resume both this loop and the character's physics, also when the tutorial events fire. Escape
 * returns to the Map scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets._2D
{
    [RequireComponent(typeof (PlatformerCharacter2D))]
    public class Platformer2DUserControl : MonoBehaviour
    {
        [Header("Player Movement Settings")]
        [Tooltip("Can invert direction.")]
        public bool canInvertDirection = false;

        [Tooltip("The player movement speed.")]
        public float playerSpeed = 1f;
        
        private PlatformerCharacter2D m_Character;
        private bool m_Jump;
        bool playerShouldMove = true;

        private void Awake()
        {
            m_Character = GetComponent<PlatformerCharacter2D>();
        }

        private void Start()
        {
            if (GameSettings.tutorialScript != null)
            {
                // The tutorial start event passes a Vector2 that is ignored here.
                GameSettings.tutorialScript.tutorialStartFunctions.AddListener((Vector2 x) => { StopPlayer(); });

                GameSettings.tutorialScript.tutorialEndFunctions.AddListener(delegate { ContinuePlayer(); });
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackButton();
            }
        }

        private void FixedUpdate ()
        {
            // While stopped, m_Jump is kept, so a jump requested during a pause applies on resume.
            if (playerShouldMove)
            {
                bool crouch = false;

                // Pass all parameters to the character control script.
                m_Character.Move (playerSpeed, crouch, m_Jump);
                // The request is cleared after one step whether or not the character could jump,
                // so a press while airborne is dropped.
                m_Jump = false;
            }

        }

        public void BackButton()
        {
            SceneManager.LoadScene("Map");
        }

        /// <summary>
        /// Makes the player jump.
        /// </summary>
        public void Jump()
        {
            if (!m_Jump)
            {
                m_Jump = true;
            }
        }

        /// <summary>
        /// Switches the direction of the player if such is allowed.
        /// </summary>
        public void SwitchDirection()
        {
            if (canInvertDirection)
            {
                // Move flips the sprite from the sign of the speed, so negating it turns the
                // player around.
                playerSpeed = -playerSpeed;
            }
        }

        /// <summary>
        /// Stops the player's movement.
        /// </summary>
        public void StopPlayer()
        {
            // Disabling the animator freezes the pose; the character then zeroes velocity and
            // gravity and keeps the old velocity for ContinuePlayer.
            gameObject.GetComponent<Animator>().enabled = false;
            playerShouldMove = false;
            m_Character.StopPlayer();
        }

        /// <summary>
        /// Continues the player's movement.
        /// </summary>
        public void ContinuePlayer()
        {
            gameObject.GetComponent<Animator>().enabled = true;
            playerShouldMove = true;
            m_Character.ContinuePlayer();
        }
    }
}
