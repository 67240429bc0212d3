using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

//This reads all inventions' spaces from the file "inventions.xml".
public class InventionParse
{
	string inventionFile,
		   currentPosition;

	List<List<float[]>> inventions;
	float[] tempPos;
	
	public InventionParse(string inventionFile, List<List<float[]>> inventions)
	{
		this.inventionFile = inventionFile;
		this.inventions = inventions;
		ReadFile();
	}

	void ReadFile()
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;

		//Verify if it is mobile to use WWW
		if (Application.platform == RuntimePlatform.Android)
		{
			WWW reader = new WWW(inventionFile);

			//Returns the reader only when it is done!
			while (!reader.isDone) { }

			Debug.Log(reader.text);
			doc.LoadXml(reader.text);
		}
		//If not then load the file normally
		else doc.Load(inventionFile);

		XmlElement root = doc.DocumentElement;

		//Gets all invention elements
		XmlNodeList invElms = root.ChildNodes;

		//In a list gets all the coordinates of the space kept in an array
		foreach (XmlNode elm in invElms)
		{
			var positionList = new List<float[]>();

			//Position elements are the ones holding numbers
			foreach (XmlNode pos in elm.ChildNodes)
			{
				tempPos = new float[2];
				byte i = 0;

				foreach (XmlNode coord in pos.ChildNodes)
				{
					currentPosition = coord.InnerText;
					tempPos[i] = float.Parse(currentPosition, CultureInfo.InvariantCulture);
					i++;
				}

				positionList.Add(tempPos);
			}

			inventions.Add(positionList);
		}
	}
}
