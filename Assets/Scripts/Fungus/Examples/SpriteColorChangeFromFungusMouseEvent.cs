/*
 * Recolours a sprite with a random hue whenever a Fungus mouse event sends OnMouseEventFromFungus;
 * saturation and value each fall between 0.7 and 0.9.
 */
using System;
using UnityEngine;

namespace Fungus.Examples
{
    public class SpriteColorChangeFromFungusMouseEvent : MonoBehaviour
    {
        SpriteRenderer rend;
        // Start is called before the first frame update
        void Start()
        {
            rend = GetComponent<SpriteRenderer>();
        }

        void OnMouseEventFromFungus()
        {
            rend.color = Color.HSVToRGB(UnityEngine.Random.value, UnityEngine.Random.Range(0.7f, 0.9f), UnityEngine.Random.Range(0.7f, 0.9f));
        }
    }
}
