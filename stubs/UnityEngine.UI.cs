// Stand-in for UnityEngine.UI: imported, not used.
namespace UnityEngine.UI;
