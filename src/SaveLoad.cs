/*
 * Saves and restores one Vector3 record, either as three PlayerPrefs floats or as a
 * comma-separated line in a file under a Resources folder. Start picks the store from
 * useplayerprefs, loads the record and spawns a RecordPosition copy at that point. WriteRecord
 * later overwrites it. In file mode, Start must run before WriteRecord because it sets Filepath.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class SaveLoad : MonoBehaviour
{
	private string Filepath;

	public Vector3 savedposition;

	public string filename;

	public string loadedString;

	private Vector3 position;

	public List<string> pos;

	public GameObject RecordPosition;

	public bool useplayerprefs;

	public string recordstring;
    
	private void Start()
	{
		if (this.useplayerprefs)
		{
			// The key holding 1 marks that a record exists. For example, recordstring "Best" uses
			// the keys Best, BestX, BestY and BestZ.
			if (PlayerPrefs.HasKey(this.recordstring))
			{
				Vector3 recorded = new Vector3(PlayerPrefs.GetFloat(this.recordstring + "X"), PlayerPrefs.GetFloat(this.recordstring + "Y"), PlayerPrefs.GetFloat(this.recordstring + "Z"));
				this.savedposition = recorded;
				UnityEngine.Object.Instantiate(this.RecordPosition, recorded, base.transform.rotation);
			}
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			// In the editor the folder sits inside the project's data path, and elsewhere in
			// persistentDataPath.
			this.Filepath = Application.dataPath + "/Resources/";
			if (!Directory.Exists(this.Filepath))
			{
				Directory.CreateDirectory(this.Filepath);
			}
			this.savedposition = this.LoadedRecord();
		}
		else
		{
			this.Filepath = Application.persistentDataPath + "/Resources/";
			if (!Directory.Exists(this.Filepath))
			{
				Directory.CreateDirectory(this.Filepath);
			}
			this.savedposition = this.LoadedRecord();
		}
	}
    
	public void WriteRecord(Vector3 position)
	{
		if (this.useplayerprefs)
		{
			PlayerPrefs.SetInt(this.recordstring, 1);
			PlayerPrefs.SetFloat(this.recordstring + "X", position.x);
			PlayerPrefs.SetFloat(this.recordstring + "Y", position.y);
			PlayerPrefs.SetFloat(this.recordstring + "Z", position.z);
		}
		else
		{
			// Written in the invariant culture, so a decimal comma never adds separators that the
			// later split on ',' cannot tell apart.
			string line = position.x.ToString(CultureInfo.InvariantCulture) + "," + position.y.ToString(CultureInfo.InvariantCulture) + "," + position.z.ToString(CultureInfo.InvariantCulture);
			string path = this.Filepath + this.filename;
			// This constructor replaces any existing file, so only the latest record is kept.
			StreamWriter streamWriter = new StreamWriter(path);
			streamWriter.WriteLine(line);
			streamWriter.Flush();
			streamWriter.Dispose();
		}
	}

	/// <summary>
	/// With no file, this returns the position field unchanged (zero at first) and spawns nothing.
	/// </summary>
	public Vector3 LoadedRecord()
	{
		if (File.Exists(this.Filepath + this.filename))
		{
			StreamReader streamReader = new StreamReader(this.Filepath + this.filename);
			string contents = streamReader.ReadToEnd();
			streamReader.Dispose();
			// On Windows WriteLine ends the line with "\r\n", so "\r" stays on the z field, which
			// float.Parse skips as trailing whitespace.
			string[] lines = contents.Split('\n');
			this.loadedString = lines[0];
			string[] fields = this.loadedString.Split(',');
			this.pos.Clear();
			for (int i = 0; i < fields.Length; i++)
			{
				this.pos.Add(fields[i]);
			}
			// Only the first three fields are read, so a line with fewer than three fields throws
			// here and extra fields are ignored.
			this.position.x = float.Parse(this.pos[0], CultureInfo.InvariantCulture);
			this.position.y = float.Parse(this.pos[1], CultureInfo.InvariantCulture);
			this.position.z = float.Parse(this.pos[2], CultureInfo.InvariantCulture);
			UnityEngine.Object.Instantiate(this.RecordPosition, this.position, base.transform.rotation);
		}
		return this.position;
	}
}
