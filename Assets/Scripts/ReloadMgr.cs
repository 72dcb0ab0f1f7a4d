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
        // AddEvent runs on every Start, so each new instance adds one more event to the shared
        // clip.
        clip.AddEvent(animationEvent);
    }

    public void ReloadEnd()
    {
        PC.reload();
        PC.anim.ResetTrigger("Reload");
        PC.canFire = true;
    }
}
