/*
 * Keeps a Light2D's cookie sprite equal to the SpriteRenderer's current sprite, refreshing it in
 * LateUpdate so animated frames are picked up.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class spriteLightChangeSprite : MonoBehaviour
{
    public Light2D lt;
    public SpriteRenderer rd;

    void Start()
    {
        // References set in the inspector are replaced by the components on this object.
        lt = GetComponent<Light2D>();
        rd = GetComponent<SpriteRenderer>();
        lt.lightCookieSprite = rd.sprite;
    }

    void Update()
    {
       
    }

    void LateUpdate()
    {
        lt.lightCookieSprite = rd.sprite;
    }
}
