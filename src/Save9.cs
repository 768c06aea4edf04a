// The layout of this level is not in the repo: only the end-marker row that Save3 ends with.
public class Save9 : UnityEngine.MonoBehaviour
{
    public static int[,] GetData() {
    return new int[,] {{0, 928347989, 0, 0, 0}};
    }
}
