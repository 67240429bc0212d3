/*
 * Each frame, rightChosen is set to whether this object's material color equals rightColor.
 */
using UnityEngine;

public class ColorRight : MonoBehaviour {
    [Header("Game Settings")]
    [Tooltip("The correct color for the piece.")]
    public Color rightColor;
    [Tooltip("To verify the win condition.")]
    public bool rightChosen;
	
    void Start() {
        rightChosen = false;
    }
	
    void Update() {
        // Color equality here requires all four channels to match exactly.
        if (GetComponent<Renderer>().material.color == rightColor) {
            rightChosen = true;
        }
		else {
            rightChosen = false;
        }
    }
}
