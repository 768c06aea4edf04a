/*
 * Implements a jump pad. Any player touching its trigger is launched with the velocity for
 * jumpHeight, with no button press needed. A half-second cooldown in Update stops it firing on
 * every physics step. With gravityChange set, the pad's angle decides which way gravity should
 * point after the hit, while Hedron players instead have their four-way gravity direction turned
 * around.
 */
using UnityEngine;

public class PadScript : MonoBehaviour
{
    public bool gravityChange;
    public float jumpHeight = 2f;
    public bool activated;
    public float cooldown;
    public float myAngle;
    public GameObject onHit;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            activated = true;
        }
        else
        { activated = false; }
    }

    private void OnTriggerStay(Collider other)
    {
        if (activated) { return; } //debounce

        GameObject collidedGameObject = other.gameObject;

        if (collidedGameObject.tag == "Player")
        {
            PlayerScript player = collidedGameObject.GetComponent<PlayerScript>();

            activated = true;
            // Keeps the pad from firing again for half a second while the player is still inside
            // the trigger.
            cooldown = 0.5f;
            onHit.SetActive(true);

            if (gravityChange)
            {
                int gravMult = -1;

                // Adding 36000 keeps negative angles positive before % 360, because C# % keeps the
                // sign of the left operand. Angles in [0, 90] or (270, 360) want positive gravity.
                // For example, -45 becomes 315, giving gravMult 1, while 180 gives -1.
                if ((myAngle + 36000) % 360 <= 90 || (myAngle + 36000) % 360 > 270)
                {
                    gravMult = 1;
                }

                if (player.GetCubeShape() != (int)PlayerScript.Shape.Hedron)
                {
                    player.vsp = player.velocityForHeight(jumpHeight);
                    // Gravity flips only when its sign differs, so a pad that agrees with the
                    // current gravity leaves it alone.
                    if (Mathf.Sign(player.grav) != gravMult) player.grav *= -1;
                }

                if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                {
                    float vel = player.velocityForHeight(jumpHeight);
                    switch (player.gravDirection)
                    {
                        case 0:
                            player.vsp = vel;
                            break;
                        case 1:
                            player.zsp = -vel;
                            break;
                        case 2:
                            player.vsp = -vel;
                            break;
                        case 3:
                            player.zsp = vel;
                            break;
                    }
                    // Turned after the velocity is set, so the launch uses the direction gravity
                    // had on contact. For Hedron players the pad angle is not consulted.
                    player.gravDirection += 2;
                    player.gravDirection %= 4;
                }
            }
            else
            {
                if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                {
                    float vel = player.velocityForHeight(jumpHeight);
                    switch (player.gravDirection)
                    {
                        case 0:
                            player.vsp = vel;
                            break;
                        case 1:
                            player.zsp = -vel;
                            break;
                        case 2:
                            player.vsp = -vel;
                            break;
                        case 3:
                            player.zsp = vel;
                            break;
                    }
                }
                else
                {
                    // Without gravityChange, only the launch velocity changes.
                    player.vsp = player.velocityForHeight(jumpHeight);
                }
            }
        }
    }
}
