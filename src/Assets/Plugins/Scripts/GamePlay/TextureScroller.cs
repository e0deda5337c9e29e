/*
 * Scrolls a material's texture offset along one axis in step with the game speed, and restores the
 * saved offset when the object is disabled.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour
{
    public float scrollSpeed;
    private Vector2 savedOffset;
    public string textureName;
    public Main gameManager;
    private float scrollSpeedMuliplier;

    public bool horizontalScroll;


    void Start()
    {
        // Read from the shared material, so offset changes reach every renderer that uses it.
        savedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset(textureName);
    }

    void Update()
    {

        if (horizontalScroll)
        {
            // Computed from total elapsed time and wrapped into 0 to 1: time 12.5, scrollSpeed 0.1
            // and gameSpeed 1 give 1.25, set as 0.25.
            float x = Mathf.Repeat(Time.time * scrollSpeed * gameManager.gameSpeed, 1);
            Vector2 offset = new Vector2(x, savedOffset.y);
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset(textureName, offset);
        }
        else
        {
            float y = Mathf.Repeat(Time.time * scrollSpeed * gameManager.gameSpeed, 1);
            Vector2 offset = new Vector2(savedOffset.x, y);
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset(textureName, offset);
        }
    }

    void OnDisable()
    {
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset(textureName, savedOffset);
    }

}
