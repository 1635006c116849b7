/*
 * Deactivates its own GameObject as soon as Unity calls Start on it.
 */
using UnityEngine;

public class BaseDeveloperGUI : MonoBehaviour
{
    private void Start()
    {
        bool active = false;
        base.gameObject.SetActive(active);
    }
}
