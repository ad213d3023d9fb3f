/*
 * Saves and loads any serializable TBModel subclass with BinaryFormatter, one file per name under
 * Application.persistentDataPath. Save replaces the whole file. Update returns a fresh object read
 * from the file, and File.OpenRead throws when the file is missing, so check IsGenerated first.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Base of the models saved to files in Application.persistentDataPath.
/// </summary>
[System.Serializable]
public class TBModel
{
}

public class TBModelGeneric<T> where T : TBModel
{
	private static string path(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	public static bool IsGenerated(string fileName)
	{
		return File.Exists(path(fileName));
	}

	public static void Save(T model, string fileName)
	{
		using (FileStream stream = File.Create(path(fileName)))
		{
			new BinaryFormatter().Serialize(stream, model);
		}
	}

	public static T Update(string fileName)
	{
		using (FileStream stream = File.OpenRead(path(fileName)))
		{
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}
}
