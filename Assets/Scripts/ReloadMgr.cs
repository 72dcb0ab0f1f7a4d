using UnityEngine;


public class ReloadMgr : MonoBehaviour
{
    public AnimationClip clip;

    public PlayerController PC;

    // Start is called before the first frame update
    public void Start()
    {
        AnimationEvent animationEvent = new AnimationEvent();
        // The event fires 2.3 s into the clip, so reload completes at that point of the animation
        // and not on a timer.
        animationEvent.time = 2.3f;
        animationEvent.functionName = "ReloadEnd";
        print(clip.name);
        // The clip is shared and outlives the scene, so the event is added only while the clip has
        // none for ReloadEnd.
        if (!System.Array.Exists(clip.events, e => e.functionName == animationEvent.functionName))
        {
            clip.AddEvent(animationEvent);
        }
    }

    public void ReloadEnd()
    {
        PC.reload();
        PC.anim.ResetTrigger("Reload");
        PC.canFire = true;
    }
}
