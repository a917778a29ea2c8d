/*
 * Tutorial window that holds the name and message text. OnClick closes it through the tutorial
 * passed to Init, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeSceneOperateTutorialWindow : MonoBehaviour
{
    public Text m_ManagerName;

    public Text m_Text;
	
	private HomeSceneOperateTutorial m_Tutorial;
	
	public void Init(HomeSceneOperateTutorial tutorial)
	{
		m_Tutorial = tutorial;
	}
	
	public void OnClick()
	{
		m_Tutorial.EndTutorial();
	}
}
