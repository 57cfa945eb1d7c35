/*
 * Fades the material colour of a set of mesh renderers between transparent and opaque, as
 * LevelSpriteItem does for sprites: Show and Hide set the fade, LateUpdate advances it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelMeshItem : MonoBehaviour, ILevelGameItemInterface
{
    public List<Renderer> meshRenderer = new List<Renderer>();

    float currentAnimTime = 2.0f;
    float animDuration;
    float fromA;
    float toA = 1f;

    public bool visibility = true;

    void Start()
    {
        if (meshRenderer.Count == 0)
        {
            meshRenderer.Add(GetComponent<Renderer>());
        }

        if (visibility == false)
        {
            toA = 0f;
        }
    }

    void LateUpdate()
    {
        float a = toA;
        if (currentAnimTime <= 1.0f)
        {
            a = Mathf.Lerp(fromA, toA, currentAnimTime);
            currentAnimTime += Time.deltaTime / animDuration;
        }

        foreach (var mesh in meshRenderer)
        {
            Color c = mesh.material.color;
            mesh.material.color = new Color(c.r, c.g, c.b, a);
        }
    }

    void Fade(float to, float duration)
    {
        fromA = 1f - to;
        toA = to;
        animDuration = duration;
        // A zero duration takes effect at once; a fade already under way keeps its progress.
        currentAnimTime = duration == 0f ? 2.0f : (currentAnimTime > 1.0f) ? 0f : currentAnimTime;
        visibility = to == 1f;
    }

    public void Show(float duration)
    {
        Fade(1f, duration);
    }

    public void Hide(float duration)
    {
        Fade(0f, duration);
    }

    public bool GetVisibility()
    {
        return visibility;
    }

    public string GetGameObjectName()
    {
        return gameObject.name;
    }
}
