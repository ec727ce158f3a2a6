/*
 * Shows an integer from 0 to maxLength as the width of a tiled tk2d sprite. On Start, the
 * full-width bar is sized from the sprite's tile bounds and split into maxLength equal tiles.
 * Setting Value then clamps it and sets the bar's width to that many tiles.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/tk2dUITiledProgressBar")]
public class tk2dUITiledProgressBar : MonoBehaviour
{

    public tk2dTiledSprite tiledSpriteBar;
    public tk2dTiledSprite tiledSpriteBarMax;
    

    // Maximum value for Progress Bar.
    // Can be used to divides Progress Bar in pieces of numbers specified by maxLength
    public int maxLength = 10;

    private bool initializedTiledSpriteDimensions = false;
    private Vector2 fullTiledSpriteDimensions = Vector2.zero;
    private Vector2 emptyTiledSpriteDimensions = Vector2.zero;
    private float tile = 0;
    private Vector2 currentDimensions = new Vector2();
    private int percent;

    void Start ()
    {
        InitializeTiledSpriteDimensions();
        // This reapplies the stored value now that tile is known. A Value set earlier was clamped
        // and stored, but it was drawn while tile was still 0.
        Value = percent;
    }


    public int Value
    {
        get
        {
            return percent;
        }

        set
        {            
            // For example, with maxLength 10, 12 becomes 10 and -3 becomes 0.
            percent = Mathf.Clamp(value, 0, this.maxLength);
            if (Application.isPlaying && tiledSpriteBar != null)
            {
                currentDimensions.Set(tile * percent, fullTiledSpriteDimensions.y);
                tiledSpriteBar.dimensions = currentDimensions;               
            }
        }
    }


    private void InitializeTiledSpriteDimensions()
    {
        if (!initializedTiledSpriteDimensions)
        {
            if (tiledSpriteBar != null)
            {
                    tk2dSpriteDefinition spriteDefinition = tiledSpriteBar.CurrentSprite;

                    Vector3 tileSize = spriteDefinition.boundsData[1];
                    // The full size is maxLength tiles wide and one tile high, each scaled by 100.
                    // A tile width of 0.5 with maxLength 10 gives 500, so tile becomes 50 and
                    // Value 3 draws a bar 150 wide.
                    Vector2 maxDimensions = new Vector2(tileSize.x * maxLength * 100, tileSize.y * 100);
                    tiledSpriteBarMax.dimensions = maxDimensions;
                    this.tiledSpriteBar.dimensions = tiledSpriteBarMax.dimensions;
                    fullTiledSpriteDimensions = tiledSpriteBarMax.dimensions;
                    emptyTiledSpriteDimensions.Set(0, this.tiledSpriteBar.dimensions.y);
                    tile = fullTiledSpriteDimensions.x / maxLength;
               }

            initializedTiledSpriteDimensions = true;
            }
    }

}
