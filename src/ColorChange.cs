using UnityEngine;
using UnityEngine.UI;

public class ColorChange : MonoBehaviour {
    [Header("Game Settings")]
    [Tooltip("The mask used by the parts that can be painted.")]
    public LayerMask partsMask;

    private Color chosenColor = Color.white;
    private bool canPaint;

    //To be called by the palette buttons, with the image showing their color
    public void ChooseColor(Image colorButton) {
        chosenColor = colorButton.color;
    }

    //Paints the touched part with the chosen color
    public void Paint(Vector2 touchPosition) {
        if(!canPaint) {
            return;
        }
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 0));
        Collider2D part = Physics2D.OverlapPoint(new Vector2(touchPos.x, touchPos.y), partsMask);
        if(part) {
            part.GetComponent<Renderer>().material.color = chosenColor;
        }
    }

    public void CanPaint(bool canPaint) {
        this.canPaint = canPaint;
    }
}
