/*
 * On Start, creates the title animation under the SpriteStudio renderer. It gives the renderer the
 * GUI view manager's camera and the animation its renderer, then plays the animation's effect. The
 * GuiViewManager component is fetched from m_ViewManager on first use and then cached.
 */
using UnityEngine;

public class TitleSceneAnimation : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TitleAnimationPrefab = null;
	
	[SerializeField]
	private GameObject m_SpriteStudioRenderer = null;
	
	[SerializeField]
	private GameObject m_ViewManager = null;
	private GuiViewManager m_GuiViewManager = null;

	private GuiViewManager GuiViewManager
	{
		get
		{
			if (m_ViewManager == null)
			{
				return null;
			}
			
			if (m_GuiViewManager == null)
			{
				m_GuiViewManager = m_ViewManager.GetComponent<GuiViewManager>();
			}
			return m_GuiViewManager;
		}
	}

	void Start () 
	{
		PlayTitleAnimation();
	}

	/// <summary>
	/// タイトルアニメーション.
	/// </summary>
	private void PlayTitleAnimation()
	{
		// Without either object there is nothing to attach to, so nothing is created.
		if (m_TitleAnimationPrefab == null ||
			m_SpriteStudioRenderer == null )
		{
			return;
		}

		GameObject titleAnimationPrefab = Instantiate(m_TitleAnimationPrefab) as GameObject;
		titleAnimationPrefab.transform.SetParent(m_SpriteStudioRenderer.transform, false);
		
		// m_ViewManager must be assigned and carry a GuiViewManager, because the property returns
		// null otherwise.
		m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>().InstanceCamera = GuiViewManager.Camera;
		titleAnimationPrefab.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw =
			m_SpriteStudioRenderer.GetComponent<Script_SpriteStudio_ManagerDraw>();

		SSEffect effect = titleAnimationPrefab.GetComponent<SSEffect>();
		effect.Play(-1, SSEffect.UpdateMode.Normal, 0.0f);
	}

}
