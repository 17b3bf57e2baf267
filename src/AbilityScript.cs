using System.Collections;
using UnityEngine;

/// <summary>
/// Uses the PlaceObject beside it when its key goes down, then waits out the cooldown that
/// PlaceObject starts after each placement.
/// </summary>
public class AbilityScript : MonoBehaviour {
    public KeyCode abilityKey;
    public float cooldown;

    private bool reloading;
    private PlaceObject placeObject;

    private void Start() {
        placeObject = GetComponent<PlaceObject>();
    }

    // Switching the object off stops the cooldown that PlaceObject started on it.
    private void OnEnable() {
        reloading = false;
    }

    private void Update() {
        if (PauseScript.instance.paused) return;

        if (Input.GetKeyDown(abilityKey) && !reloading) {
            placeObject.DetectSurface();
        }
    }

    public IEnumerator Reload(float time) {
        reloading = true;
        yield return new WaitForSeconds(time);
        reloading = false;
    }
}
