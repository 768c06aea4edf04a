// A small replacement for the bezier path library, written from its callers: the enums.
namespace PathCreation
{
    // The space the path lies in: xy and xz paths are flat
    public enum PathSpace { xyz, xy, xz }

    // What a distance past either end of the path does
    public enum EndOfPathInstruction { Loop, Reverse, Stop }
}
