/*
 * Builds a scrolling column of images, one per serialized sprite, and keeps it in step with the
 * song list picker. Start creates the items, tags each with its position and subscribes
 * OnSelectImage, which forwards a user selection to SongListPicker.ScrollToItem. ScrollToItem
 * moves this column from code with that listener detached, so the move does not echo back, and
 * re-subscribes one second later. OnScroll fades each image by its vertical distance from the
 * scroll rect's position.
 */
using UnityEngine;
using Picker;
using System.Collections.Generic;
using UnityEngine.UI;

public class SongImagePicker : MonoBehaviour {

    [SerializeField] private GameObject itemObject;
    [SerializeField] private Sprite[] flagIcons;

    [SerializeField] private PickerScrollRect pickerScroll;
    [SerializeField] private PickerLayoutGroup layoutGroup;
    /// <summary>
    /// Filled in creation order, so entry i belongs to the i-th item built in Start.
    /// </summary>
    private List<Image> itemImages = new List<Image>();
    public SongListPicker mSongListPicker;

    private int mCurrentIndex = 0;

    [SerializeField] private float minDistance;
    [SerializeField] private float minAlpha;

    private void Start()
    {
        RectTransform content = pickerScroll.content;
        int index = 0;
        foreach(var icon in flagIcons)
        {
            GameObject go = Util.Instantiate(this.itemObject, content);

            Image img = go.GetComponentInChildren<Image>();
            img.sprite = icon;

            this.itemImages.Add(img);

            SongImageItem item = go.GetComponent<SongImageItem>();
            item.index = index;
            index++;
        }


        addListener();
    }

    public void SetSongList(List<SongListItem> itemList)
    {//do nothing now
    }

    public void OnSelectImage(GameObject obj)
    {
        SongImageItem item = obj.GetComponent<SongImageItem>();
        mCurrentIndex = item.index;
        Debug.Log("image list scroll to : " + mCurrentIndex);
        mSongListPicker.ScrollToItem(mCurrentIndex);
    }

    public void ScrollToItem(int index)
    {//auto scroll do not need callback
        // The listener is removed for the programmatic scroll and re-added 1 s later; CancelInvoke
        // keeps repeated calls to a single pending add.
        pickerScroll.onSelectItem.RemoveListener(OnSelectImage);
        CancelInvoke("addListener");
        Invoke("addListener", 1.0f);

        // e.g. with 5 children, 7 becomes 4 and -2 becomes 0.
        index = Mathf.Clamp(index, 0, layoutGroup.transform.childCount - 1);

        // Already at this index: nothing moves, though the listener stays detached until the
        // pending re-add.
        if (index == mCurrentIndex)
        {
            return;
        }

        Transform itemToSelect = layoutGroup.transform.GetChild(index);
        if (itemToSelect != null)
        {
            PickerItem item = itemToSelect.GetComponent<PickerItem>();

            pickerScroll.ScrollTo(item, false);
        }

        mCurrentIndex = index;
    }

    void addListener()
    {
        // AddListener does not dedupe; ScrollToItem removes the handler before this adds it again.
        pickerScroll.onSelectItem.AddListener(OnSelectImage);
    }

    public void OnScroll(Vector2 normalizedPosition)
    {
        float layoutPos = pickerScroll.transform.position.y;

        for (int i = 0; i < itemImages.Count; ++i)
        {
            Image item = itemImages[i];

            float itemPos = item.transform.position.y;

            RectTransform itemRect = item.rectTransform;
            // Items farther than minDistance are skipped and keep whatever alpha they last had.
            if (Mathf.Abs(itemPos - layoutPos) > minDistance)
                continue;
            
            // The weight is 1 at the centre and falls to 0 at minDistance; e.g. minDistance 100
            // and an offset of 25 give (100 - 25) / 100 = 0.75, which Lerp then maps between
            // minAlpha and 1.
            float val = Mathf.Clamp01(Mathf.Abs(minDistance - Mathf.Abs(itemPos - layoutPos)) / minDistance);
            val = Mathf.Lerp(minAlpha, 1f, val);
            item.color = new Color(1, 1, 1, val);

        }
    }

    public class IndexObj
    {
        public int index;
        public IndexObj(int i)
        {
            index = i;
        }
    }
}
