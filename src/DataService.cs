using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SQLite4Unity3d;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

// This class in charge of everything database-related
public class DataService
{
	private SQLiteConnection _connection;

	/// <summary>
	/// Initializes the connection to the database.
	/// </summary>
	/// <param name="dbNames">Names of the databases.</param>
	/// <param name="selectedDatabase">Index of the database to connect to.</param>
	public DataService(string[] dbNames, int selectedDatabase) 
	{
        // In the editor the database is opened straight from StreamingAssets, so there is no
        // version check and no copy, and edits to that file take effect at once.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            // selectedDatabase must be a valid index into dbNames, or the array access throws.
            string filepath = string.Format("{0}/{1}", Application.streamingAssetsPath, dbNames[selectedDatabase]);
            _connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadWrite, false);
        }
        else
        {
            // path to db
            string filepath = string.Format("{0}/{1}", Application.persistentDataPath, dbNames[selectedDatabase]);
            // latest version shipped with the application
            int latestDBVersion = GetLatestDBVersion();

            // Any mismatch with the stored version, newer or older, recopies every database in
            // dbNames, not just the selected one, and replaces whatever those persistent copies
            // held, including the used flags.
            if (!IsDBUpToDate(latestDBVersion))
            {
                Debug.Log("Key exists?: " + PlayerPrefs.HasKey("DatabaseVersion"));
                for (int i = 0; i < dbNames.Length; i++)
                {
                    CopyDB(dbNames[i]);
                }
                // The version is stored only after every copy has finished, so if a copy throws,
                // the old number stays and the next launch tries again.
                PlayerPrefs.SetInt("DatabaseVersion", latestDBVersion);
                Debug.Log("New version: " + PlayerPrefs.GetInt("DatabaseVersion"));
                Debug.Log("Database updated.");
            }
            else
            {
                Debug.Log("Database is up to date.");
            }

            // The connection is opened after copying, so it always points at the fresh file.
            _connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadWrite, false);
        }
    }

    /// <summary>
    /// Function waiting for the file to finish being extracted.
    /// Used for Android (or other platforms where .db is inside the application).
    /// </summary>
    /// <returns><c>true</c> if unpacker's done; throws if the unpacker timed out.</returns>
    /// <param name="unpacker">The WWW file waiting. Should be the file extracting itself.</param>
    private bool WaitForUnpack(WWW unpacker)
    {
        // Spins on the calling thread without yielding, blocking for up to 5000 ms. It returns
        // true or throws, never false.
        Stopwatch stopWatch = Stopwatch.StartNew();
        while (!unpacker.isDone)
        {
            if(stopWatch.ElapsedMilliseconds > 5000)
            {
                throw new Exception("Could not open " + unpacker.url + " because it took too long.");
            }
        }
        stopWatch.Stop();
        return true;
    }

    /// <summary>
    /// Get the latest database version from the corresponding location of the latest database version file on different operating systems.
    /// </summary>
    /// <returns>The latest DB version.</returns>
    private int GetLatestDBVersion()
    {
        string file = null;
        // On Android StreamingAssets sits inside the apk, so it has to be read through WWW rather
        // than File.
        if (Application.platform == RuntimePlatform.Android)
        {
            // db inside apk
            // have to wait for the extraction to finish
            WWW code = new WWW(string.Format("{0}/{1}", Application.streamingAssetsPath, "databaseVersion.txt"));
            if (!WaitForUnpack(code))
            {
                throw new Exception("WaitForUnpack");
            }
            file = code.text;
            code.Dispose();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // db in Raw folder
            file = File.ReadAllText(string.Format("{0}/Raw/{1}", Application.dataPath, "databaseVersion.txt"));
        }
        else
        {
            // other platforms
            file = File.ReadAllText(string.Format("{0}/{1}", Application.streamingAssetsPath, "databaseVersion.txt"));
        }
        if (file == null)
        {
            throw new Exception("Aplication Platform is not supported.");
        }

        // The file must hold a single integer. int.Parse accepts surrounding whitespace such as a
        // trailing newline but throws on anything else.
        return int.Parse(file);
    }

    /// <summary>
    /// Function that checks if the current database version is up to date.
    /// </summary>
    /// <returns><c>true</c> if the current database is up to date, otherwise <c>false</c>.</returns>
    /// <param name="latestDBVersion">The latest version of the database available to us.</param>
    private bool IsDBUpToDate(int latestDBVersion)
    {
        // A first install reads the default 0, so the bundled version must not be 0 for the
        // initial copy to happen.
        int currentDBVersion = PlayerPrefs.GetInt("DatabaseVersion", 0);

        Debug.Log(currentDBVersion + " == " + latestDBVersion);
        return currentDBVersion == latestDBVersion;
    }

    /// <summary>
    /// Update the current database to the latest one.
    /// </summary>
    /// <param name="dbName">Name of the database.</param>
    private void CopyDB(string dbName)
    {
        // db final/new location of the file
        string dest = string.Format("{0}/{1}", Application.persistentDataPath, dbName);

        // Only Android, iOS and Windows Store players are handled; any other player platform
        // throws.
        if (Application.platform == RuntimePlatform.Android)
        {
            // db inside apk
            // have to wait for the extraction to finish
            WWW dbUnpacker = new WWW(string.Format("{0}/{1}", Application.streamingAssetsPath, dbName));
            if (!WaitForUnpack(dbUnpacker))
            {
                return;
            }
            // WriteAllBytes replaces any existing file at the destination.
            File.WriteAllBytes(dest, dbUnpacker.bytes);
            dbUnpacker.Dispose();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // this is the path to your StreamingAssets in iOS
            // db is in Raw folder
            string src = string.Format("{0}/Raw/{1}", Application.dataPath, dbName);
            File.Copy(src, dest, true);
        }
        else if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            // we are running in Windows Store
            // db is in StreamingAssets
            string src = string.Format("{0}/{1}", Application.streamingAssetsPath, dbName);
            File.Copy(src, dest, true);
        }
        else
        {
            // others (which shouldn't happen) platforms
            throw new Exception("Aplication Platform is not supported.");
        }
    }

	/// <summary>
	/// Get all available questions.
	/// </summary>
	/// <returns>An enumerable that has all available questions.</returns>
	public IEnumerable<Question> GetAllQuestions()
	{
		// Table queries are lazy, so each enumeration runs the SQL again. Count() followed by
		// ElementAt() means two queries.
		return _connection.Table<Question>();
	}

    /// <summary>
    /// Gets all the questions of a subject.
    /// </summary>
    /// <returns>The enum'rable of all the questions of that subject.</returns>
    /// <param name="subject">Subject.</param>
	public IEnumerable<Question> GetQuestionsBySubject(int subject) 
	{
		return _connection.Table<Question>().Where(x => x.subject.Equals(subject));
	}

	/// <summary>
	///  Get a question by id.
	/// </summary>
	/// <returns>The question.</returns>
	/// <param name="n">The id of the question.</param>
	public IEnumerable<Question> GetQuestionN(int n)
	{
		// Yields zero or one row; an unknown id gives an empty sequence.
		return _connection.Table<Question>().Where(x => x.id == n);
	}

	/// <summary>
	/// Get the awnsers of the question.
	/// </summary>
	/// <returns>An enumerable that has the answers of that question.</returns>
	/// <param name="n">The id of the question you want the answers from.</param>
	public IEnumerable<Answer> GetQuestionNAnswers(int n)
	{
		return _connection.Table<Answer>().Where(x => x.qId == n);
	}

    /// <summary>
    /// Gets a subject by its name.
    /// </summary>
    /// <returns>The subject.</returns>
    /// <param name="s">The name of the subject.</param>
	public IEnumerable<Subject> GetSubject(string s)
	{
		return _connection.Table<Subject>().Where(x => x.subject.Equals(s));
	}

	/// <summary>
	/// Get all unused questions.
	/// </summary>
	/// <returns>An enumerable that has all unused questions.</returns>
	public IEnumerable<Question> GetAllUnusedQuestions()
	{
		return _connection.Table<Question>().Where(x => x.used == 0);
	}

	/// <summary>
	/// Gets the unused questions by their subject.
	/// </summary>
	/// <returns>The unused questions by subject.</returns>
	/// <param name="subject">The subject of the question.</param>
	public IEnumerable<Question> GetUnusedQuestionsBySubject(int subject)
	{
		return _connection.Table<Question>().Where(x => x.subject.Equals(subject)).Where( x=> x.used == 0);
	}

	/// <summary>
	/// Gets the unused questions by their subject or the generic subject.
	/// </summary>
	/// <returns>The unused questions by subject or generic.</returns>
	/// <param name="subject">The subject of the question.</param>
	/// <param name="genericSubject">The generic subject id.</param>
	public IEnumerable<Question> GetUnusedQuestionsBySubjectOrGeneric(int subject, int genericSubject)
	{
		return _connection.Table<Question>().Where(x => x.subject.Equals(subject) || x.subject.Equals(genericSubject)).Where( x=> x.used == 0);
	}

	/// <summary>
	/// Sets the question as used.
	/// </summary>
	/// <param name="n">The id of the question.</param>
	public void SetQuestionNUsed(int n) 
	{
		// The id is bound as a parameter. An id that does not exist updates no rows.
		_connection.Execute("UPDATE Question SET used = 1 WHERE id = ?", n);
	}

	/// <summary>
	/// Sets all questions to unused.
	/// </summary>
	public void SetAllQuestionsUnused()
	{
		// Resets every question in every subject.
		_connection.Execute("UPDATE Question SET used = 0");
	}
}
