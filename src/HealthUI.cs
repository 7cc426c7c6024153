using UnityEngine;

/// <summary>
/// Heart bar built from Heart prefabs, where each container stands for two health points: full,
/// half or empty.
/// </summary>
public class HealthUI : MonoBehaviour
{
    public static HealthUI Instance;
    public Heart Heart;

    /// <summary>
    /// Starts as an empty array in Awake so UpdateDisplay and UpdateContainers can run before any
    /// hearts exist.
    /// </summary>
    public Heart[] Containers
    {
        get; private set;
    }

    private void Awake()
    {
        Instance = this;
        Containers = new Heart[0];
    }

    public void UpdateDisplay(float _health)
    {
        //display whole hearts based on health

        //draw full containers, aka everything underneath the current health value
        //if the current health value is in the middle of the heart we dont want to show anything
        for (int i = 0; i < Containers.Length; i++)
        {
            // Each container holds two points, so health 5 fills containers 0 and 1, and container
            // 2 gets a half sprite below.
            if (i < Mathf.Floor(_health / 2))
            { Containers[i].SetSprite(2); }
            else
            { Containers[i].SetSprite(0); }
        }

        //if health is uneven, draw a half container
        if (_health % 2 == 1)
        { Containers[(int)Mathf.Floor(_health / 2)].SetSprite(1); }
    }

    /// <summary>
    /// Rebuilds every container from scratch and then redraws, so callers can change the container
    /// count at any time.
    /// </summary>
    public void UpdateContainers(int _containers, float _health)
    {
        //delete all existing hearts
        if (Containers.Length != 0)
        {
            foreach (Heart h in Containers)
            { Destroy(h.gameObject); }
        }

        //get continers array ready to hold your data
        Containers = new Heart[_containers];

        //create new hearts from prefab to match _containers
        for (int i = 0; i < _containers; i++)
        {
            // Hearts come from the GameControl prefab, not from the Heart field on this component.
            Containers[i] = Instantiate(GameControl.Instance.Heart, transform);
            // Hearts sit half a unit apart along local x, so the row grows to the right from this
            // transform.
            Containers[i].transform.localPosition = new Vector3(.5f * i, 0f, 0f);
            Containers[i].SetSprite(0);
        }

        //Show the full health in these new containers
        UpdateDisplay(_health);
    }
}
