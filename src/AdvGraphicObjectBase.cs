using UnityEngine;

/// <summary>
/// Advグラフィックオブジェクトの基底. One shown picture (character, background or model) on a
/// layer; its GameObject is named after the character or texture label it shows.
/// A draw fades it in, a fade-out fades it away and then destroys it.
/// </summary>
public abstract class AdvGraphicObjectBase : MonoBehaviour
{
	private AdvGraphicObjectLayer m_Layer;							// 所属レイヤー
	private AdvUtility.Lerp m_Fade = new AdvUtility.Lerp();		// 透明度
	private bool m_IsFadeOut = false;								// 退場中

	public AdvGraphicObjectLayer Layer { get { return m_Layer; } }

	/// <summary>True while the picture's files are still being prepared.</summary>
	public virtual bool IsLoading { get { return false; } }

	public virtual void Init(AdvGraphicObjectLayer layer)
	{
		m_Layer = layer;
		m_Fade.Init(0f, 0f, 0f);
		SetAlpha(0f);
	}

	/// <summary>
	/// Shows what the argument names: Arg4/Arg5 give the position in pixels, if written, and the
	/// picture fades in from its current opacity over the argument's fade time.
	/// </summary>
	public void ReadyDraw(AdvGraphicDrawArgument argument)
	{
		if (argument.IsPositionArgs)
		{
			float pixelsPerUnit = m_Layer.GraphicObjectManager.PixelsPerUnit;
			Vector3 position = transform.localPosition;
			if (argument.X != null) position.x = (float)argument.X / pixelsPerUnit;
			if (argument.Y != null) position.y = (float)argument.Y / pixelsPerUnit;
			transform.localPosition = position;
		}

		OnDraw(argument);

		m_IsFadeOut = false;
		m_Fade.Init(argument.FadeTime, m_Fade.CurrentValue, 1f);
		SetAlpha(m_Fade.CurrentValue);
	}

	/// <summary>
	/// Fades away over fadeTime and then removes the object.
	/// </summary>
	public void FadeOut(float fadeTime)
	{
		m_IsFadeOut = true;
		m_Fade.Init(fadeTime, m_Fade.CurrentValue, 0f);
		SetAlpha(m_Fade.CurrentValue);
	}

	/// <summary>
	/// Removes the object at once, with no fade.
	/// </summary>
	public virtual void Clear()
	{
		m_IsFadeOut = false;
		OnRemove();
		Destroy(gameObject);
	}

	/// <summary>Sets what is shown from the draw argument.</summary>
	protected abstract void OnDraw(AdvGraphicDrawArgument argument);

	/// <summary>Sets the opacity, 0 to 1, of what is shown.</summary>
	protected abstract void SetAlpha(float alpha);

	/// <summary>Called just before the object is destroyed.</summary>
	protected virtual void OnRemove()
	{
	}

	protected virtual void Update()
	{
		if (m_Fade.IsEnd() && !m_IsFadeOut)
		{
			return;
		}
		m_Fade.Update();
		SetAlpha(m_Fade.CurrentValue);

		if (m_IsFadeOut && m_Fade.IsEnd())
		{
			Clear();
		}
	}
}
