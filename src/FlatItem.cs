/*
 * Holds the item index, angle and cell that FlatEditor records for each placed object.
 */
using UnityEngine;

public class FlatItem : MonoBehaviour
{
    public int index;
    public int angle;
    public int x, y, z;
}
