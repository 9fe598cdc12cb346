/*
 * Helpers that read a text asset's contents from Unity Resources and return a data folder path
 * that is set only for the Windows player and editor.
 */
using UnityEngine;

public static class FileResources
{
    public static string GetTextFromResources(string fileName)
    {
        TextAsset file = (TextAsset)Resources.Load(fileName);
        // Resources.Load returns null when no asset matches, so this line then throws.
        return file.text;
    }

    public static string GetDataPath()
    {
        string dataPath = string.Empty;

        // Windows player and editor
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            dataPath = Application.dataPath + "/";
        }

        return dataPath;
    }
}
