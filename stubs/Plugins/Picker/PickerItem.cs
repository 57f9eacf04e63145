// Replacement for the Picker plug-in's item: a click is reported and scrolls its picker to it; see README.md.
using UnityEngine;

namespace Picker
{
    public class PickerItem : MonoBehaviour
    {
        public int index;
        public PickerItemEvent onClick = new PickerItemEvent();

        void Start()
        {
            // Added after the listeners set up at creation, so they see the selection from before the click.
            onClick.AddListener(go => {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    PickerScrollRect picker = t.GetComponent<PickerScrollRect>();
                    if (picker != null)
                    {
                        picker.ScrollTo(this, true);
                        return;
                    }
                }
            });
        }
    }
}
