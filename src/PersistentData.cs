using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Base of the saved data classes: the object is kept as XML, by the serializer of its own type,
/// in a file of the persistent data folder.
/// </summary>
public abstract class PersistentData
{
	/// <summary>
	/// Server rows are kept as object arrays, which may hold further arrays.
	/// </summary>
	static readonly Type[] KnownTypes = { typeof(object[]) };

	string fileName;

	protected PersistentData(string fileName)
	{
		this.fileName = fileName;
	}

	string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}

	/// <summary>
	/// Reads the saved object of this type, or null when there is none or it cannot be read.
	/// </summary>
	public PersistentData ReadXML()
	{
		string path = FilePath;
		if (!File.Exists(path))
			return null;

		try
		{
			using (FileStream stream = File.OpenRead(path))
			{
				return (PersistentData)new XmlSerializer(GetType(), KnownTypes).Deserialize(stream);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("Cannot read " + path + ": " + (e.InnerException ?? e).Message);
			return null;
		}
	}

	/// <summary>
	/// Writes this object to its file.
	/// </summary>
	public void WriteXML()
	{
		string path = FilePath;
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream stream = File.Create(path))
			{
				new XmlSerializer(GetType(), KnownTypes).Serialize(stream, this);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Cannot write " + path + ": " + (e.InnerException ?? e).Message);
		}
	}

	/// <summary>
	/// Same as WriteXML.
	/// </summary>
	public void Save()
	{
		WriteXML();
	}

	/// <summary>
	/// Removes the file.
	/// </summary>
	public void DeleteXML()
	{
		string path = FilePath;
		if (File.Exists(path))
			File.Delete(path);
	}
}
