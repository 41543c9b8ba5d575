using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin on the object tagged Gold. Setting index to 0 plays its frames once, one a step; it
/// then rests on the last frame.
/// </summary>
public class PlayGold : MonoBehaviour {
    public Sprite[] frames;
    [HideInInspector]
    public int index;
    Image goldImage;

    void Start() {
        goldImage = GetComponent<Image>();
        index = frames.Length;
    }

    void FixedUpdate() {
        if (index < frames.Length) {
            goldImage.sprite = frames[index];
            index++;
        }
    }
}
