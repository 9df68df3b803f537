/*
 * Synchronises game data files in the persistent data folder with a server before the game
 * continues. Start creates a ServiceLoadingFile, and the stages run as a callback chain on it.
 * First GameVersion.xml sets the required client version. Then the manifest for this bundle
 * version is compared with the stored one by path and md5, stale files are deleted and missing or
 * changed files are downloaded one by one. Each stage points OnLoadingComplete at the next
 * handler. The stored manifest is replaced only after every download succeeds.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Information;
using UnityEngine;
using System.IO;

public class LoadingWWW : MonoBehaviour
{
    private ServiceLoadingFile LoadingFile;

    private const string mNameFileVersion = "version.xml";

    private List<InformationXml> mFileStorage;

    private List<InformationXml> mFileLoading;

    /// <summary>
    /// Download queue: element 0 is the file currently being fetched, and it is removed only after
    /// it has been written.
    /// </summary>
    private List<InformationXml> mvNewFileToLoading;

    private string mNewVersionFile;

    public LoadingProgressBarController LoadingProgressBarController;

    private WWW www;

    private float LastLoadingData = 0;

    private float FullSizeLoadingData = 0;

    private float LoadingData;

    private List<string> mvList;

    /// <summary>
    /// Total attempts allowed: with 3, two failures retry and the third gives up. The counter
    /// resets only in Start and when file downloads begin, so all files of one batch share the
    /// retries.
    /// </summary>
    private int mMaxRepeatDownloadFile = 3;

    private int mRepeatDownloadFile = 0;

    // Use this for initialization
    void Start () {
        string mNewVersionFile = BundleVersionXML.GetVersion();
        Debug.Log("Start Loading := version.xml");
        Debug.Log("Bundle Version := " + mNewVersionFile);
        LoadingFile = gameObject.AddComponent<ServiceLoadingFile>();
        LoadingFile.OnLoadingError = OnLoadingError;

        LoadingGameVersion();
        mRepeatDownloadFile = 0;
	}

    private void LoadingGameVersion() {
        LoadingFile.SetRootURL("http://game-data.example/");
        LoadingFile.LoadFile("GameVersion.xml");
        LoadingFile.OnLoadingComplete = OnLoadingFileGameVersion;
    }

    private void OnLoadingFileGameVersion(string fileName, string file) {
        ReadGameVersionXML.Init(file);
        LoadingVersionFile();
    }

    private void LoadingVersionFile() {
        string mNewVersionFile = BundleVersionXML.GetVersion();
        LoadingFile.SetRootURL("http://game-data.example/GameData_Version_" + mNewVersionFile + "/");

        LoadingFile.LoadFile(mNameFileVersion);
        LoadingFile.OnLoadingComplete = OnLoadingFileVersion;
        // The old manifest is read here, before the new one arrives, because a successful sync
        // overwrites this same path.
        mFileStorage = ReadVersionXML.GetFileToInformation(Application.persistentDataPath + "/" + ComparePath(mNameFileVersion));
    }

    /// <summary>
    /// Both give-up branches call CompleteWork(false), so the game continues with the files already
    /// on disk and the old manifest kept; only the log message differs.
    /// </summary>
    private void OnLoadingError(string obj) {
        mRepeatDownloadFile++;
        if (mRepeatDownloadFile < mMaxRepeatDownloadFile) {
            LoadingFile.RepeatDownLoad();
        } else {
            if (!File.Exists(Application.persistentDataPath + "/" + ComparePath(mNameFileVersion))) {
                Debug.LogError("File Version.xml don't loading.");
                CompleteWork(false);
            } else {
                Debug.LogError("File don't loading");
                CompleteWork(false);
            }
        }
    }

    private void StartLoadingFile(List<InformationXml> newFile) {
        mRepeatDownloadFile = 0;
        Debug.Log("Start Loading new File");
        mvNewFileToLoading = new List<InformationXml>();
        mvNewFileToLoading.AddRange(newFile);
        LoadingFile.LoadFile(ComparePath(mvNewFileToLoading[0].Path));
        LoadingFile.OnLoadingComplete = OnLoadingNewFile;
        LoadingFile.OnLoadingProgress = OnLoadingProgress;
        FullSizeLoadingData = 0;
        LastLoadingData = 0;
        LoadingData = 0;
        // Total size of the batch, used as the denominator of the overall bar; for example, sizes
        // 100 and 300 give 400.
        foreach (var file in mvNewFileToLoading) {
            FullSizeLoadingData += file.Size;
        }
    }

    /// <summary>
    /// Turns backslashes into forward slashes so manifest paths can be appended to the data folder
    /// path; for example, data\a.xml becomes data/a.xml.
    /// </summary>
    private string ComparePath(string path)
    {
        string temp = string.Empty;
        for (int i = 0; i < path.Length; i++)
        {
            if (path[i] == '\\') {
                temp += "/"; 
            } else {
                temp += path[i];
            }
        }
        return temp;
    }

    /// <summary>
    /// Resolves the path against the data folder and checks that it stays inside. A trailing
    /// separator is added to both sides, so a sibling folder such as data2 does not pass as a
    /// prefix of data. A path equal to the folder itself passes, and any resolution error counts as
    /// outside.
    /// </summary>
    private bool IsInsideDataPath(string path)
    {
        try {
            string basePath = Path.GetFullPath(Application.persistentDataPath + "/");
            basePath = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Application.persistentDataPath + "/" + ComparePath(path));
            fullPath = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        } catch (Exception) {
            return false;
        }
    }

    /// <summary>
    /// progress is the current file's fraction. The change since the last call, times that file's
    /// size, is added to the running total. For example, a 300-byte file moving from 0.2 to 0.5
    /// adds 90, and with a 400-byte batch the bar shows that total over 400.
    /// </summary>
    private void OnLoadingProgress(float progress)
    {
        float s = progress - LastLoadingData;
        LastLoadingData = progress;
        LoadingData += s*mvNewFileToLoading[0].Size;
        if (LoadingData == 0) {
            LoadingData = .0001f;
        }
        LoadingProgressBarController.SetProcent(LoadingData / FullSizeLoadingData);
    }

    /// <summary>
    /// Writes the downloaded manifest text kept in mNewVersionFile; WriteLine adds a trailing
    /// newline.
    /// </summary>
    private void SaveVersionFile() {
        StreamWriter st = new StreamWriter(Application.persistentDataPath + "/" + ComparePath(mNameFileVersion));
        st.WriteLine(mNewVersionFile);
        st.Close();
    }

    /// <summary>
    /// Marks loading as done whatever the outcome. It moves to the Enter scene only when no account
    /// is set and that scene is not already loaded.
    /// </summary>
    private void CompleteWork(bool saveFile) {
        if (saveFile) {
            SaveVersionFile();
        }
        Context.IsLoadingFile = true;
        if (PlayerContext.Account == null && !Application.loadedLevelName.Equals("Enter")) {
            Application.LoadLevel("Enter");
            Net.Galreto.Warbots.Logger.Log.Debug("Loading 'Enter' level");
        }
    }

    /// <summary>
    /// Manifest diff: a stored file with the same path and md5 is kept. With a different md5 it is
    /// deleted and downloaded again, and with no matching path it is deleted. New paths not in
    /// storage are downloaded. For example, stored a:1, b:2 against new a:1, b:3, c:4 deletes b and
    /// downloads b and c.
    /// </summary>
    private void OnLoadingFileVersion(string fileName, string file) {
        mFileLoading = ReadVersionXML.GetStringToInformation(file);
        // Drops entries whose paths resolve outside the data folder. Directory entries are checked
        // only by PathToFile; file entries are checked by both paths.
        mFileLoading.RemoveAll(delegate(InformationXml item) {
            if (item.Type != "file") {
                return !IsInsideDataPath(item.PathToFile);
            }
            return !IsInsideDataPath(item.Path) || !IsInsideDataPath(item.PathToFile);
        });
        mNewVersionFile = file;
        List<InformationXml> mvFileDelete = new List<InformationXml>();
        List<InformationXml> mvFileAdd = new List<InformationXml>();

        foreach (var old in mFileStorage) {
            bool isDelete = false;
            if (old.Type != "file") {
                continue;
            }

            foreach (var get in mFileLoading) {
                if (get.Type != "file") {
                    continue;
                }

                if (old.Path == get.Path) {
                    isDelete = true;
                    if (get.md5 != old.md5) {
                        mvFileAdd.Add(get);
                        mvFileDelete.Add(old);
                    }
                    break;
                }
            }

            if (!isDelete) {
                mvFileDelete.Add(old);
            }
        }

        foreach (var information in mFileLoading) {
            if (information.Type != "file") {
                if (!Directory.Exists(Application.persistentDataPath + "/" + ComparePath(information.PathToFile))) {
                    try {
                        Directory.CreateDirectory(Application.persistentDataPath + "/" + ComparePath(information.PathToFile));
                    } catch (Exception error) {
                        CompleteWork(false);
                        Debug.LogError(error);
                    }
                }
            } else {
                bool isAdd = false;
                foreach (var storage in mFileStorage) {
                    if (storage.Type != "file") {
                        continue;
                    }

                    if (storage.Path == information.Path) {
                        isAdd = true;
                    }
                }

                if (!isAdd) {
                    mvFileAdd.Add(information);
                }
            }
        }

        foreach (var delete in mvFileDelete) {
            Debug.Log("DELETE := " + Application.persistentDataPath + "/" + delete.Path);
            if (IsInsideDataPath(delete.Path) && File.Exists(Application.persistentDataPath + "/" + ComparePath(delete.Path))) {
                File.Delete(Application.persistentDataPath + "/" + ComparePath(delete.Path));
            }
        }

        // With nothing to download, the new manifest is saved at once.
        if (mvFileAdd.Count > 0) {
            StartLoadingFile(mvFileAdd);
        } else {
            CompleteWork(true);
        }
             
    }

    /// <summary>
    /// Writes the head of the queue to its Path, creating its PathToFile folder first, then removes
    /// it and requests the next file. Resetting LastLoadingData makes the next file's progress
    /// deltas start from 0.
    /// </summary>
    private void OnLoadingNewFile(string fileName, string file) {
        LastLoadingData = 0;
        if (!Directory.Exists(Application.persistentDataPath + "/" + ComparePath(mvNewFileToLoading[0].PathToFile))) {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + ComparePath(mvNewFileToLoading[0].PathToFile));
        }
        Debug.Log(mvNewFileToLoading[0].Path);
        StreamWriter st = new StreamWriter(Application.persistentDataPath + "/" + ComparePath(mvNewFileToLoading[0].Path));
        st.WriteLine(file);
        st.Close();

        mvNewFileToLoading.RemoveAt(0);
        if (mvNewFileToLoading.Count > 0) {
            LoadingFile.LoadFile(ComparePath(mvNewFileToLoading[0].Path));
        } else {
            CompleteWork(true);
        }
    }

    /// <summary>
    /// Parses a manifest string and only logs each entry's name and the data folder; it writes
    /// nothing.
    /// </summary>
    private void OnLoadingFile(string fileName, string file) {
        Debug.Log("File Loading Complete");
        Debug.Log("Filename := " + fileName);
        List<InformationXml> mNewFileStorage = ReadVersionXML.GetStringToInformation(file);
        foreach (var f in mNewFileStorage)
	    {
            Debug.Log("Information name file := " + f.Name);
	    }
        Debug.Log(Application.persistentDataPath);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
