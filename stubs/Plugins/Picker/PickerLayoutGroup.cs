// Replacement for the Picker plug-in's layout group; see README.md.
using UnityEngine.UI;

namespace Picker
{
    public class PickerLayoutGroup : LayoutGroup
    {
    }
}
