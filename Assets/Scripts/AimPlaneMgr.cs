using UnityEngine;

public class AimPlaneMgr : MonoBehaviour
{
    public PlayerController CC;
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        // Reads cwp every frame, so this object follows the muzzle again after a weapon switch.
        transform.position = CC.cwp.muzzle.position;
    }
}
