using System.Collections.Generic;
using UnityEngine;

public class CreateInventionPieces : MonoBehaviour

{
	[Header("Invention Settings")]
	[Tooltip("Spaces where pieces are to be placed")]
	public Transform MountingSpace;
	[Tooltip("Number of the invention to be assembled")]
	public byte inventionNumber;

	private int nPieces;

	private PatentWinVerification verifyScript;

	//All the inventions to be put together
	List<List<float[]>> inventions = new List<List<float[]>>();

	int x = -2,
		y = -2;

	//Read the file that contains all of the inventions
	private void ReadInventions()
	{
		inventions = new List<List<float[]>>();
		new InventionParse(Application.streamingAssetsPath + "/PatentMinigame/inventions.xml", inventions);
	}

	private void Awake()
	{
		verifyScript = GameObject.Find("Pieces").GetComponent<PatentWinVerification>();
	}

	//Set the pieces for an invention
	void Start()
	{
		ReadInventions();
		nPieces = inventions[inventionNumber].Count;

		//Where they are going to be placed in the hierarchy
		var pieces = GameObject.Find("Pieces");
		var mounting_spaces_root = GameObject.Find("Mounting Spaces");

		var blueprint = (GameObject)Instantiate(Resources.Load("Prefabs/Invention" + inventionNumber + "Blueprint"));
		blueprint.transform.position = new Vector3(0, 1.7f, 0);
		blueprint.name = "InventionBluePrint";

		for (byte i = 0; i < inventions[inventionNumber].Count; i++)
		{
			//Create the space with the coordinates of the blueprint
			Transform space = (Transform)Instantiate(MountingSpace, new Vector3(inventions[inventionNumber][i][0], inventions[inventionNumber][i][1], 0), Quaternion.identity);
			space.name = "Space" + i;
			space.transform.parent = mounting_spaces_root.transform;
		}

		for (byte i = 0; i < nPieces; i++)
		{
			var instantiated_piece = (GameObject) Instantiate(Resources.Load("Prefabs/Invention" + inventionNumber + "Piece" + i));
			instantiated_piece.transform.position = new Vector3(x, y, 0);
			instantiated_piece.transform.name = "Piece" + i;
			instantiated_piece.transform.parent = pieces.transform;

			//Rotate randomly in 90 degree increments (0, 1 or 2 * 90 degrees)
			instantiated_piece.transform.Rotate(0, 0, 90 * Random.Range(0, 3));
			instantiated_piece.transform.GetComponent<Placement>().place = GameObject.Find("Space" + i);
			
			if (x != 2)
				x += 2;
			else
			{
				x = -2;
				y -= 2;
			}
		}

		verifyScript.SetPieces();
	}
}
