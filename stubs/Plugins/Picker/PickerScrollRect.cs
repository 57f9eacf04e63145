// Replacement for the Picker plug-in's scroll picker: selects items and reports the selection; see README.md.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Picker
{
    [Serializable]
    public class PickerItemEvent : UnityEvent<GameObject> { }

    public class PickerScrollRect : ScrollRect
    {
        public PickerItemEvent onSelectItem = new PickerItemEvent();

        // Nothing is drawn, so the scroll ends at once, animated or not.
        public void ScrollTo(PickerItem item, bool animated)
        {
            onSelectItem.Invoke(item.gameObject);
        }
    }
}
