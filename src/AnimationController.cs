/*
 * Plays a one-second death transition on a post-processing Volume and then runs a caller-supplied
 * callback. DeathEffect starts the UpdateEffects coroutine, which ramps film grain, lens
 * distortion and vignette each frame. When the ramp ends, ResetEffects puts the three overrides
 * back to neutral and the callback runs. PlayerController uses the callback to respawn, and
 * Endgame uses it to load a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

public class AnimationController : MonoBehaviour
{
    public PlayerController playerController;
    public Volume PostProcessingVolume;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// The respawn action runs only after the ramp finishes, so the caller's reset happens behind
    /// the full effect.
    /// </summary>
    public void DeathEffect(System.Action respawn) {
        
        StartCoroutine(UpdateEffects(respawn));
    }

    /// <summary>
    /// The profile must contain FilmGrain, LensDistortion and Vignette overrides, because TryGet
    /// leaves a missing one null.
    /// </summary>
    private void ResetEffects() {
        FilmGrain fg;
        LensDistortion ld;
        Vignette v;

        this.PostProcessingVolume.profile.TryGet(out fg);
        this.PostProcessingVolume.profile.TryGet(out ld);
        this.PostProcessingVolume.profile.TryGet(out v);
        

        fg.intensity.SetValue(new MinFloatParameter(0f, 0f, true));

        ld.intensity.SetValue(new MinFloatParameter(0f, 0f, true));
        ld.scale.SetValue(new MinFloatParameter(1f, 1f, true));
        v.intensity.SetValue(new MinFloatParameter(0f,0, true));
    }

    /// <summary>
    /// t advances by real frame time, so the ramp lasts about one second at any frame rate, and
    /// film grain rises from 0 to 2.
    /// </summary>
    IEnumerator UpdateEffects(System.Action respawn) {
        FilmGrain filmGrain;
        LensDistortion lensDistortion;
        Vignette vignette;

        this.PostProcessingVolume.profile.TryGet(out filmGrain);
        this.PostProcessingVolume.profile.TryGet(out lensDistortion);
        this.PostProcessingVolume.profile.TryGet(out vignette);
        
        

        float t = 0f;
        while (t<1f) {
            filmGrain.intensity.SetValue(new MinFloatParameter(t*2f, t*2f, true));
            // x holds at 1 for the first half, then falls as a square. At t=0.75, min(0.5,1)=0.5
            // gives x=0.25, so intensity is -0.75 and scale is 0.25.
            float x = Mathf.Pow(Mathf.Min(2f-2f*t, 1f), 2);
            lensDistortion.intensity.SetValue(new MinFloatParameter(x-1f, x-1f, true));
            lensDistortion.scale.SetValue(new MinFloatParameter(x, x, true));
            // This stays negative until t=0.75 and then climbs to 1 at t=1, so the vignette closes
            // in only at the end.
            vignette.intensity.SetValue(new MinFloatParameter(4f*(t-0.75f),4f*(t-0.75f), true));

            t += Time.deltaTime;
            yield return null;
        }
        // The effects are cleared before the callback so the restored view starts without
        // distortion.
        if (t>=1f) {
            ResetEffects();
            respawn();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
