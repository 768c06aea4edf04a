/*
 * Applies a portal's effect once, then fades its hit effect. Shape, size and gravity portals fire
 * on trigger contact with the Player. Speed portals fire from Update once the static path distance
 * passes myDist, so they need no contact. After firing, activated stays true, and SpdPortalFxMat's
 * alpha drops by 1 per second until onHit is hidden.
 */
using UnityEngine;

public class PortalScript : MonoBehaviour
{
    public enum PortalFunction
    {
        Shape,
        Size,
        Speed,
        Gravity,
    }
    public PortalFunction portalFunction;

    public int shape;
    public float size = 1;
    public float speed = 10.4f;
    public float gravitySign = 1;

    public bool activated = false;

    public GameObject onHit;
    public GameObject createOnHit;

    public Material SpdPortalFxMat;

    /// <summary>
    /// Path distance at which a speed portal fires.
    /// </summary>
    public float myDist;

    void Start()
    {
        
    }

    void Update()
    {
        if (activated)
        {
            // Once the alpha reaches 0, the effect object is hidden, about a second after firing.
            if (SpdPortalFxMat.color.a <= 0)
            {
                onHit.SetActive(false);
            }

            if (onHit.activeSelf)
            {
                if (SpdPortalFxMat.color.a > 0)
                {
                    SpdPortalFxMat.SetColor("_Color", new Color(1, 1, 1, SpdPortalFxMat.color.a - 1 * Time.deltaTime));
                }
            }
        }
        else
        {
            if (portalFunction == PortalFunction.Speed)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (player != null)
                {
                    // Requires the Player-tagged object to have a PathFollower on its grandparent.
                    PathFollower pathFollower = player.transform.parent.parent.GetComponent<PathFollower>();
                    if (myDist < PathFollower.distanceTravelled)
                    {
                        activated = true;
                        pathFollower.speed = speed;

                        SpdPortalFxMat.SetColor("_Color", new Color(1,1,1,1));
                        // Hides every object tagged WhiteFX when the speed changes.
                        foreach (GameObject x in GameObject.FindGameObjectsWithTag("WhiteFX"))
                        {
                            x.SetActive(false);
                        }

                        onHit.SetActive(true);
                    }
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // A portal fires at most once.
        if (activated) { return; }

        GameObject player = other.gameObject;
        if (player.tag == "Player")
        {
            if (portalFunction != PortalFunction.Speed)
            {
                PlayerScript script = player.GetComponent<PlayerScript>();

                activated = true;

                onHit.SetActive(true);

                if (createOnHit != null)
                {
                    Instantiate(createOnHit, transform.position, Quaternion.identity);
                }

                if (portalFunction == PortalFunction.Shape)
                {
                    script.SetCubeShape(shape);
                }
                else if (portalFunction == PortalFunction.Size)
                {
                    player.transform.localScale = new Vector3(size, size, size);
                }
                else if (portalFunction == PortalFunction.Gravity)
                {
                    // For the hedron, gravity is set through gravDirection: 2 for a positive sign,
                    // 0 for a negative one. Other shapes flip grav. In both cases vsp halves only
                    // when the state actually changes.
                    if (script.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                    {
                        if (Mathf.Sign(gravitySign) > 0)
                        {
                            if (script.gravDirection != 2)
                            {
                                script.gravDirection = 2;
                                script.vsp *= 0.5f;
                            }
                        }
                        else
                        {
                            if (script.gravDirection != 0)
                            {
                                script.gravDirection = 0;
                                script.vsp *= 0.5f;
                            }
                        }
                    }
                    else
                    {
                        // Mathf.Sign returns 1 for 0, so a gravitySign of 0 counts as positive.
                        if (Mathf.Sign(script.grav) != Mathf.Sign(gravitySign))
                        {
                            script.grav *= -1;
                            script.vsp *= 0.5f;
                        }
                    }
                }
            }
        }
    }

}
