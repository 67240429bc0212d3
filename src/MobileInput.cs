using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Touch begin have happened, a finger just touch the screen.
/// </summary>
[Serializable]
public class TouchStartEvent : UnityEvent<Vector2> { }

/// <summary>
/// Touch continues to move in the screen.
/// </summary>
[Serializable]
public class TouchContinuesEvent : UnityEvent<Vector2, Vector2> { }

/// <summary>
/// Touch end have happened, a finger just left the screen.
/// </summary>
[Serializable]
public class TouchEndEvent : UnityEvent<Vector2, Vector2> { }

/// <summary>
/// It can be used for short tap or touches.
/// </summary>
[Serializable]
public class TapEvent : UnityEvent<Vector2> { }

/// <summary>
/// A touch kept in place on the screen for some time.
/// </summary>
[Serializable]
public class HoldEvent : UnityEvent<Vector2> { }

/// <summary>
/// End the holding execution.
/// </summary>
[Serializable]
public class HoldEndEvent : UnityEvent<Vector2> { }

/// <summary>
/// The player can drag over the screen without touch a button or an arrow.
/// </summary>
[Serializable]
public class DragEvent : UnityEvent<Vector2, Vector2> { }

/// <summary>
/// End the dragging execution.
/// </summary>
[Serializable]
public class DragEndEvent : UnityEvent<Vector2, Vector2> { }

/// <summary>
/// Swipes at any direction executes the same behaviour of pressing one button.
/// </summary>
[Serializable]
public class SwipeEvent : UnityEvent<Vector2, int> { }

/// <summary>
/// Simulate mobile input controls on the PC.
/// </summary>
public class MobileInput : MonoBehaviour
{
    /// <summary>
    /// The direction up identifier.
    /// </summary>
    public const byte DIRECTION_UP = 0;

    /// <summary>
    /// The direciton right identifier.
    /// </summary>
    public const byte DIRECTION_RIGHT = 1;

    /// <summary>
    /// The direction down identifier.
    /// </summary>
    public const byte DIRECTION_DOWN = 2;

    /// <summary>
    /// The direction left identifier.
    /// </summary>
    public const byte DIRECTION_LEFT = 3;

    /// <summary>
    /// The mid screen text field.
    /// </summary>
    [Tooltip("The mid screen text field."), Header("UI")]
    public Text midText;

    /// <summary>
    /// True if it should simulate the mouse as a touch input.
    /// </summary>
    [Tooltip("True if it should simulate the mouse as a touch input."), Header("Mobile Input Settings")]
    public bool simulateTouchWithMouse = true;

    /// <summary>
    /// The minimum time a person must touch the screen for it to be considered a swipe.
    /// </summary>
    [Tooltip("The minimum time a person must touch the screen for it to be considered a swipe.")]
    public float holdMinTime;

    /// <summary>
    /// The maximum time a person might touch the screen for it to be considered a swipe.
    /// </summary>
    [Tooltip("The maximum time a person might touch the screen for it to be considered a swipe.")]
    public float swipeMaxTime;

    /// <summary>
    /// The minimum distance a touch input needs to travel to be considered a swipe.
    /// </summary>
    [Tooltip("The minimum distance a touch input needs to travel to be considered a swipe.")]
    public float swipeMinDistance;

    /// <summary>
    /// The layers where touches should be ignored.
    /// </summary>
    [Tooltip("The layers where touches should be ignored.")]
    public LayerMask ignoreMask;

    /// <summary>
    /// The functions that will be invoked when a touch begin happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a touch begin happens.")]
    public TouchStartEvent touchStartFunctions;

    /// <summary>
    /// The functions that will be invoked when a touch continues, including the hold and drag functions.
    /// </summary>
    [Tooltip("The functions that will be invoked when a touch continues, including the hold and drag functions.")]
    public TouchContinuesEvent touchContinuesFunctions;

    /// <summary>
    /// The functions that will be invoked when a touch end happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a touch end happens.")]
    public TouchEndEvent touchEndFunctions;

    /// <summary>
    /// The functions that will be invoked when a tap happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a tap happens.")]
    public TapEvent tapFunctions;

    /// <summary>
    /// The functions that will be invoked when a hold happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a hold happens.")]
    public HoldEvent holdFunctions;

    /// <summary>
    /// The functions that will be invoked when a hold ends.
    /// </summary>
    [Tooltip("The functions that will be invoked when a hold ends.")]
    public HoldEndEvent holdEndFunctions;

    /// <summary>
    /// The functions that will be invoked when a drag happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a drag happens.")]
    public DragEvent dragFunctions;

    /// <summary>
    /// The functions that will be invoked when a drag ends.
    /// </summary>
    [Tooltip("The functions that will be invoked when a drag ends.")]
    public DragEndEvent dragEndFunctions;

    /// <summary>
    /// The functions that will be invoked when a swipe happens.
    /// </summary>
    [Tooltip("The functions that will be invoked when a swipe happens.")]
    public SwipeEvent swipeFunctions;

    /// <summary>
    /// Whether a touch has began or not.
    /// </summary>
    private bool touchBegan;

    /// <summary>
    /// The time the touch have initially begun.
    /// </summary>
    private float touchInitialTime;

    /// <summary>
    /// The initial position of the touch.
    /// </summary>
    private Vector2 touchInitialPosition;

    /// <summary>
    /// The mouse position in the last frame, to tell a held mouse that moved from one kept still.
    /// </summary>
    private Vector3 lastMousePosition;

    /// <summary>
    /// References to graphic raycaster to check if it the input was dispatched over a button.
    /// </summary>
    private GraphicRaycaster[] raycasters;

    /// <summary>
    /// Fetch any existing raycasters.
    /// </summary>
    private void Awake()
    {
        raycasters = FindObjectsOfType<GraphicRaycaster>();
    }

    /// <summary>
    /// Initialaze variables.
    /// </summary>
    private void Start()
    {
        touchBegan = false;
    }
    
    /// <summary>
    /// Check for any touches and call touch functions.
    /// </summary>
    private void Update()
    {
        foreach (Touch aTouch in Input.touches)
        {
            HandleTouch(aTouch.fingerId, aTouch.position, aTouch.phase);
        }

        if (Input.touchCount == 0 && simulateTouchWithMouse)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Input.mousePosition, Input.mousePosition == lastMousePosition ? TouchPhase.Stationary : TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Input.mousePosition, TouchPhase.Ended);
            }
            lastMousePosition = Input.mousePosition;
        }
    }

    /// <summary>
    /// Fire functions according to the touch position and phase.
    /// </summary>
    /// <param name="touchFingerId">The finger id.</param>
    /// <param name="touchPosition">The touch position.</param>
    /// <param name="touchPhase">The touch phase.</param>
    private void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        PointerEventData cursor = new PointerEventData(null);
        cursor.position = touchPosition;
        List<RaycastResult> raycastResults = new List<RaycastResult>();

        foreach (GraphicRaycaster aRaycaster in raycasters)
        {
            aRaycaster.Raycast(cursor, raycastResults);

            foreach (RaycastResult aRaycastResult in raycastResults)
            {
                int layerValue = 1 << aRaycastResult.gameObject.layer;
                if ((ignoreMask.value & layerValue) > 0)
                {
                    return;
                }
            }
        }

        switch (touchPhase)
        {
            case TouchPhase.Began:
                touchBegan = true;
                touchInitialTime = Time.time;
                touchInitialPosition = touchPosition;

                if (midText != null)
                {
                    midText.text = "Touch Began!";
                }
                touchStartFunctions.Invoke(touchInitialPosition);
                break;
            case TouchPhase.Moved:
                touchContinuesFunctions.Invoke(touchInitialPosition, touchPosition);

                if (midText != null)
                {
                    midText.text = "Drag or Swipe Position!";
                }
                dragFunctions.Invoke(touchInitialPosition, touchPosition);
                break;
            case TouchPhase.Stationary:
                touchContinuesFunctions.Invoke(touchInitialPosition, touchPosition);

                if (Time.time - touchInitialTime >= holdMinTime)
                {
                    if (Vector2.Distance(touchPosition, touchInitialPosition) < swipeMinDistance)
                    {
                        if (midText != null)
                        {
                            midText.text = "Hold Position!";
                        }
                        holdFunctions.Invoke(touchInitialPosition);
                    }
                }
                break;
            case TouchPhase.Canceled:
                touchBegan = false;
                
                if (midText != null)
                {
                    Debug.Log("Touch canceled: " + touchFingerId);
                }
                break;
            case TouchPhase.Ended:
                if (touchBegan)
                {
                    if (midText != null)
                    {
                        midText.text = "Touch Ended!";
                    }
                    touchEndFunctions.Invoke(touchInitialPosition, touchPosition);

                    if (Vector2.Distance(touchPosition, touchInitialPosition) >= swipeMinDistance)
                    {
                        if (Time.time - touchInitialTime < swipeMaxTime)
                        {
                            // Get the horizontal and vertical delta of the swipe.
                            float horizontalDelta = touchPosition.x - touchInitialPosition.x;
                            float verticalDelta = touchPosition.y - touchInitialPosition.y;

                            if (Mathf.Abs(horizontalDelta) > Mathf.Abs(verticalDelta))
                            {
                                // If the swipe is right.
                                if (horizontalDelta > 0)
                                {
                                    if (midText != null)
                                    {
                                        midText.text = "Swipe Right!";
                                    }
                                    swipeFunctions.Invoke(touchInitialPosition, DIRECTION_RIGHT);
                                }
                                // If the swipe is left.
                                else
                                {
                                    if (midText != null)
                                    {
                                        midText.text = "Swipe Left!";
                                    }
                                    swipeFunctions.Invoke(touchInitialPosition, DIRECTION_LEFT);
                                }
                            }
                            else if (Mathf.Abs(horizontalDelta) < Mathf.Abs(verticalDelta))
                            {
                                if (midText != null)
                                {
                                    midText.text = "Vertical Swipe!";
                                }

                                // If the swipe is up.
                                if (verticalDelta > 0)
                                {
                                    if (midText != null)
                                    {
                                        midText.text = "Swipe Up!";
                                    }
                                    swipeFunctions.Invoke(touchInitialPosition, DIRECTION_UP);
                                }
                                // If the swipe is down.
                                else
                                {
                                    if (midText != null)
                                    {
                                        midText.text = "Swipe Down!";
                                    }
                                    swipeFunctions.Invoke(touchInitialPosition, DIRECTION_DOWN);
                                }
                            }
                        }
                        else
                        {
                            if (midText != null)
                            {
                                midText.text = "Drag Ended!";
                            }
                            dragEndFunctions.Invoke(touchInitialPosition, touchPosition);
                        }
                    }
                    else
                    {
                        if (Time.time - touchInitialTime < holdMinTime)
                        {
                            if (midText != null)
                            {
                                midText.text = "Tap!";
                            }
                            tapFunctions.Invoke(touchInitialPosition);
                        }
                        else
                        {
                            if (midText != null)
                            {
                                midText.text = "Hold Ended!";
                            }
                            holdEndFunctions.Invoke(touchInitialPosition);
                        }
                    }
                }

                touchBegan = false;
                break;
        }
    }
}
