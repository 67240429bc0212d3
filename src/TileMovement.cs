using UnityEngine;

public class TileMovement : MonoBehaviour
{
  [Header("Game Settings")]

  [Tooltip("The empty slot.")]
  public Transform emptySlot;

  [Tooltip("The defined mask for the tiles.")]
  public LayerMask tilesMask;

  [Header("Sound")]

  [Tooltip("Tile movement sound.")]
  public AudioSource tileMovementSound;

  //Variables to store position of the empty space
  float posX;
  float posY;

  int numberMoves;

  bool canMove;

  ImageSplit imageSplitScript;

  void Awake()
  {
    imageSplitScript = GetComponent<ImageSplit>();
  }

  public void TouchCollision(Vector2 touchPosition)
  {
    //There is no interaction with tiles while the game is paused
    if (!canMove)
    {
      return;
    }

    //Convert touch position from screen space to world space
    //Always indexated to the camera
    Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, 0));

    //Detect collider in world space
    Collider2D coll = Physics2D.OverlapPoint(new Vector2(touchPos.x, touchPos.y), tilesMask);

    //If there is a hit
    //If the position is adjacent to the empty space, swap its position with the empty space position
    if (coll && Vector3.Distance(coll.gameObject.transform.position, emptySlot.position) == imageSplitScript.GetTileDistance())
    {
      //Plays sound
      tileMovementSound.Play(0);

      //Count the number of tile swaps
      numberMoves ++;

      //Temporarily stocking position of the tile to swap
      posX = coll.gameObject.transform.position.x;
      posY = coll.gameObject.transform.position.y;

      //Filling in the blank space with the tile
      coll.gameObject.transform.position = new Vector3 (emptySlot.position.x , emptySlot.position.y , coll.gameObject.transform.position.z);

      emptySlot.position = new Vector3 (posX , posY , emptySlot.position.z);
    }

    //Do nothing if nothing hit
  }

  public int GetNumberMoves()
  {
    return numberMoves;
  }

//Can player move tiles or not
  public void CanMove(bool canMove)
  {
    this.canMove = canMove;
  }
}
