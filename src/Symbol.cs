/*
 * Holds a reel symbol's type and centre angle and draws it. Init stores the data and the sprite
 * callback, which must be set before UpdateImage is called. UpdateImage then turns the rect to
 * minus CentreAngle on z and shows the sprite from the callback at native size with full alpha.
 */
using Assets;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Symbol : MonoBehaviour
{
    public float CentreAngle;
    public SymbolType SymbolType;
    public Func<SymbolType, Sprite> GetSpriteFunc;
    public Image Image;

    private void Awake()
    {
        Image = GetComponent<Image>();
    }

    public void Init(
        Func<SymbolType, Sprite> getSpriteFunc,
        SymbolType symbolType,
        float centreAngle)
    {
        this.SymbolType = symbolType;
        this.CentreAngle = centreAngle;
        GetSpriteFunc = getSpriteFunc;
    }

    public void UpdateImage()
    {
        RectTransform rectTrfm = GetComponent<RectTransform>();

        Vector3 eulerAngles = rectTrfm.localRotation.eulerAngles;
        eulerAngles.z = -CentreAngle;

        rectTrfm.localRotation = Quaternion.Euler(eulerAngles);

        if (Image)
        {
            Color imageColor = Image.color;
            imageColor.a = 1;
            Image.color = imageColor;
            Image.sprite = GetSpriteFunc(this.SymbolType);
            Image.SetNativeSize();
        }
    }
}
