// The two item lists as placeholder prefabs: the editor's (LevelEditor.items) and the built-in levels' (WorldGenerator.itemPrefabs).
// They keep the numbers the code names; the rest of each list is blocks, hazards, orbs, pads and portals.
using UnityEngine;

public static partial class Scenes
{
    static GameObject[] EditorItems() => Items(true);

    static GameObject[] BuiltInItems() => Items(false);

    /// <summary>
    /// Builds 32 prefabs whose index is the item number; one code path serves both lists, and the
    /// flag picks the numbers that differ.
    /// </summary>
    static GameObject[] Items(bool editor)
    {
        var fxMat = Mat("Speed Portal FX");
        var items = new GameObject[32];
        // The built-in layouts (Save3) use 2, 3 and 5 as blocks, 8 as the spikes in pits, 6 and 7 as orbs and
        // 9 as a sawblade, so there the other items take free numbers
        int[] at = editor ? new[] { 2, 3, 4, 5, 6, 7, 8, 9 } : new[] { 9, 23, 7, 6, 21, 22, 4, 24 };
        items[0] = Block("Block");
        items[1] = Hazard("Spike");
        Add<SawbladeScript>(items[at[0]] = Hazard("Sawblade"));
        Add<SpikeballScript>(items[at[1]] = Hazard("Spikeball"));
        // The jump orb's setup changes nothing, so it keeps OrbScript's defaults.
        items[at[2]] = Orb("Jump Orb", o => { });
        items[at[3]] = Orb("Gravity Orb", o => o.changeGrav = true);
        items[at[4]] = Orb("Reverse Orb", o => o.reverseVelocity = true);
        items[at[5]] = Orb("Slam Orb", o => o.slam = true);
        items[at[6]] = Block("Half Block", 0.5f);
        items[at[7]] = Block("Slab", 0.25f);
        // Only the built-in list has these four, on the numbers the editor gives to its sawblade,
        // spikeball, gravity orb and half block.
        if (!editor)
        {
            items[2] = Block("Block 2");
            items[3] = Block("Block Top");
            items[5] = Block("Pillar");
            items[8] = Hazard("Floor Spikes", 0.5f);
        }
        // The two pads trade numbers: in the editor the gravity pad is 10 and the plain pad 11,
        // and in the built-in list it is the other way round.
        items[editor ? 10 : 11] = Pad("Gravity Pad", true);
        items[editor ? 11 : 10] = Pad("Pad", false);
        string[] shapes = System.Enum.GetNames(typeof(PlayerScript.Shape));
        for (int i = 0; i < shapes.Length; i++)
        {
            int shape = i;
            // Each shape name gets a portal from 12 on, set to that name's place in
            // PlayerScript.Shape; five names would fill 12 to 16, just below the mini portal.
            items[12 + i] = Portal(shapes[i] + " Portal", p => { p.portalFunction = PortalScript.PortalFunction.Shape; p.shape = shape; });
        }
        items[17] = Portal("Mini Portal", p => { p.portalFunction = PortalScript.PortalFunction.Size; p.size = 0.5f; });
        // Size here and gravitySign below are left at PortalScript's defaults, unlike the mini
        // portal's 0.5 and the down portal's -1.
        items[18] = Portal("Normal Size Portal", p => p.portalFunction = PortalScript.PortalFunction.Size);
        // gravitySign 1 turns gravity upward (grav > 0), -1 back down
        items[19] = Portal("Gravity Up Portal", p => p.portalFunction = PortalScript.PortalFunction.Gravity);
        items[20] = Portal("Gravity Down Portal", p => { p.portalFunction = PortalScript.PortalFunction.Gravity; p.gravitySign = -1; });
        float[] speeds = { 10.4f, 12.9f, 15.6f };
        for (int i = 0; i < speeds.Length; i++)
        {
            float speed = speeds[i];
            // The three speeds go to 27 to 29 in the editor and 25 to 27 in the built-in list; all
            // share one FX material, which replaces the one Portal set before calling setup.
            items[(editor ? 27 : 25) + i] = Portal("Speed Portal " + (i + 1), p => { p.portalFunction = PortalScript.PortalFunction.Speed; p.speed = speed; p.SpdPortalFxMat = fxMat; });
        }
        // So the finish is 25 in the editor and 30 in the built-in list, clear of the speed
        // portals in each.
        items[editor ? 25 : 30] = Finish();
        items[31] = editor ? EditorColorChanger() : ColorChangerItem();
        // Numbers nothing took become plain blocks named by number, so none of the 32 slots is
        // null.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == null) items[i] = Block("Block " + i);
        }
        return items;
    }

    /// <summary>
    /// Every item is a prefab under the scene's inactive holder, with an ItemScript and a box of 1
    /// by height by 1; trigger items are passed through rather than stood on.
    /// </summary>
    static GameObject Item(string name, string tag, bool trigger, int layer = 0, float height = 1)
    {
        GameObject go = Prefab(name, tag, layer);
        Add<ItemScript>(go);
        BoxCollider box = Add<BoxCollider>(go);
        box.isTrigger = trigger;
        box.size = new Vector3(1, height, 1);
        Add<MeshRenderer>(go);
        return go;
    }

    static GameObject Block(string name, float height = 1) => Item(name, "Wall", false, GroundLayer, height);

    // A hazard's box is smaller than its cell, as the spike's point is
    static GameObject Hazard(string name, float height = 1)
    {
        GameObject go = Item(name, "Hazard", false, 0, height);
        // Floor Spikes of height 0.5 thus get a 0.5 by 0.25 by 0.5 box.
        go.GetComponent<BoxCollider>().size = new Vector3(0.5f, height / 2, 0.5f);
        return go;
    }

    // The effect a hit shows: an inactive sphere that shrinks away once shown
    static GameObject OnHit(GameObject item)
    {
        GameObject fx = Inactive(Obj("On Hit", item.transform));
        Add<EffectSphereScript>(fx);
        return fx;
    }

    static GameObject Orb(string name, System.Action<OrbScript> setup)
    {
        GameObject go = Item(name, "Untagged", true);
        OrbScript orb = Add<OrbScript>(go);
        orb.ring1 = Obj("Ring 1", go.transform);
        orb.ring2 = Obj("Ring 2", go.transform);
        orb.onHit = OnHit(go);
        orb.myParticles = Add<ParticleSystem>(Obj("Particles", go.transform));
        setup(orb);
        return go;
    }

    static GameObject Pad(string name, bool gravityChange)
    {
        GameObject go = Item(name, "Untagged", true);
        PadScript pad = Add<PadScript>(go);
        pad.gravityChange = gravityChange;
        pad.onHit = OnHit(go);
        return go;
    }

    static GameObject Portal(string name, System.Action<PortalScript> setup)
    {
        GameObject go = Item(name, "Untagged", true, 0, 3);
        PortalScript portal = Add<PortalScript>(go);
        portal.onHit = OnHit(go);
        portal.SpdPortalFxMat = Mat("Portal FX");
        setup(portal);
        return go;
    }

    static GameObject Finish()
    {
        // The box is 20 high, against 3 for portals and 1 for most other items.
        GameObject go = Item("Finish", "Finish", true, 0, 20);
        Add<FinishScript>(go).onHit = OnHit(go);
        return go;
    }

    static GameObject ColorChangerItem()
    {
        GameObject go = Item("Color Changer", "Untagged", true);
        Add<ColorChanger>(go);
        return go;
    }

    static GameObject EditorColorChanger()
    {
        GameObject go = Item("Color Changer", "Untagged", true);
        ColorChangerEditor changer = Add<ColorChangerEditor>(go);
        changer.gfx = Obj("Gfx", go.transform);
        changer.spriteRenderer = Add<SpriteRenderer>(changer.gfx);
        return go;
    }
}
