/*
 * Holds Vector3 extension helpers that return a copy with one component replaced. It also holds a
 * save and load pair that stores the active scene's build index in PlayerPrefs and later reloads
 * that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Utils
{
    public static Vector3 ChangeX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }
    public static Vector3 ChangeY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }
    public static Vector3 ChangeZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static void SaveGame()
    {
        PlayerPrefs.SetInt("Level", SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.Save();

        Debug.Log("Saved");
    }

    public static void LoadGame()
    {
        // GetInt returns 0 when no "Level" key has been saved, so loading then opens build index
        // 0.
        SceneManager.LoadScene(PlayerPrefs.GetInt("Level"));

        Debug.Log("Loaded");
    }
}
