/*
 * Scrolls the renderer's main texture vertically, deriving the offset from elapsed game time on
 * each fixed step.
 */
using System;

[System.Serializable]
public class AnimationScrollTexture : UnityEngine.MonoBehaviour {

    public float Speed;

    public AnimationScrollTexture() {
        Speed = 0.25F;
    }

    public virtual void FixedUpdate() {
        // At the default Speed of 0.25, the offset reaches -1 after 4 seconds.
        float offset = UnityEngine.Time.time * -Speed;
        GetComponent<UnityEngine.Renderer>().material.mainTextureOffset = new UnityEngine.Vector2(0F, offset);
    }

    public virtual void Main() {
        
    }
}
