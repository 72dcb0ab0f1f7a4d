using UnityEngine;

/// <summary>
/// Muzzle flash: a shot switches the light on, and it goes off after lightTime.
/// </summary>
public class LightCurves : MonoBehaviour {

    public float lightTime = 0.05f;

    private Light gunLight;
    private float offTime;

    private void Awake() {
        gunLight = GetComponent<Light>();
        gunLight.enabled = false;
    }

    public void enableLight() {
        if(gunLight == null) {
            gunLight = GetComponent<Light>();
        }
        gunLight.enabled = true;
        offTime = Time.time + lightTime;
    }

    private void Update() {
        if(gunLight.enabled && Time.time >= offTime) {
            gunLight.enabled = false;
        }
    }

}
