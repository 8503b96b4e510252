/*
 * Animates a sprite sheet by showing one grid cell of the main texture at a time, chosen from
 * elapsed time and fps.
 */
using System;

[System.Serializable]
public class AnimationSpriteSheet : UnityEngine.MonoBehaviour {

    public int uvX;

    public int uvY;

    public float fps;

    public AnimationSpriteSheet() {
        uvX = 4;
        uvY = 2;
        fps = 24F;
    }

    public virtual void Update() {
        int index = (int)(UnityEngine.Time.time * fps);
        // Wraps the frame counter to the grid's cell count.
        index = index % (uvX * uvY);
        UnityEngine.Vector2 size = new UnityEngine.Vector2(1.0F / uvX, 1.0F / uvY);
        int u = index % uvX;
        int v = index / uvX;
        // Rows count from the top: in a 4x2 grid, index 5 gives u 1 and v 1, so the offset is
        // (0.25, 0).
        UnityEngine.Vector2 offset = new UnityEngine.Vector2(u * size.x, 1 - size.y - v * size.y);
        GetComponent<UnityEngine.Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<UnityEngine.Renderer>().material.SetTextureScale("_MainTex", size);
    }

    public virtual void Main() {
        
    }
}
