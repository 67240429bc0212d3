using System.Collections.Generic;
using UnityEngine;

public class ImageSplit : MonoBehaviour
{
  [Header("Image Settings")]

  [Tooltip("Image used in the background.")]
  public GameObject backgroundImage;

  [Tooltip("Image to be used in the game.")]
  public Texture2D source;

  [Tooltip("Number of squares per row.")]
  public int nSize;

  //private floats for calculations
  float tileWidth;
  float tileHeight;
  float tileDistance; //Pure separation between two tiles excluding its size

  //Temporary lists for tile instantiation
  List<GameObject> tileList;

  float posX;
  float posY;
  //Number of tiles
  int count;

  DesignWinVerification verifyScript;

  void Awake()
  {
    //Access the win script
    verifyScript = GameObject.Find("Tiles").GetComponent<DesignWinVerification>();
  }

  void Start()
  {
    tileList = new List<GameObject>();

    //Temporary list of tile numbers, for the inversion count
    List<int> tempList = new List<int>();

    //Add 2 to the camera's orgSize for each nSize bigger than 3
    Camera.main.transform.position = new Vector3 (-(nSize - 3) , nSize - 3 , -10);
    Camera.main.orthographicSize = 5.5f + (2 * (nSize - 3));

    //Background size modification
    Vector3 newBackgroundScale = backgroundImage.transform.localScale;
    newBackgroundScale.x = newBackgroundScale.x + (0.32f * (nSize - 3));
    newBackgroundScale.y = newBackgroundScale.y + (0.36f * (nSize - 3));
    backgroundImage.transform.localScale = newBackgroundScale;

    Vector3 newBackgroundPosition = backgroundImage.transform.localPosition;
    newBackgroundPosition.x = newBackgroundPosition.x - (1.25f * (nSize - 3));
    newBackgroundPosition.y = newBackgroundPosition.y + (0.94f * (nSize - 3));
    backgroundImage.transform.localPosition = newBackgroundPosition;

    //Calculate the width and heigth for each tile
    tileWidth = source.width / (float)nSize;
    tileHeight = source.height / (float)nSize;

    //Calculate the actual distance between two tiles
    tileDistance = source.height / 1000f;

    //Find the object Tiles in the editor
    GameObject tiles = GameObject.Find("Tiles");

    //Double for that goes through the entire height and width of the source
    for (int row = 0; row < nSize; row++)
    {
      for (int col = 0; col < nSize; col++)
      {
        //Ignore the bottom right tile for the puzzle assembly
        if (row == nSize - 1 && col == nSize - 1)
        {
          break;
        }

        //Create a rectangle with the corrent x, y and sprite sizes
        Sprite spr = Sprite.Create(source, new Rect(col * tileWidth, source.height - (row + 1) * tileHeight, tileWidth, tileHeight), new Vector2 (0.5f , 0.5f));

        //Instantiate an object for a sprite
        GameObject spriteObj = new GameObject();

        //Name it for division
        spriteObj.name = "Tile" + count;

        //Add the rectangle to the sprite renderer of the instantiated object
        SpriteRenderer sprRend = spriteObj.AddComponent<SpriteRenderer>();
        sprRend.sprite = spr;

        //Make it the child of the tiles GameObject
        spriteObj.transform.parent = tiles.transform;

        //Add a boxCollider and set its size to fit a tile collider
        spriteObj.AddComponent<BoxCollider2D>();
        spriteObj.transform.localScale = (new Vector2 (0.1f * nSize , 0.1f * nSize));

        //Defining the tag
        spriteObj.tag = "Tile";

        //Defining the layer
        spriteObj.layer = 9;

        //Add the TilePos script
        spriteObj.AddComponent<TilePos>();
        spriteObj.GetComponent<TilePos>().rightPos = TilePositioning(count);

        //Add the number to temporaryList
        tempList.Add(count);

        //Increment number
        count++;

        //Add the object to the tilelist
        tileList.Add(spriteObj);
      }
    }


    //Random assembly of our puzzle
    int[] arrayList = new int[(nSize * nSize) - 1];

    for (int i = 0; i < (nSize * nSize) - 1; i++)
    {
      //Random number from 0 to the length of the list
      int random = Random.Range(0, tileList.Count);

      //Instantiate the object corresponding to the number in the current position
      GameObject temp = tileList[random];

      //Move to a new position
      Vector2 newpos = TilePositioning(i);

      //Assign the new position
      temp.transform.position = new Vector3 (newpos.x , newpos.y , 0);

      //Assign the value inside the array
      arrayList[i] = tempList[random];

      //Remove from list
      tileList.RemoveAt(random);

      //Remove from the auxiliary list
      tempList.RemoveAt(random);
    }

    //Inversion count
    int inversions = 0;

    for (int i = 0; i < (nSize * nSize) - 1; i++)
    {
      for (int j = i + 1; j < (nSize * nSize) - 1; j++)
      {
        if (arrayList[i] > arrayList[j])
        {
          inversions++;
        }
      }
    }

    //If the number is odd change the place of 2 tiles
    if (inversions % 2 == 1)
    {
      //Instantiate both objects by saving them in a variable
      Transform first = tiles.transform.GetChild(arrayList[0]);
      Transform second = tiles.transform.GetChild(arrayList[1]);

      //Switch their positions
      Vector2 temp = first.position;
      first.position = second.position;
      second.position = temp;
    }

    //Assign the tiles to an array
    verifyScript.SetTiles();

    //Move empty space to its position
    GameObject.Find("Empty Space").transform.position = TilePositioning(nSize * nSize - 1);
  }

  Vector2 TilePositioning(int pos)
  {
    //Update the position according to the pos (number) of the tile
    //Start with the smallest possible x and y on the first coordinate
    posX = -tileDistance * (nSize - 2);
    posY = tileDistance * (nSize - 2);

    //Move tile from one position to the other
    for (int i = 1; i <= pos; i++)
    {
      //Reset x position and change y position when the tile is in the last column
      if (i % nSize == 0 && i != 0)
      {
        //Reset x position
        posX = -tileDistance * (nSize - 2);

        //Change y position
        //The tiles start at (-tileDistance * (nSize - 2) , tileDistance * (nSize - 2)) so 1 increment is enough to change the line
        posY -= tileDistance;
      }
      else
      {
        //Changes the position between each tile in horizontal
        posX += tileDistance;
      }
    }

    return new Vector2(posX, posY);
  }

  public float GetTileDistance()
  {
    return tileDistance;
  }
}
