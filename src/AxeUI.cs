/*
 * Keeps a row of icons, one per maximum slot, and shows the first count of them white and the rest
 * black. The row is rebuilt only when the maximum changes.
 */
using UnityEngine;

public class AxeUI : MonoBehaviour
{
    public static AxeUI Instance;
    public AxeIcon AxeIcon;
    public AxeIcon[] Axes { get; private set; }

    void Awake()
    {
        Instance = this;
        // The empty array lets the first UpdateDisplay call build the row through the length
        // check.
        Axes = new AxeIcon[0];
    }

    public void UpdateDisplay(int _count, int _maxCount)
    {
        if(Axes.Length != _maxCount)
        {
            foreach (AxeIcon icon in Axes)
            {
                Destroy(icon.gameObject);
            }

            Axes = new AxeIcon[_maxCount];
            for (int x = 0; x < _maxCount; ++x)
            {
                Axes[x] = Instantiate(AxeIcon, transform);
                Axes[x].transform.localPosition = new Vector3(-0.5f * x, 0f, 0f);
            }
        }

        for (int x = 0; x < _maxCount; ++x)
        {
            // With count 2 and max 3, slots 0 and 1 get 1 (white) and slot 2 gets 0 (black).
            Axes[x].SetSprite(_count - 1 < x ? 0 : 1);
        }
    }
}
