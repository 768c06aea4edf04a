using UnityEngine;
using UnityEngine.SceneManagement;

public class HubManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The name must match a scene included in the build.
    /// </summary>
    public void GoToScene(string name)
    {
        SceneManager.LoadScene(name);
    }
}
