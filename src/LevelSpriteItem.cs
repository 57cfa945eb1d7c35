/*
 * Fades a set of sprites and text meshes between transparent and opaque, and answers visibility
 * and name queries through the item interface. Start falls back to this object's own
 * SpriteRenderer and, if the item begins hidden, pins the target alpha at zero. Hide and Show set
 * the fade direction and duration; LateUpdate then advances a progress value from 0 to 1 each
 * frame and writes the resulting alpha onto every renderer, keeping their own RGB.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSpriteItem : MonoBehaviour, ILevelGameItemInterface
{
    public List<SpriteRenderer> spriteRenderer = new List<SpriteRenderer>();
    public List<TextMesh> textMesh = new List<TextMesh>();
    
    Color currentColor;
    /// <summary>
    /// Any value above 1 means no fade is running, so LateUpdate holds alpha at maxColorA.
    /// </summary>
    float currentAnimTime = 2.0f;
    float animDuration;
    float minColorA;
    float maxColorA = 1f;

    public bool visibility = true;

    // Use this for initialization
    void Start()
    {
        if(spriteRenderer.Count == 0)
        {
            spriteRenderer.Add(GetComponent<SpriteRenderer>());
        }

        currentColor = spriteRenderer[0].color;

        if(visibility == false)
        {
            currentColor.a = 0f;
            maxColorA = 0f;
        }            
    }

    void LateUpdate()
    {
        if(currentAnimTime <= 1.0f)
        {
            currentColor.a = Mathf.Lerp(minColorA, maxColorA, currentAnimTime);
            // Progress grows by frame time over duration; with a duration of 0.5 at 60 fps, each
            // frame adds about 0.033, so the fade ends after about 30 frames.
            currentAnimTime += Time.deltaTime / animDuration;
        }
        else
        {
            currentColor.a = maxColorA;
        }

        foreach (var sprite in spriteRenderer)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, currentColor.a);
        }

        foreach (var text in textMesh)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, currentColor.a);
        }
    }

    #region InterfaceMethods
    void ILevelGameItemInterface.Hide(float duration)
    {
        minColorA = 1f;
        maxColorA = 0f;
        animDuration = duration;

        if (duration == 0f)
        {
            currentColor.a = 0f;
        }
        else
        {
            // A fade already under way keeps its progress instead of restarting from 0.
            currentAnimTime = (currentAnimTime > 1.0f) ? 0f : currentAnimTime;
        }

        visibility = false;
    }

    void ILevelGameItemInterface.Show(float duration)
    {
        minColorA = 0f;
        maxColorA = 1f;
        animDuration = duration;

        if(duration == 0f)
        {
            currentColor.a = 1f;
        }
        else
        {
            currentAnimTime = (currentAnimTime > 1.0f) ? 0f : currentAnimTime;
        }

        visibility = true;
    }

    bool ILevelGameItemInterface.GetVisibility()
    {
        return visibility;
    }

    string ILevelGameItemInterface.GetGameObjectName()
    {
        return this.gameObject.name;
    }
#endregion
}
