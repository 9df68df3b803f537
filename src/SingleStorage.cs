/*
 * Returns XML content by name. It prefers a downloaded copy at persistentDataPath/<name>.xml when
 * that file exists and Context.DownloadingFile is set, and otherwise uses the bundled Resources
 * text asset.
 */
using UnityEngine;
using System.IO;


public static class SingleStorage
{
	public static TextReader GetPathToFile(string nameFile)
	{

		string PathToFile = Application.persistentDataPath + "/" + nameFile + ".xml";
		string pathFile = nameFile;
		TextReader reader = null;
		if(File.Exists(PathToFile) && Net.Galreto.Warbots.Context.DownloadingFile)
		{

			// The whole file is read and closed before returning, so the caller's StringReader
			// holds no file handle.
			StreamReader sr =new StreamReader(PathToFile);
			string xmlValue =sr.ReadToEnd();
			sr.Close();
			pathFile = PathToFile;
			reader = new StringReader(xmlValue);


		}else
		{
			// Resources.Load takes the bare name, with no ".xml" extension.
			TextAsset text = Resources.Load(nameFile) as TextAsset;
			reader = new StringReader(text.text);
		}

		return reader;
	}
}
