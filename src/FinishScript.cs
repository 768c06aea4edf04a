/*
 * Win trigger: the first Player-tagged collider staying inside it shows onHit and calls Win on
 * that player's PlayerScript, and activated blocks any repeat.
 */
using UnityEngine;
public class FinishScript : MonoBehaviour
{
    public bool activated;
    public GameObject onHit;

    void Start()
    {
        
    }
    void Update()
    {
        
    }

    void OnTriggerStay(Collider other)
    {
        if (activated) { return; }
        GameObject hitObject = other.gameObject;

        if (hitObject.tag == "Player")
        {
            PlayerScript player = hitObject.GetComponent<PlayerScript>();

            activated = true;
            onHit.SetActive(true);
            player.Win();
        }
    }

  
}
