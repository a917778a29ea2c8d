using UnityEngine;

/// <summary>
/// 2Dの立ち絵、背景. Shows the sprite of the drawn AdvGraphicObjectInfo with a SpriteRenderer,
/// sorted by its layer's order.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class AdvGraphicObjectSprite : AdvGraphicObjectBase
{
	private SpriteRenderer SpriteRenderer { get { return GetComponent<SpriteRenderer>(); } }

	protected override void OnDraw(AdvGraphicDrawArgument argument)
	{
		AdvGraphicObjectInfo info = argument.GraphicObjectInfo;
		if (info == null)
		{
			return;
		}
		SpriteRenderer.sprite = (info.File != null) ? info.File.Sprite : null;
		SpriteRenderer.sortingOrder = Layer.LayerSettingData.Order;
		transform.localScale = info.Scale;
	}

	protected override void SetAlpha(float alpha)
	{
		Color color = SpriteRenderer.color;
		color.a = alpha;
		SpriteRenderer.color = color;
	}
}
