public partial class Save6 : UnityEngine.MonoBehaviour
{
}
