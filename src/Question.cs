using SQLite4Unity3d;

// Data structure for questions
// All subjects are linked to their id by the subjects table.
public class Question
{
	public Question()
	{
	}

	[PrimaryKey, AutoIncrement]
	public int id { get; set; }
	public int subject { get; set; }
	public string question { get; set; }
	/// <summary>
	/// Refers to an Answer id, not to the answer's position.
	/// </summary>
	public int trueAnswerId { get; set; }
	public int difficulty {get; set;}
	/// <summary>
	/// Stored as 0 or 1; queries select unused questions with used == 0.
	/// </summary>
	public int used { get; set; }


	public override string ToString()
	{
		return string.Format("[Question: Id={0}, Subject={1},  Question={2}, TrueAnswer={3}, Difficulty={4}, Used={5}]", id, subject, question, trueAnswerId, difficulty,used);
	}
}
