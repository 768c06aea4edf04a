/*
 * Drives the save-slot menu, where slots are numbered from 1 and each maps to a save<number>.dat
 * file under the persistent data path. UpdateButtons labels each slot with its stored level's name
 * or "New File". FileButton records the slot in LevelEditor.currentSave, then either loads the
 * slot and opens HUB or saves a new level and opens Level Settings. SaveFile and LoadFile write
 * and read a Level with BinaryFormatter, and reading accepts only the Level type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveSelect : MonoBehaviour
{
    /// <summary>
    /// fileTexts[i] shows slot i + 1, so fileTexts[0] labels save1.dat.
    /// </summary>
    public TextMeshProUGUI[] fileTexts; 

    private void Start()
    {
        UpdateButtons();
    }

    public void UpdateButtons()
    {
        for (int i = 0; i < fileTexts.Length; i++)
        {
            if (FileExists((i + 1).ToString()))
            {
                // Deserializes the whole file just to show its level name.
                fileTexts[i].text = LoadFile((i + 1).ToString()).name;
            }
            else
            {
                fileTexts[i].text = "New File";
            }
        }
    }

    public void FileButton(string number)
    {
        LevelEditor.currentSave = number;

        if (FileExists(number))
        {
            LevelEditor.LoadLevel(number);

            SceneManager.LoadScene("HUB");
        }
        else
        {
            LevelEditor.SaveLevel();

            SceneManager.LoadScene("Level Settings");
        }
    }

    public bool FileExists(string number)
    {
        return System.IO.File.Exists(GetPath(number));
    }

    public static string GetPath(string number)
    {
        // For number "2" this gives <persistentDataPath>/save2.dat.
        return Application.persistentDataPath + "/save" + number + ".dat";
    }

    public static void SaveFile(Level level, string number)
    {
        System.IO.FileStream file;

        string path = GetPath(number);

        if (System.IO.File.Exists(path))
            file = System.IO.File.OpenWrite(path);
        else
            file = System.IO.File.Create(path);

        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        bf.Serialize(file, level);
        file.Close();
    }

    public static Level LoadFile(string number)
    {
        string path = GetPath(number);

        System.IO.FileStream file;

        if (System.IO.File.Exists(path))
            file = System.IO.File.OpenRead(path);
        else
        {
            Debug.LogError("File not found");
            // A missing slot logs an error and returns null; UpdateButtons checks FileExists
            // first, so it does not reach this branch.
            return null;
        }

        var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // Only a Level is read back; any other type named in the file is refused.
        bf.Binder = new LevelBinder();

        // The using block disposes the stream even when deserialization throws.
        using (file)
        {
            return (Level)bf.Deserialize(file);
        }
    }

    private class LevelBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Only the type name is compared and the assembly name is ignored; any other name throws,
        /// which makes Deserialize fail.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Level).FullName) return typeof(Level);
            throw new System.Runtime.Serialization.SerializationException("Not a level: " + typeName);
        }
    }

    public static void DeleteFile(string number)
    {
        string path = GetPath(number);
        // File.Delete does nothing when the slot file does not exist.
        System.IO.File.Delete(path);
    }
}
