/*
 * Keeps a peg's shadow sprite in line with its side and shadow type, also in the editor because of
 * ExecuteInEditMode.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

[ExecuteInEditMode]
public class PegVisuals : MonoBehaviour
{
    [SerializeField]
    private PegSide side;
    [SerializeField]
    private Sprite[] shadows;
    [SerializeField]
    private PegShadowType shadowType = PegShadowType.Top;

    [SerializeField]
    private SpriteRenderer shadow;

    private PegSide oldSide;
    private PegShadowType oldShadowType;

    private void Start()
    {
        // Falls back to the first child SpriteRenderer named Shadow; Update needs one to be found.
        if (shadow == null)
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>();
            shadow = sprites.Where(i => i.gameObject.name == "Shadow").FirstOrDefault();
        }
    }

    private void Update()
    {
        shadow.flipX = side == PegSide.Right;
        // The sprite is swapped only when the type changes; oldShadowType starts at the enum
        // default, so a shadowType equal to it keeps the renderer's existing sprite.
        if (oldShadowType != shadowType)
        {
            oldShadowType = shadowType;
            shadow.sprite = shadows[(int)shadowType];
        }
    }
}
