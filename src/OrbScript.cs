/*
 * Implements a jump orb. While the player stays in its trigger and jump is pressed, the orb
 * launches them with the velocity for jumpHeight, and it can also flip gravity, reverse the motion
 * or slam the player downward. A half-second cooldown counted down in Update doubles as a
 * debounce, so one press fires once. For the editor player type with the Hedron shape, which has
 * four gravity directions, velocity is written on the axis matching gravDirection; other cases
 * change only vsp. Gravity is flipped before the velocity is set, so the editor branches read the
 * new direction.
 */
using UnityEngine;

public class OrbScript : MonoBehaviour
{
    public bool changeGrav;
    public bool reverseVelocity;
    public bool slam;
    public float jumpHeight = 2f;
    public bool activated;
    public float cooldown;
    public GameObject ring1;
    public GameObject ring2;
    public GameObject onHit;
    public ParticleSystem myParticles;

    private void Update()
    {
        // Spins the two rings at a frame-rate independent speed.
        ring1.transform.Rotate(new Vector3(11, 12, 7) * Time.deltaTime * 25);
        ring2.transform.Rotate(new Vector3(6, 4, 9) * Time.deltaTime * 25);

        // The cooldown drives activated, so setting cooldown alone keeps the orb disabled for that
        // long.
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

            // canHitOrb is cleared on a hit below, so the player cannot trigger another orb until
            // it is set true again.
            bool activate = player.jumpInput && player.canHitOrb;

            if (player is PlayerScriptEditor)
            {
                // The editor player also counts a buffered press in jumpInputWasPressed, which is
                // consumed when the orb fires.
                activate = activate || ((PlayerScriptEditor)player).jumpInputWasPressed;
            }

            if (activate)
            {
                activated = true;
                // Half a second before OnTriggerStay can fire this orb again.
                cooldown = 0.5f;
                onHit.SetActive(true);
                myParticles.Play();

                player.canHitOrb = false;
                player.canHedron = false;

                if (player is PlayerScriptEditor)
                {
                    ((PlayerScriptEditor)player).jumpInputWasPressed = false;
                }

                if (changeGrav)
                {
                    if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                    {
                        // Hedron gravity has four directions, 0 to 3. Adding 2 mod 4 picks the
                        // opposite one, e.g. 3 becomes 1 and 0 becomes 2.
                        player.gravDirection += 2;
                        player.gravDirection %= 4;
                    }
                    else
                    {
                        // Shapes other than Hedron store gravity direction only as the sign of
                        // grav.
                        player.grav *= -1;
                    }
                }
                if (reverseVelocity)
                {
                    if (player is PlayerScriptEditor)
                    {
                        float vel = player.velocityForHeight(jumpHeight);
                        if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                        {
                            switch (player.gravDirection)
                            {
                                case 0:
                                    // These signs are the reverse of the normal launch below; for
                                    // example, direction 0 gets -vel here but +vel there.
                                    player.vsp = -vel;
                                    break;
                                case 1:
                                    player.zsp = vel;
                                    break;
                                case 2:
                                    player.vsp = vel;
                                    break;
                                case 3:
                                    player.zsp = -vel;
                                    break;
                            }
                        }
                        else
                        {
                            player.vsp = -vel;
                        }
                    }
                    else
                    {
                        // The non-editor player keeps its speed and only has vsp's direction
                        // flipped.
                        player.vsp *= -1;
                    }
                }
                else
                {
                    if (player is PlayerScriptEditor)
                    {
                        float vel = player.velocityForHeight(jumpHeight);
                        if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                        {
                            switch (player.gravDirection)
                            {
                                case 0:
                                    // Directions 0 and 2 launch along vsp, and 1 and 3 along zsp,
                                    // each with its own sign.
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
                            player.vsp = vel;
                        }
                    }
                    else
                    {
                        player.vsp = player.velocityForHeight(jumpHeight);
                    }
                }

                if (slam)
                {
                    if (player is PlayerScriptEditor)
                    {
                        // -16 * -sign(grav) equals 16 * sign(grav), so a negative grav gives -16.
                        // Because it runs after the launch code, slam overwrites the velocity just
                        // set on the same axis.
                        float vel = -16.0f * -Mathf.Sign(player.grav);
                        if (player.GetCubeShape() == (int)PlayerScript.Shape.Hedron)
                        {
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
                            player.vsp = vel;
                        }
                    }
                    else
                    {
                        player.vsp = -16.0f * -Mathf.Sign(player.grav);
                    }
                }
            }
        }
    }
}
