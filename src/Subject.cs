/*
 * Holds one SQLite4Unity3d table row: an auto-numbered integer key and a text value.
 */
using SQLite4Unity3d;
using UnityEngine;

public class Subject
{
	public Subject()
	{
	}

    /// <summary>
    /// The database assigns id on insert.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int id { get; set; }
	public string subject { get; set; }

	public override string ToString()
	{
		return string.Format("[Subject: Id={0}, Subject={1}]", id, subject);
    }
}
