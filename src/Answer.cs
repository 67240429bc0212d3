/*
 * SQLite row model for an answer: auto-incremented primary key id, qId and answer text.
 */
using SQLite4Unity3d;

public class Answer
{

	[AutoIncrement][PrimaryKey]
	public int id { get; set; }
	public int qId { get; set; }
	public string answer { get; set; }

	public override string ToString ()
	{
		return string.Format ("[Subject: Id={0}, qId={1}, Subject={2}]", id, qId, answer);
	}
}
